/*
 * Holds a tagged world location whose camera supplies the pose for a BlendPoint. The point is
 * built lazily on first access or by Start, and each Start call rebuilds it.
 */
using UnityEngine;

public class Location_World : MonoBehaviour {

	public string locationTag;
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
		// Requires a Camera on this object. Without one, this line throws before the pose is
		// copied.
		gameObject.GetComponent<Camera>().enabled = false;
		_blendPoint.position = gameObject.transform.position;
		_blendPoint.forward = gameObject.transform.forward;
	}    
}
