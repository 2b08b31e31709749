/*
 * Runs a timed slow-motion camera move: ActivateSlowMo cuts the time scale to a quarter and starts
 * the timer. Each Update then calls SlowMotionPos to orbit the camera once around the target,
 * drawing in and out as it goes. Once the timer passes the limit, Update restores the time values
 * captured in Start. The timer adds Time.deltaTime, which is scaled, so the 0.5 limit is in slowed
 * game time.
 */
using UnityEngine;

public class SloMoCameraScript : MonoBehaviour {

    float slowFactor = 0.25f;
    float slowTimelimit = 0.5f;
    float slowTimer;
    float originalFixedDeltaTime = Time.fixedDeltaTime;
    float originalTimeScale = Time.timeScale;

    public Transform target;
    public Transform target2;
    public float yOffset;
    float defaultY, distance;
    Vector3 baseCamPos;
    float slowTheta, slowDist, slowYPos;
    bool sloMoOn = false;

    // Use this for initialization
    void Start () {
        originalFixedDeltaTime = Time.fixedDeltaTime;
        originalTimeScale = Time.timeScale;
    }
	
	// Update is called once per frame
	void Update () {
        if (sloMoOn)
        {
            SlowMotionPos();
            slowTimer += Time.deltaTime;
            if (slowTimer > slowTimelimit)
            {
                sloMoOn = false;
                Time.timeScale = originalTimeScale;
                Time.fixedDeltaTime = originalFixedDeltaTime;
            }
        }
    }

    public void ActivateSlowMo()
    {
        // A zero base position tells SlowMotionPos to capture the camera's current pose on its
        // next call.
        baseCamPos = Vector3.zero;
        sloMoOn = true;
        slowTimer = 0;
        Time.timeScale *= slowFactor;
        // Physics steps shrink in step with the time scale, so simulation stays smooth while
        // slowed.
        Time.fixedDeltaTime = Time.fixedDeltaTime = 0.025f * Time.timeScale;
    }

    void SlowMotionPos()
    {
        if (baseCamPos.Equals(Vector3.zero))
        {
            baseCamPos = transform.position;
            // Adding PI turns the camera-to-target heading around, so it points from the target
            // back toward the camera.
            this.slowTheta = Mathf.Atan2(target.position.x - baseCamPos.x, target.position.z - baseCamPos.z)+Mathf.PI;
            this.slowDist = Vector3.Distance(target.position, baseCamPos);
            this.slowYPos = baseCamPos.y;
        }

        float limit = slowTimelimit;
        float slowTheta, slowDist, slowYPos;
        float elapsed = slowTimer;
        
        // This is a cubic ease over one full turn. At elapsed 0 the offset is 0, at half the limit
        // it is PI (the far side), and at the limit it is 2PI.
        slowTheta = this.slowTheta + Mathf.PI + Mathf.PI * Mathf.Pow(2 * elapsed / limit - 1, 3);

        // This runs 0 at the start, -1 at the midpoint and 0 at the end. Distance and height
        // therefore dip to 25% at the midpoint.
        float signVal = (2 * elapsed > limit ? 1 : -1) * Mathf.Pow(2 * elapsed / limit - 1, 3) - 1;
        slowDist = this.slowDist + (.75f * this.slowDist) * signVal;
        slowYPos = this.slowYPos + (.75f * this.slowYPos) * signVal;

        Transform targ;
        // In the second half the camera orbits target2 instead of target, if one is set.
        if (elapsed >= limit / 2 && target2 != null)
        {
            targ = target2;
        }
        else
        {
            targ = target;
        }
        Vector3 newpos = new Vector3(targ.position.x, 0f, targ.position.z); ;
        // The height comes from slowYPos as a world value, not as an offset from the target.
        newpos = newpos + new Vector3(slowDist * Mathf.Sin(slowTheta), slowYPos, slowDist * Mathf.Cos(slowTheta));

        transform.position = newpos;
        
        transform.rotation = Quaternion.LookRotation(targ.position - transform.position + new Vector3(0, yOffset, 0));
    }
}
