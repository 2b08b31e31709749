using UnityEngine;

/// <summary>
/// Keeps this UI object over a target in the world: the target's screen point under posCamera,
/// brought back through the UI camera at this object's own depth. With no target it stays where
/// it was put.
/// </summary>
public class WorldToScreenSpace : MonoBehaviour {

	public Camera posCamera;	// the camera that sees the target
	public Camera uiCamera;		// the camera that draws this object
	public Transform target;

	void Update() {
		if(target == null)
			return;

		Vector3 screenPos = posCamera.WorldToScreenPoint(target.position);
		screenPos.z = uiCamera.WorldToScreenPoint(transform.position).z;
		transform.position = uiCamera.ScreenToWorldPoint(screenPos);
	}
}
