/*
 * Drives one ball's shot effects. Non-permanent balls register with the scene's
 * BallManager_ThreePoint on Awake. BeginShot adds a trail once, enables it and the collider, and
 * starts a two-second timer to turn the trail off. MadeShot cancels that timer and turns the trail
 * off at once.
 */
using UnityEngine;
using System.Collections;

public class ThreePointBallScript : MonoBehaviour
{
    public int ballScore;
    public bool permanent = false;
    private Collider collide;
    private ArcReactor_Trail trail;
    /// <summary>
    /// The index is static, so power-up trail prefabs rotate across all balls, not per ball.
    /// </summary>
    private static int lastTrail = 0;

    void Awake () {
        if(!permanent)
        { 
            BallManager_ThreePoint mgr = (BallManager_ThreePoint)FindObjectOfType(typeof(BallManager_ThreePoint));
            mgr.AddBall(this);
        }
        collide = GetComponent<Collider>();
    }

    public void BeginShot(bool powerUpTrail, bool perfectShotTrail)
    {
        // The prefab is chosen only on the first shot. Later calls reuse that trail whatever flags
        // they pass.
        if (null == trail)
        {
            trail = gameObject.AddComponent<ArcReactor_Trail>();
            if (powerUpTrail)
            {
                trail.arcPrefab = ThreePointMinigameScript.instance.powerupTrails[lastTrail++];
                if (lastTrail >= ThreePointMinigameScript.instance.powerupTrails.Length)
                {
                    lastTrail = 0;
                }
            }
            else
            {
                trail.arcPrefab = perfectShotTrail ? ThreePointMinigameScript.instance.perfectGameTrail : ThreePointMinigameScript.instance.normalGameTrail;
            }
        }

        trail.enabled = true;
        collide.enabled = true;
        StartCoroutine(DisableTrail(2f));
    }

    private IEnumerator DisableTrail(float time)
    {
        yield return new WaitForSeconds(time);
        if (null != trail)
        {
            trail.enabled = false;
        }
    }

    public void MadeShot()
    {
        // This cancels any pending DisableTrail timers before turning the trail off directly.
        StopAllCoroutines();
        if (null != trail)
        {
            trail.enabled = false;
        }
    }
}
