/*
 * Checks a particle system every frame, and once it holds no particles, either deactivates this
 * object or destroys it.
 */
using UnityEngine;

public class ArcReactor_EmitterDestructor : MonoBehaviour {
	
	public ParticleSystem partSystem;
	public bool onlyDisable;
	
	void Update () {
		if (partSystem.particleCount == 0) {
			if(onlyDisable) {
				gameObject.SetActive(false);
				// Disabling the script also stops further checks until something enables it again.
				enabled = false;
			}
			else {
				Destroy(gameObject);
			}
		}
	}
}
