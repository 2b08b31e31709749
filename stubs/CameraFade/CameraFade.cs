// Stand-in for the CameraFade script: fades the camera's view to black and back (keeps the fade amount; draws nothing).
using UnityEngine;

public class CameraFade : MonoBehaviour {
	const float fadeTime = 1f;

	/// <summary>How dark the view is: 0 clear, 1 black.</summary>
	public float alpha { get; private set; }

	float targetAlpha;

	/// <summary>Fades the view in from black to clear.</summary>
	public void FadeIn() { targetAlpha = 0f; }

	/// <summary>Fades the view out to black.</summary>
	public void FadeOut() { targetAlpha = 1f; }

	void Update() {
		float step = Time.deltaTime / fadeTime;
		alpha = alpha < targetAlpha ? Mathf.Min(alpha + step, targetAlpha) : Mathf.Max(alpha - step, targetAlpha);
	}
}
