using UnityEngine;

/// <summary>
/// A camera pose the GameCam can blend to: where the camera stands and where it looks.
/// </summary>
public class BlendPoint {
	public int ID;
	public Vector3 position;
	public Vector3 forward;
}
