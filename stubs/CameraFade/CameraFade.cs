// Stand-in for the CameraFade script: fades the camera's view to black and back (draws nothing, so empty calls).
using UnityEngine;

public class CameraFade : MonoBehaviour {
	/// <summary>Fades the view in from black to clear.</summary>
	public void FadeIn() { }

	/// <summary>Fades the view out to black.</summary>
	public void FadeOut() { }
}
