/*
 * Holds a ball at ballPosition while dribbling and at idlePosition otherwise, until HideBall stops
 * the tracking. RespawnBall either reactivates the current ball or spawns a new one with physics
 * off.
 */
using UnityEngine;

public class DribbleBallManager : MonoBehaviour {
    public GameObject dribbleBall;
    public GameObject spawnBall;
    public Transform ballPosition;
    public Transform idlePosition;
    bool isActive = true;

    public bool dribbling = true;

    void Update()
    {
        if (isActive && spawnBall != null)
        {
            if (dribbling)
            {
                spawnBall.transform.position = ballPosition.position;
                
            }
            else
            {
                spawnBall.transform.position = idlePosition.position;
            }
        }
    }

    public void RespawnBall()
    {
        spawnBall.SetActive(true);
        isActive = true;
    }

    public void RespawnBall(GameObject newBall)
    {
        spawnBall = Instantiate(newBall, ballPosition.position, Quaternion.identity);
        // Gravity and the collider are turned off so physics does not fight the position that
        // Update sets every frame.
        spawnBall.GetComponent<Rigidbody>().useGravity = false;
        spawnBall.GetComponent<Collider>().enabled = false;
        isActive = true;
    }

    public void HideBall()
    {
        spawnBall.SetActive(false);
        spawnBall.transform.position = new Vector3(0, -10000, 0);
        spawnBall.GetComponent<killTimer>().lifeSpan = 1;
        spawnBall.GetComponent<killTimer>().Activate();
        // Clearing isActive stops Update from pulling the hidden ball back into view.
        isActive = false;
    }
}
