using UnityEngine;

/// <summary>
/// Vector helpers.
/// </summary>
public static class VectorExtensions {
	/// <summary>
	/// A random offset with each component between minus and plus the given amount.
	/// </summary>
	public static Vector3 RandomRange(float x, float y, float z) {
		return new Vector3(Random.Range(-x, x), Random.Range(-y, y), Random.Range(-z, z));
	}
}
