/*
 * Keeps a ring of up to maxBalls balls and destroys the oldest when a new one arrives past the
 * limit; Start must run before AddBall.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallManager_ThreePoint : MonoBehaviour {
    List<ThreePointBallScript> balls;
    public int maxBalls = 5;
    int currentIndex;

    void Start () {
        balls = new List<ThreePointBallScript>();
    }

    public void AddBall(ThreePointBallScript newBall)
    {
        // When full, currentIndex marks the oldest slot; with maxBalls 5, the sixth ball takes
        // slot 0 and the seventh takes slot 1.
        if (balls.Count >= maxBalls)
        {
            Debug.Log(balls[currentIndex] + ", " + currentIndex);
            // The slot can hold a ball that was already destroyed, which Unity compares as null.
            if (balls[currentIndex] != null)
            {
                Destroy(balls[currentIndex].gameObject);
            }
            balls[currentIndex] = newBall;
        }
        else
        {
            balls.Add(newBall);
        }
        currentIndex++;
        if(currentIndex == maxBalls)
        {
            currentIndex = 0;
        }
    }
}
