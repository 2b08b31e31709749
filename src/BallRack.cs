/*
 * Removes rack balls one at a time in array order and can replace slot 4 with a power ball.
 */
using UnityEngine;

public class BallRack : MonoBehaviour {

    public GameObject[] balls;

    private int currentBall;

    public void RemoveBall()
    {
        // Calls after the last ball do nothing.
        if(currentBall >= balls.Length)
        {
            return;
        }
        Destroy(balls[currentBall]);
        currentBall++;
    }

    public void UpdatePowerBall(GameObject template)
    {
        // The copy takes the first ball's parent and slot 4's position and name, so balls needs at
        // least five entries.
        GameObject gO = Instantiate(template, balls[0].transform.parent);
        gO.transform.position = balls[4].transform.position;
        gO.name = balls[4].name;
        gO.GetComponent<Rigidbody>().useGravity = true;
        Destroy(balls[4]);
        balls[4] = gO;
    }
}
