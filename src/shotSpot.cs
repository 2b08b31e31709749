using UnityEngine;

/// <summary>
/// A spot on the court that a shooter picks by tapping its collider. It gives the camera pose for
/// shots from it and registers itself with every PlayerController in the scene.
/// </summary>
public class shotSpot : MonoBehaviour {
	// Where the camera sits for a shot from this spot, looking along its forward.
	public Transform cameraPoint;

	// Spots are told apart by their camera data ID, so each gets its own.
	private static int nextID;
	private BlendPoint cameraData = new BlendPoint();

	void Awake() {
		cameraData.ID = nextID++;
	}

	void Start() {
		foreach (PlayerController shooter in FindObjectsOfType(typeof(PlayerController))) {
			shooter.AddShotSpot(this);
		}
	}

	public BlendPoint GetCameraData() {
		cameraData.position = cameraPoint.position;
		cameraData.forward = cameraPoint.forward;
		return cameraData;
	}

	/// <summary>
	/// Hides the spot and stops it being picked.
	/// </summary>
	public void Deactivate() {
		GetComponent<Renderer>().enabled = false;
		GetComponent<Collider>().enabled = false;
	}
}
