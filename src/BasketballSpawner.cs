/*
 * Shoots a basketball from this object at any backboard the player clicks or touches, and the ball
 * flies to the board it hit.
 */
using UnityEngine;

public class BasketballSpawner : MonoBehaviour
{
    public GameObject basketBall;
    private float shotTimer = 0.0f;
    public float resetTime = 0.5f;

    void Update()
    {
        // One shot per resetTime; the timer keeps falling below zero until the next shot.
        if (shotTimer <= 0.0f)
        {
            // Touches count on every frame a finger is down, so a held touch fires again each time
            // the timer runs out.
            if (Input.touches.Length > 0 || Input.GetMouseButtonDown(0) )
            {
                RaycastHit hit;
                // Aims from mousePosition even on touch input.
                Ray rayOrigin = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(rayOrigin, out hit, 100.0f))
                {
                    // A miss leaves the timer as it is, so the player can shoot again at once.
                    if (hit.collider.gameObject.tag == "Backboard")
                    {
                        GameObject basketballObject = Instantiate(basketBall, transform.position, transform.rotation);
                        // The ball reaches the board through this collider's grandparent, so the
                        // collider must sit two levels below it.
                        basketballObject.GetComponent<BackboardBreaker_Basketball>().SetTarget(hit.collider.gameObject.transform);
                        shotTimer = resetTime;
                    }
                }
            }
        }
        shotTimer -= Time.deltaTime;
    }
}
