/*
 * Pass-it basketball behaviour. A hard collision (impact force above 100) plays the ball's clip.
 * Entering a "Score" trigger adds that object's scoreValue to the PassItGUIManager on the main
 * camera, activates the trigger and destroys the ball, and a "Respawn" trigger just destroys it.
 * SetGravity pulls the ball downward for 3 seconds and then destroys it.
 */
using UnityEngine;
using System.Collections;

public class PassItBasketballScript : MonoBehaviour {

	bool hasScored = false;
	
	bool gravityActive = false;
	
	void OnCollisionEnter(Collision collision) {
		if (collision.impactForceSum.magnitude > 100) {
			GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
		}
	}
	
	void OnTriggerEnter(Collider collider) {
		// The ball is destroyed on scoring at the end of the frame; hasScored keeps it to one score
		// until then.
		if (collider.tag == "Score" && !hasScored) {
			hasScored = true;
			Camera.main.GetComponent<PassItGUIManager>().Score += collider.gameObject.GetComponent<PassItScoreObjectScript>().scoreValue;
			collider.GetComponent<PassItScoreObjectScript>().Activate();
			Destroy(this.gameObject);
		}
		else if (collider.tag == "Respawn") {
			Destroy(this.gameObject);
		}
	}
	
	public void SetGravity() {
		StartCoroutine(SetGravityCoroutine());
	}
	
	IEnumerator SetGravityCoroutine() {
		float t = 0;
		gravityActive = true;

		while (t < 3) {
			// Applies the downward force once per frame, so the total push depends on the frame
			// rate.
			this.GetComponent<Rigidbody>().AddForce(0f, -10f, 0f);
            t += Time.deltaTime;
			yield return null;
		}
		Destroy(this.gameObject);
	}
}
