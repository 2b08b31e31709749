using UnityEngine;

/// <summary>
/// Spins its object while enabled, for the loading spinner.
/// </summary>
public class rotateAxis : MonoBehaviour {
	// Degrees per second about each local axis; the default turns clockwise in the screen plane.
	public Vector3 degreesPerSecond = new Vector3(0, 0, -180);

	void Update() {
		transform.Rotate(degreesPerSecond.x * Time.deltaTime, degreesPerSecond.y * Time.deltaTime, degreesPerSecond.z * Time.deltaTime);
	}
}
