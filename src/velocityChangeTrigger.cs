/*
 * Stops an entering body's horizontal motion, keeps its vertical speed and plays the optional
 * sound; the entering collider needs a Rigidbody.
 */
using UnityEngine;

public class velocityChangeTrigger : MonoBehaviour
{
	public AudioSource sound;

	void OnTriggerEnter( Collider other )
	{
		Vector3 vel = other.GetComponent<Rigidbody>().velocity;
		vel.x = 0;
		vel.z = 0;

		other.GetComponent<Rigidbody>().velocity = vel;

		if(sound != null)
		sound.Play();
	}
}
