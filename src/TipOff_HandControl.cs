/*
 * Player hand that swipes on a mouse click or touch, but only after another script has set
 * CanSwipe, which each swipe clears. The hit collider stays on from the press until the swipe
 * animation ends.
 */
using UnityEngine;
using System.Collections;

public class TipOff_HandControl : MonoBehaviour
{
    public float swipeSpeed = 1f;

    Vector3 swipeStartPos;
    Vector3 swipePrevPos;
    bool canSwipe;
    bool swiping;
    BoxCollider handCollider;
    Animation handAnimation;

    public bool CanSwipe { set { canSwipe = value; } }

    // Use this for initialization
    void Start()
    {
        handCollider = gameObject.GetComponentInChildren<BoxCollider>();
        handCollider.enabled = false;
        handAnimation = gameObject.GetComponentInChildren<Animation>();
    }

    // Update is called once per frame
    void Update()
    {
        // A touch counts on every frame a finger is down, not only on the press.
        if (Input.GetMouseButtonDown(0) || Input.touches.Length > 0)
        {
            if (canSwipe && !swiping)
            {
                swiping = true;
                canSwipe = false;
                StartCoroutine(SwipeCoroutine());

                handCollider.enabled = true;
            }
        }
        
    }

    IEnumerator SwipeCoroutine()
    {
        handAnimation["Take 001"].speed = swipeSpeed;
        // Playback starts at 40% of the clip; for example, a 1 s clip at swipeSpeed 2 finishes in
        // 0.3 s.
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
