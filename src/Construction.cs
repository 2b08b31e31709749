/*
 * Plays the build animation once, then switches to build_idle by attaching an event at the very
 * end of the build clip that calls onBuildComplete.
 */
using UnityEngine;

public class Construction : MonoBehaviour {

    void Start() {

        SetAnimationEvent("build", GetComponent<Animation>()["build"].clip.length, "onBuildComplete", 0);
        GetComponent<Animation>().Play("build");

    }

    void Update() {

    }

    void onBuildComplete() {

        GetComponent<Animation>().Play("build_idle");

    }

    void SetAnimationEvent(string animationName, float time, string methodName, int intParam) {
        AnimationEvent animEvent = new AnimationEvent();
        animEvent.time = time;
        animEvent.intParameter = intParam;
        animEvent.functionName = methodName;
        // The event goes on the clip itself, so it fires whenever that clip reaches this time.
        GetComponent<Animation>()[animationName].clip.AddEvent(animEvent);
    }

}
