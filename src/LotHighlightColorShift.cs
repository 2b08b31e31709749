using UnityEngine;

/// <summary>
/// The glow on a lot: shifts its renderer's colour back and forth between two colours until it
/// is deactivated.
/// </summary>
public class LotHighlightColorShift : MonoBehaviour {

	public Color colorA = Color.white;
	public Color colorB = Color.yellow;
	public float shiftTime = 1f;	// seconds from one colour to the other

	Renderer glow;

	void Start() {
		glow = GetComponent<Renderer>();
	}

	void Update() {
		// Runs 0 to 1 and back, once every 2 * shiftTime seconds.
		float amount = 0.5f - Mathf.Cos(Time.time * Mathf.PI / shiftTime) * 0.5f;
		glow.material.color = Color.Lerp(colorA, colorB, amount);
	}

	/// <summary>
	/// Stops the shift and hides the glow.
	/// </summary>
	public void Deactivate() {
		enabled = false;
		GetComponent<Renderer>().enabled = false;
	}
}
