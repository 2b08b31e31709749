// Stand-in for NGUI 2.x: SpringPosition, which springs an object to a target position (the game only switches it off, so empty).
using UnityEngine;

public class SpringPosition : MonoBehaviour {
}
