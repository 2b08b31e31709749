/*
 * One moving board: it walks its path one segment at a time and, when shot, reports the hit to the
 * manager on the main camera and hides itself.
 */
using UnityEngine;
using System.Collections;

public class BackboardBreaker_Backboard : MonoBehaviour
{
    public bool IsHit
    {
        get
        {
            return isHit;
        }
    }
    
    public GameObject breakParticles;
    
    public bool isGood;
    public GameObject backBoard;
    /// <summary>
    /// Set by OnHit, so the mover's FinishMoving does not score a board the player already broke.
    /// </summary>
    private bool isHit;
    
    public int currentPoint = 0;
    public Transform[] points;
    public BackboardMover mover;
    public float minTravelTime = 0.0f;
    public float maxTravelTime = 0.0f;

    public void OnHit()
    {
        BackBoardBreakerGUIManager gui = Camera.main.GetComponent<BackBoardBreakerGUIManager>();

        // Breaking a bad board earns points; breaking a good one costs them.
        if (isGood == false)
        {
            gui.AddScore();
            gui.stat_BadBoardsHit++;
        }
        else
        {
            gui.SubtractScore();
            gui.stat_GoodBoardsHit++;
        }
        isHit = true;
        // The board is hidden and can no longer be hit, but it keeps travelling until the mover
        // destroys it at the end of its path.
        backBoard.GetComponent<BoxCollider>().enabled = false;
        backBoard.GetComponent<MeshRenderer>().enabled = false;
        MeshRenderer[] renderers = backBoard.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            renderer.enabled = false;
        }
        GameObject breakPart = Instantiate(breakParticles, transform.position, transform.rotation);
        Destroy(breakPart, 2.0f);
    }
    public IEnumerator MoveBackboardCoroutine()
    {
        float t = 0.0f;
        // Each segment rolls its own duration between the limits the mover copied in.
        float travelTime = Random.Range(minTravelTime, maxTravelTime);
        Vector3 startPos = points[currentPoint].position;
        Vector3 targetPos = points[currentPoint + 1].position;

        Quaternion startRot = points[currentPoint].rotation;
        Quaternion targetRot = points[currentPoint + 1].rotation;
        while (t < 1.0f)
        {
            t += Time.deltaTime / travelTime;
            transform.position = Vector3.Lerp(startPos, targetPos, t);
            if (t < 0.1f)
            {
                // Rotation catches up within the first tenth of the segment at ten times the rate:
                // t = 0.05 gives the halfway rotation.
                transform.rotation = Quaternion.Slerp(startRot, targetRot, t * 10);
            }
            yield return null;
        }
        currentPoint++;

        // The next segment runs as a new coroutine on this board, so the path needs at least two
        // points.
        if (currentPoint + 1 < points.Length)
        {
            StartCoroutine(MoveBackboardCoroutine());
        }
        else
        {
            mover.FinishMoving(this);
        }
    }

    
}
