using UnityEngine;

/// <summary>
/// Moves this UI object to the cursor and follows it while the mouse button is held; once the
/// button is up it stays where it is and switches itself off until it is enabled again.
/// </summary>
public class FollowCursor : MonoBehaviour {

	public Camera uiCamera;		// the camera that draws this object

	void Update() {
		Vector3 screenPos = Input.mousePosition;
		screenPos.z = uiCamera.WorldToScreenPoint(transform.position).z;
		transform.position = uiCamera.ScreenToWorldPoint(screenPos);

		if(!Input.GetMouseButton(0))
			enabled = false;
	}
}
