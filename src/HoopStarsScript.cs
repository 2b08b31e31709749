/*
 * Plays a star burst on every child ParticleEmitter, either through DoStarBurst or on trigger
 * entry when burstEveryShot is set. Each emitter stops once its own maxEnergy seconds have passed.
 * The whole effect deactivates after the longest maxEnergy, which also clears lockOut.
 */
using UnityEngine;

public class HoopStarsScript: MonoBehaviour {
    ParticleEmitter[] emitters;

    bool isActive = false;
    float timeStarted;
    float activationTime;

    public bool burstEveryShot = false;
    bool lockOut = false;

    void Start()
    {
        emitters = gameObject.GetComponentsInChildren<ParticleEmitter>();
        // Starting deactivated keeps the emitters silent until the first burst.
        Deactivate();
    }

    void Update()
    {
        if(isActive)
        {
            if (Time.time - timeStarted > activationTime) Deactivate();

            foreach(ParticleEmitter emitter in emitters)
            {
                if(Time.time - timeStarted > emitter.maxEnergy)
                {
                    emitter.enabled = false;
                    emitter.ClearParticles();
                }
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        Debug.Log("Score!");
        // lockOut keeps repeated trigger entries from restarting a burst that is already playing.
        if(!lockOut && burstEveryShot)
        {
            lockOut = true;
            DoStarBurst();
        }
    }

    public void DoStarBurst()
    {
        // activationTime becomes the largest maxEnergy; emitters with 1.5 and 3 give 3 seconds.
        activationTime = 0;
        foreach(ParticleEmitter emitter in emitters)
        {
            emitter.enabled = true;
            activationTime = Mathf.Max(activationTime, emitter.maxEnergy);
        }
        isActive = true;
        timeStarted = Time.time;
    }

    void Deactivate()
    {
        isActive = false;
        lockOut = false;
        foreach (ParticleEmitter emitter in emitters)
        {
            emitter.enabled = false;
            emitter.ClearParticles();
        }
    }
}
