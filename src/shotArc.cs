using UnityEngine;

/// <summary>
/// Shows the predicted flight of a shot as a row of points, coloured by how good the aim is.
/// </summary>
public class shotArc : MonoBehaviour {
	public GameObject pointPrefab;
	public int pointCount = 12;

	private GameObject[] points;

	public void CreatePoints() {
		DestroyPoints();
		points = new GameObject[pointCount];
		for (int i = 0; i < pointCount; i++) {
			points[i] = Instantiate(pointPrefab, transform.position, Quaternion.identity);
		}
	}

	/// <summary>
	/// Safe to call when no points exist, as a cancelled aim does.
	/// </summary>
	public void DestroyPoints() {
		if (points == null)
			return;

		foreach (GameObject point in points) {
			Destroy(point);
		}
		points = null;
	}

	public void SetArcColor(Color c) {
		foreach (GameObject point in points) {
			point.GetComponent<Renderer>().material.color = c;
		}
	}

	/// <summary>
	/// Lays the points along the path of a ball thrown from from with the velocity the shooter gives
	/// it, to - from - 0.86 × gravity, up to the moment it is over to (one second in).
	/// </summary>
	public void ComputeArc(Vector3 from, Vector3 to) {
		Vector3 velocity = to - from - 0.86f * Physics.gravity;
		for (int i = 0; i < points.Length; i++) {
			float t = (float)i / (points.Length - 1);
			points[i].transform.position = from + velocity * t + Physics.gravity * (0.5f * t * t);
		}
	}
}
