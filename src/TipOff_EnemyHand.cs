/*
 * Opponent hand that swipes when told to. Swipe enables the hit collider at once and waits a
 * random minDelay to maxDelay seconds. It then plays the hand animation from 40% of the clip's
 * length and disables the collider when the animation ends.
 */
using UnityEngine;
using System.Collections;

public class TipOff_EnemyHand : MonoBehaviour
{
    public TipOff_ObjectSpawner spawner;
    public float swipeSpeed = .5f;
    public float minDelay = .8f, maxDelay = 1.2f;

    Vector3 swipeStartPos;
    Vector3 swipePrevPos;
    bool canSwipe;
    bool swiping;
    BoxCollider handCollider;
    Animation handAnimation;

    public bool CanSwipe { set { canSwipe = value; } }

    // Use this for initialization
    void Awake()
    {
        // Awake runs before any Start, so the collider is off and the references are set before
        // another script can call Swipe.
        handCollider = gameObject.GetComponentInChildren<BoxCollider>();
        handCollider.enabled = false;
        handAnimation = gameObject.GetComponentInChildren<Animation>();
    }

    public void Swipe()
    {
        swiping = true;
        StartCoroutine(SwipeCoroutine());
        handCollider.enabled = true;
    }

    IEnumerator SwipeCoroutine()
    {
        yield return new WaitForSeconds(Random.Range(minDelay, maxDelay));

        handAnimation["Take 001"].time = .4f * handAnimation.clip.length;
        handAnimation.Play();

        while (handAnimation.isPlaying)
        {
            yield return null;
        }

        swiping = false;
        handCollider.enabled = false;
    }

}
