// Stand-in for NGUI 2.x: UIDragCamera, put on an item so that dragging it pans a draggable camera (keeps the links).
using UnityEngine;

public class UIDragCamera : MonoBehaviour {
	public Camera target;
	public UIDraggableCamera draggableCamera;
}
