using UnityEngine;
using System.Collections;

// Moves the players head up and down over the course of a set time
// Use manually on head that knocks balls back, not the player head
public class PassItHeadBobber : MonoBehaviour {


    //Lerp settings
    public float maxHeight;
    public float minHeight;
    public float bobTime;
    public PassItGUIManager guiMan;

    private Vector3 minPos;
    private Vector3 maxPos;
    public float bobTimeReductionPerRound = 0.05f;

	// Use this for initialization
	void Start ()
    {
        minPos = this.transform.position;
        maxPos = this.transform.position;
        minPos.y = minHeight;
        maxPos.y = maxHeight;
        StartCoroutine(BobHeadCoroutine());
	}

    IEnumerator BobHeadCoroutine()
    {
        float t = 0;
        while (true)
        {
            while (t < 1)
            {
                // Each round shortens a half-cycle by bobTimeReductionPerRound seconds. If round 1
                // takes 1s, round 5 takes 0.8s. When the divisor reaches zero or below, the motion
                // stops or goes backwards.
                t += Time.deltaTime / (bobTime - ((guiMan.CurrentRound - 1) * bobTimeReductionPerRound));
                this.transform.localPosition = Vector3.Lerp(minPos, maxPos, t);
                yield return null;
            }

            t = 0;

            while (t < 1)
            {
                t += Time.deltaTime / (bobTime - ((guiMan.CurrentRound - 1) * bobTimeReductionPerRound));
                this.transform.localPosition = Vector3.Lerp(maxPos, minPos, t);
                yield return null;
            }

            t = 0;
        }
    }
	
}
