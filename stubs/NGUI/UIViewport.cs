// Stand-in for NGUI 2.x: UIViewport, which fits a camera's view between two corner transforms (keeps the corners).
using UnityEngine;

public class UIViewport : MonoBehaviour {
	public Transform topLeft;
	public Transform bottomRight;
}
