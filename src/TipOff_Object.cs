/*
 * Object that reacts only to the first trigger it enters, since it then turns its own collider
 * off. A "Player" trigger knocks it along +x and changes the score of the TipOff_GUIManager on the
 * main camera: up by scoreValue for a basketball, down for anything else. Any other trigger plays
 * the fail sound and pushes it along -x.
 */
using UnityEngine;

public class TipOff_Object : MonoBehaviour
{
    public bool isBasketball;

    public int scoreValue = 10;

    public ParticleSystem triggerEffects;

    public AudioClip successClip;
    public AudioClip failClip;

    void OnTriggerEnter(Collider trigger)
    {
        GetComponent<Collider>().enabled = false;

        if (triggerEffects)
        {
            triggerEffects.Emit(1);
        }

        if (trigger.tag == "Player")
        {
            GetComponent<Rigidbody>().AddForce(500f, 0, 0);

            if (isBasketball)
            {
                GetComponent<AudioSource>().clip = successClip;
                GetComponent<AudioSource>().Play();

                Camera.main.GetComponent<TipOff_GUIManager>().Score += scoreValue;
            }
            else
            {
                GetComponent<AudioSource>().clip = failClip;
                GetComponent<AudioSource>().Play();

                Camera.main.GetComponent<TipOff_GUIManager>().Score += -scoreValue;
            }
        }
        else
        {
            GetComponent<AudioSource>().clip = failClip;
            GetComponent<AudioSource>().Play();
            GetComponent<Rigidbody>().AddForce(-500f, 0, 0);
        }
    }
}
