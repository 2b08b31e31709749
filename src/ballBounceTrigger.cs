/*
 * Plays a bounce sound where this object touches the ground collider. A collision with several
 * ground contacts plays it once per contact.
 */
using UnityEngine;

public class ballBounceTrigger : MonoBehaviour
{
	public GameObject ground;
	public AudioSource sound;

	void OnCollisionEnter( Collision collision )
	{
		foreach( ContactPoint contact in collision.contacts )
		{
            if (contact.otherCollider.Equals(ground.GetComponent<Collider>()))
            {
                sound.transform.position = contact.point;
			    sound.Play();
            }
		}
	}
}
