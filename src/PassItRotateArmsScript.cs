using UnityEngine;
using System.Collections;

////////////////////////////////////////////////////////
// NOTE- THIS SCRIPT SHOULD BE PLACED ON THE ARM RING
// NOT THE ROBBIE MODEL ARM!!!
///////////////////////////////////////////////////////
public class PassItRotateArmsScript : MonoBehaviour {

    public float maxAngle;
    public float minAngle;

    /// <summary>
    /// Angles are on x only and applied as world rotations to the parent ring.
    /// </summary>
    Quaternion minRotation;
    Quaternion maxRotation;
                                    
    public float rotateTime;
    public PassItGUIManager guiMan;
    public float speedIncreasePerRound = 0.05f;

	void Start ()
    {
        minRotation = Quaternion.Euler(minAngle, 0, 0);
        maxRotation = Quaternion.Euler(maxAngle, 0, 0);
        StartCoroutine(RotateArmCoroutine());
	}

    IEnumerator RotateArmCoroutine()
    {
        float t = 0;
        // This starting value is replaced before it is used; the speed really comes from the time
        // left in the round.
        float newRotateTime = rotateTime - ((rotateTime * (guiMan.CurrentRound-1)) * speedIncreasePerRound);
        float startTime = guiMan.maxRemainingTime;

        while (true)
        {

            while (guiMan.RemainingTime > 0)
            {
                float fractionLeft = guiMan.RemainingTime / startTime;
                // Speeds up over a round: with 60s in total and 30s left, fractionLeft is 0.5 and a
                // half-swing is rotateTime * 5/6. At 0s left it is two thirds of rotateTime.
                newRotateTime = rotateTime - ((rotateTime / 3) * (1-fractionLeft));

                // A full swing finishes even if the round ends partway, and it only stops at the
                // outer check.
                while (t < 1)
                {
                    t += Time.deltaTime / newRotateTime;
                    this.transform.parent.rotation = Quaternion.Slerp(minRotation, maxRotation, t);
                    yield return null;
                }

                t = 0;

                while (t < 1)
                {
                    t += Time.deltaTime / newRotateTime;
                    this.transform.parent.rotation = Quaternion.Slerp(maxRotation, minRotation, t);
                    yield return null;
                }

                t = 0;
            }
            yield return null;
        }

        
    }
}
