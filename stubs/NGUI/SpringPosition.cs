// Stand-in for NGUI 2.x: SpringPosition, which springs an object to a target position (the game only switches it off, so state only).
using UnityEngine;

public class SpringPosition : MonoBehaviour {
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
}
