/*
 * Pans a camera object in response to drag events and pushes it back when it collides. Start makes
 * this object the UICamera fall-through target so unhandled input reaches it, then resolves the
 * camera, falling back to the main camera. OnDrag moves the camera and records the move, and the
 * collision handlers use that record to push it back the other way. canScroll blocks dragging from
 * the moment a collision begins until it ends.
 */
using UnityEngine;

public class DragCam : MonoBehaviour {
	public GameObject fallthroughTarget;
	public Camera targetCamera;
	public GameObject targetCameraObject;

	Vector3 movementVector;
	bool canScroll = true;

	void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "CameraGizmo.png", false);
	}

	void Start() {
		if(fallthroughTarget == null) {
			fallthroughTarget = gameObject;
		}

		UICamera.fallThrough = fallthroughTarget;
		Debug.Log("Dragcam: Set UICamera fallThrough - " + UICamera.fallThrough);

		if(targetCamera == null) {
			targetCamera = Camera.main;
		}
		if(targetCameraObject == null) {
			targetCameraObject = targetCamera.gameObject;
		}
	}

	void OnPress(bool isPressed) {
	}

	void OnDrag(Vector2 delta) {
		if(canScroll && gameObject.active) {
			// The screen drag is mapped onto the XZ plane, inverted and scaled by 0.3: a delta of
			// (10, -4) gives (-3, 0, 1.2).
			movementVector = new Vector3(-delta.x * 0.3f, 0, -delta.y * 0.3f);
			// Translate works in the object's local space by default, so the pan follows the
			// camera's orientation.
			targetCameraObject.transform.Translate(movementVector);
		}
	}

	void OnScroll(float delta) {
		if(enabled && gameObject.active) {
		}
	}

	void OnCollisionEnter(Collision collision) {
		Debug.Log("Camera Collision - enter");
		canScroll = false;
		// Steps 2 units opposite the last drag direction, which only OnDrag sets.
		targetCameraObject.transform.Translate(Vector3.Normalize(movementVector) * -2);
	}

	void OnCollisionExit(Collision collision) {
		Debug.Log("Camera Collision - exit");
		canScroll = true;
	}

	void OnCollisionStay(Collision collision) {
		Debug.Log("Camera Collision - Stay");
		// Repeats the push on every frame the contact lasts.
		targetCameraObject.transform.Translate(Vector3.Normalize(movementVector) * -2);
	}
}
