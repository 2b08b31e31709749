/*
 * When autoCreate is set, registers this object with the scene's BlendPointController as a new
 * blend point and then destroys it.
 */
using UnityEngine;

public class EditorCam : MonoBehaviour {
	public bool autoCreate = false;
	public int blendPointID = -1;

	void Start(){
		if (autoCreate) {
			BlendPointController controller = (BlendPointController)FindObjectOfType(typeof(BlendPointController));
			if(controller) {
				BlendPoint point;
				controller.AddBlendPoint( this, out point );
			}
			// The object is destroyed even when no controller is found, so with autoCreate on it
			// never outlives Start.
			Destroy(gameObject);
		}
	}
}
