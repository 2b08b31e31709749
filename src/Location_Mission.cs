/*
 * Marks a mission location whose camera's pose becomes a BlendPoint. The getter builds the point
 * on first access if Start has not run yet. Unity's own later Start call then replaces it with a
 * fresh point taken from the current transform.
 */
using UnityEngine;

public class Location_Mission : MonoBehaviour {
	
	public int missionID;
	public int locationIndex;

	BlendPoint _blendPoint;
	public BlendPoint blendPoint {
		get {
			if(_blendPoint == null) {
				Start();
				return _blendPoint;
			} else {
				return _blendPoint;
			}
		}
	}

	public void Start(){
		_blendPoint = new BlendPoint();
		gameObject.GetComponent<Camera>().enabled = false;
		_blendPoint.position = gameObject.transform.position;
		_blendPoint.forward = gameObject.transform.forward;
	}    
}
