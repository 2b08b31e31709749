// Stand-in for NGUI 2.x: UIDraggableCamera, a UI camera that pans when its items are dragged and stays over rootForBounds.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour {
	/// <summary>The widgets whose area the camera has to stay over.</summary>
	public Transform rootForBounds;

	/// <summary>
	/// Moves the camera back over the area of rootForBounds' widgets (its centre is clamped into their
	/// box, in x and y). There is no spring here, so the move is always immediate. True if it moved.
	/// </summary>
	public bool ConstrainToBounds(bool immediate) {
		if (rootForBounds == null) return false;
		Bounds b = NGUIMath.WidgetBounds(rootForBounds, null);
		Vector3 pos = transform.position;
		Vector3 clamped = new Vector3(Mathf.Clamp(pos.x, b.min.x, b.max.x), Mathf.Clamp(pos.y, b.min.y, b.max.y), pos.z);
		if (clamped == pos) return false;
		transform.position = clamped;
		return true;
	}
}
