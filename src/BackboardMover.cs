/*
 * Owns one fixed path and sends boards along it, then scores each board that reaches the end
 * unbroken and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackboardMover : MonoBehaviour
{
    public Transform[] points;

    public float maxTravelTime = 3.0f;
    public float minTravelTime = 1.0f;
    /// <summary>
    /// Each SpeedUp applies this to both travel limits; two calls turn the default 1 to 3 s into
    /// 0.64 to 1.92 s.
    /// </summary>
    public float travelTimeMultiplierPerRound = 0.8f;

    public GameObject successParticles;

    private BackBoardBreakerGUIManager guiManager;

    private int currentPoint = 0;
    private bool isActive = false;

    List<BackboardBreaker_Backboard> backboards = new List<BackboardBreaker_Backboard>();


    void Start()
    {
        guiManager = Camera.main.GetComponent<BackBoardBreakerGUIManager>();
        currentPoint = 0;
    }
    public void SetAndMoveBackboard(GameObject bb)
    {
        BackboardBreaker_Backboard backboard = bb.GetComponent<BackboardBreaker_Backboard>();

        backboards.Add(backboard);

        isActive = true;
        // The board gets this mover's path and its current travel limits, so a SpeedUp affects
        // only boards launched after it.
        backboard.points = points;
        backboard.currentPoint = 0;
        backboard.minTravelTime = minTravelTime;
        backboard.maxTravelTime = maxTravelTime;
        backboard.mover = this;
        StartCoroutine(backboard.MoveBackboardCoroutine());
    }
    
    public bool IsActive
    {
        get
        {
            return isActive;
        }
        set
        {
            isActive = value;
        }
    }
    public void SpeedUp()
    {
        minTravelTime *= travelTimeMultiplierPerRound;
        maxTravelTime *= travelTimeMultiplierPerRound;
    }
    public void FinishMoving(BackboardBreaker_Backboard backboard)
    {

        if (!backboard.IsHit)
        {
            // Letting a good board pass is rewarded with double points, while a bad board that
            // gets through costs points.
            if (backboard.isGood)
            {
                //Score Points (If Player failed to catch good Backboard)
                guiManager.GoodBackboardScore();
                guiManager.stat_GoodBoardsPassed++;
                GameObject successParticle = Instantiate(successParticles, backboard.transform.position + new Vector3(0.0f, 0.0f, 2.0f), backboard.transform.rotation);
                Destroy(successParticle, 1.5f);
            }
            else
            {
                guiManager.stat_BadBoardsMissed++;
                guiManager.SubtractScore();
            }
        }
        // Every finished board is destroyed here, whether it was hit or not.
        Destroy(backboard.gameObject);
        currentPoint = 0;
        isActive = false;
    }
    

}
