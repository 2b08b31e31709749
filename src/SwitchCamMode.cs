using UnityEngine;

public class SwitchCamMode : MonoBehaviour {
    
	 public MonoBehaviour[] cameraScripts;
	 int camIndex = 0;
	 
    void Start () {
	      // Begin with the staring behaviour
        foreach(MonoBehaviour script in cameraScripts) {
					script.enabled = false;
				}
			  // Assumes at least one script is assigned, otherwise indexing throws.
			  cameraScripts[ 0 ].enabled = true;
    }

	/*
	 * Toggles between behaviours to allow you to
	 * cycle through the demos, via the c key
	 * (for "camera" of course).
	 */
	void Update()
	{
		if( Input.GetKeyDown( KeyCode.C ) )
		{
			cameraScripts[ camIndex ].enabled = false;
			camIndex ++;
			// Wraps around, so with three scripts pressing C cycles 0, 1, 2, 0.
			if( camIndex >= cameraScripts.Length )
			{
				camIndex = 0;
			}
			cameraScripts[ camIndex ].enabled = true;
		}
	}
}
