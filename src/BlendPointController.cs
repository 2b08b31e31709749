using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the camera poses taken from EditorCams, by their blendPointID, for the GameCam on the
/// same object.
/// </summary>
public class BlendPointController : MonoBehaviour {

	List<BlendPoint> blendPoints = new List<BlendPoint>();

	/// <summary>
	/// Takes the pose of cam now, so the EditorCam may be destroyed right after.
	/// </summary>
	public void AddBlendPoint(EditorCam cam, out BlendPoint point) {
		point = new BlendPoint();
		point.ID = cam.blendPointID;
		point.position = cam.transform.position;
		point.forward = cam.transform.forward;
		blendPoints.Add(point);
	}

	/// <summary>
	/// The latest pose registered under id, or null.
	/// </summary>
	public BlendPoint GetBlendPoint(int id) {
		for(int i = blendPoints.Count - 1; i >= 0; i--) {
			if(blendPoints[i].ID == id)
				return blendPoints[i];
		}
		return null;
	}
}
