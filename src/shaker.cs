using UnityEngine;

/// <summary>
/// Jitters its object's rotation while enabled: Shake starts it and Stop ends it and puts the
/// object back as it was.
/// </summary>
public class shaker : MonoBehaviour {
	// The largest turn away from the rest pose on each axis, in degrees.
	public Vector3 shakeAmount;

	private Quaternion restRotation;
	private bool shaking;

	public void Shake() {
		// Called every frame while the shake should go on; only the first call records the pose.
		if (!shaking) {
			restRotation = transform.localRotation;
			shaking = true;
		}
		enabled = true;
	}

	public void Stop() {
		if (shaking)
			transform.localRotation = restRotation;
		shaking = false;
		enabled = false;
	}

	void Update() {
		if (!shaking)
			return;

		Vector3 rest = restRotation.eulerAngles;
		transform.localRotation = Quaternion.Euler(rest.x + Random.Range(-shakeAmount.x, shakeAmount.x),
			rest.y + Random.Range(-shakeAmount.y, shakeAmount.y),
			rest.z + Random.Range(-shakeAmount.z, shakeAmount.z));
	}
}
