/*
 * Simulates the pressure in a pumped ball. AddAir raises curPSI, and Update leaks it away, poses
 * the ball and hose pin at the pressure ratio and passes the change to the PumpGauge. Inflated and
 * Popped compare curPSI with a window around maxPSI. Rolloff, Dropin, ResetBall and Explode lead
 * into a recycle in which the ball rolls off and drops back in; each recycle narrows the window
 * and raises the leak, and Reset restores the starting values.
 */
using UnityEngine;

public class BallInflate : MonoBehaviour
{
    private float ogLeakPSI;
    public GameObject popParticle;
    public GameObject glassParticle;
    public GameObject hosePin;
    public Animation pinAnim;

    public float CurPSI
    {
        get
        {
            return curPSI;
        }
    }

    public bool Recycling
    {
        get
        {
            return recycling;
        }
    }

    public bool Resetting
    {
        get
        {
            return resetting;
        }
    }

    public bool Inflated
    {
        get
        {
            // With the defaults (maxPSI 28, underLimit 0.9, overinflateLimit 1.1), the ball counts
            // as inflated from 27.1 up to just below 30.8 psi, where Popped takes over.
            return curPSI >= maxPSI - underLimit && curPSI < maxPSI * overinflateLimit;
        }
    }

    public bool Popped
    {
        get
        {
            return curPSI >= maxPSI * overinflateLimit;
        }
    }

    private float curPSI;
    private float curRatioPSI;
    private Animation anim;
    private float overinflateLimit;
    private float underLimit;
    private int iteration;
    private float recycledAt;
    private bool recycling;
    private bool resetting;
    private Vector3 origin;
    private Vector3 rolloffRight;
    private Vector3 dropinFrom;
    private float dropinTime;

    public PumpGauge gauge;

    public float maxPSI = 28.0f;
    public float startPSI = 10.0f;
    public float leakPSI = 2.0f;
    private string animName = "Take 001";

    public string hoseAnimName = "hosepin_PumpedUp";
    public string insertAnimName = "hosepin_InsertIn";
    public string pulloutAnimName = "hosepin_PullOut";

    float ogOverinflateLimit = 1.1f;
    float ogUnderLimit = 0.9f;
    public float recycleLength = 0.5f;

    void Start()
    {
        origin = transform.position;
        rolloffRight = origin + transform.right * 20;
        dropinFrom = origin + transform.up * 20;
        curPSI = startPSI;
        anim = GetComponent<Animation>();
        anim.Play();
        pinAnim = hosePin.GetComponent<Animation>();
        underLimit = ogUnderLimit;
        ogLeakPSI = leakPSI;
        overinflateLimit = ogOverinflateLimit;
    }
    void Update()
    {
        if (recycling == true)
        {
            // Rolling off
            if (Time.time - recycledAt <= recycleLength * 0.5f)
            {
                transform.Rotate(0, 0, -200 * Time.deltaTime);
                Vector3 dif = rolloffRight - origin;
                transform.position += dif.normalized * 10 * Time.deltaTime;
            }
                // Dropping In
            else if (Time.time - recycledAt <= recycleLength)
            {
                curPSI = 0;
                transform.localRotation = Quaternion.identity;
                SampleAnim(0);
                transform.position = Vector3.Lerp(dropinFrom, origin, (Time.time - recycledAt) / recycleLength);
            }
            else
            {
                // Go back to normal
                iTween.ShakeRotation(this.gameObject, new Vector3(0, 0, 30), 0.1f);
                transform.position = origin;
                recycling = false;
                resetting = false;
            }
        }
        else
        {
            // While a reset is pending, the ball neither leaks nor updates the gauge; Dropin runs
            // when the delay expires.
            if (dropinTime > 0)
            {
                dropinTime -= Time.deltaTime;
                if (dropinTime <= 0)
                {
                    Dropin();
                }
                return;
            }

            curPSI -= leakPSI * Time.deltaTime;
            curPSI = Mathf.Clamp(curPSI, 0, 100);

            float curRatio = curPSI / maxPSI;

            //the change in PSI.
            float difference = curRatio - curRatioPSI;

            // Updating the pressure gauge
            gauge.PSIChange(difference, curRatio, overinflateLimit);

            // The clip is sampled at the pressure's fraction of maxPSI, so the ball's pose follows
            // its pressure.
            SampleAnim(anim[animName].length * curRatio);
            curRatioPSI = curRatio;
        }
    }

    /// <summary>
    /// Poses the ball and hose pin at the given time without leaving either clip playing.
    /// </summary>
    private void SampleAnim(float time)
    {
        anim[animName].time = time;
        anim[animName].enabled = true;
        anim.Sample();
        anim[animName].enabled = false;

        pinAnim[hoseAnimName].time = time;
        pinAnim[hoseAnimName].enabled = true;
        pinAnim.Sample();
        pinAnim[hoseAnimName].enabled = false;
    }

    private void UpdateValues()
    {
        iteration++;

        gauge.UpdateForIteration(0.1f);
        gauge.UnrotatePin();

        // Zeroing the last ratio makes the next gauge change count from empty. After one recycle
        // the window is 27.13 to 30.69 psi with the defaults, the upper factor never drops below
        // 1.01, and the leak gains 0.1 psi per second.
        curRatioPSI = 0;
        underLimit -= 0.03f;
        overinflateLimit -= 0.004f;
        overinflateLimit = Mathf.Clamp(overinflateLimit, 1.01f, ogOverinflateLimit);
        leakPSI += 0.1f;
    }

    public void AddAir(float psi)
    {
        // Pumping is ignored while the ball waits to drop in or is recycling.
        if (resetting || recycling)
        {
            return;
        }

        curPSI += psi;
    }
    public void Rolloff()
    {
        recycledAt = Time.time;
        recycling = true;

        UpdateValues();
    }

    public void Dropin()
    {
        curPSI = 0;
        transform.localRotation = Quaternion.identity;
        SampleAnim(0);
        // Backdating recycledAt by half the recycle length skips the roll-off and goes straight to
        // the drop-in.
        recycledAt = Time.time - recycleLength * 0.5f;
        recycling = true;

        UpdateValues();
    }

    public void ResetBall(float inTime)
    {
        // This blocks AddAir until Update finishes the recycle that Dropin starts.
        resetting = true;
        dropinTime = inTime;
    }

    public void Explode(float resetTime)
    {
        // sound and visuals
        GetComponent<AudioSource>().Play();
        ParticleSystem pop = Instantiate(popParticle, transform.position, popParticle.transform.localRotation).GetComponent<ParticleSystem>();
        pop.Play();
        transform.position -= transform.up * 100;
        pop = Instantiate(glassParticle, gauge.gaugePinRotate.transform.position, glassParticle.transform.localRotation).GetComponent<ParticleSystem>();
        pop.Play();

        ResetBall(resetTime);

        pinAnim.CrossFade(pulloutAnimName, 0.0f);
    }

    /// <summary>
    /// Undoes every UpdateValues tightening; the recycle flags are left as they are.
    /// </summary>
    public void Reset()
    {
        transform.localRotation = Quaternion.identity;
        curPSI = startPSI;
        curRatioPSI = 0;

        SampleAnim(0);
        overinflateLimit = ogOverinflateLimit;
        underLimit = ogUnderLimit;
        leakPSI = ogLeakPSI;

        gauge.Reset();
    }
}
