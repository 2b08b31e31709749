/*
 * Moves the camera each frame according to the minigame's slowFactor. At normal speed it sits at
 * offset in target's local axes and turns toward target2. In slow motion it circles target along a
 * path driven by slowTimer. Resetting baseCamPos to zero tells the next slow-motion frame to
 * capture a fresh starting point.
 */
using UnityEngine;

public class CameraScript: MonoBehaviour{
    GameObject gameBase;
    
    public Transform target;
    public Transform target2;

    public Vector3 offset;
    
    float defaultY;
    float distance;
    
    Vector3 baseCamPos;
    float slowTheta;
    float slowDist;
    float slowYPos;

    private void Start()
    {
        gameBase = GameObject.Find("MinigameBase");
        baseCamPos = Vector3.zero;

        UpdateCameraPos();
    }

    void Update () {
        if(gameBase.GetComponent<ThreePointMinigameScript>().slowFactor == 1)
        {
            baseCamPos = Vector3.zero;
            UpdateCameraPos();
        }
        else
        {
            SlowMotionPos();
        }
        
    }

    void UpdateCameraPos()
    {
        Vector3 targetPos = new Vector3();
        if (target != null)
        {
            targetPos = target.position;
        }

        Vector3 target2Pos = new Vector3();
        if (target2 != null)
        {
            target2Pos = target2.position;
        }
        Vector3 camPos = targetPos;
        // Because offset is applied along target's own right, up and forward axes, the camera
        // follows target's turns.
        camPos += target.right * offset.x + target.forward * offset.z + target.up * offset.y;
        
        transform.position = camPos;

        Quaternion lookAtRotation = Quaternion.LookRotation((target2.transform.position - transform.position).normalized);

        // Scaling by deltaTime*30 eases the turn; at 60 fps t is 0.5, so each frame closes half
        // the remaining angle.
        transform.rotation = Quaternion.Lerp(transform.rotation, lookAtRotation, Time.deltaTime * 30.0f);

    }
    void SlowMotionPos()
    {
        // A zero baseCamPos means no start point has been captured, so the first slow frame
        // records the angle, distance and height.
        if (baseCamPos.Equals(Vector3.zero))
        {
            baseCamPos = transform.position;
            slowTheta = Mathf.Atan2(target.position.x - baseCamPos.x, target.position.z - baseCamPos.z);
            // Atan2 gives the direction from camera to target; adding PI turns it into the
            // direction from target to camera.
            slowTheta += Mathf.PI;
            slowDist = Vector3.Distance(target.position, baseCamPos);
            slowYPos = baseCamPos.y;
        }
        
        float ejectTime = gameBase.GetComponent<ThreePointMinigameScript>().slowTimeLimit;

        float theta, dist, height;
        float t = gameBase.GetComponent<ThreePointMinigameScript>().slowTimer;
        // With u = 2t/ejectTime - 1: at t=0 theta equals slowTheta, which is the start position.
        // At the midpoint it is half a turn away, and at ejectTime it is a full turn.
        theta = slowTheta + Mathf.PI + (Mathf.PI * Mathf.Pow((2 * t / ejectTime) - 1, 3));
        float dir = 2 * t > ejectTime ? 1 : -1;
        // add is 0 at t=0, -1 at the midpoint and 0 at ejectTime. So distance and height shrink to
        // a quarter of their start values and then return.
        float add = -1 + dir * Mathf.Pow((2 * t / ejectTime) - 1, 3);
        dist = slowDist + 0.75f * slowDist * add;
        height = slowYPos + 0.75f * slowYPos * add;

        // Y is zeroed first, so height becomes the camera's absolute height.
        transform.position = new Vector3(target.position.x, 0, target.position.z);
        transform.position += new Vector3(dist * Mathf.Sin(theta), height, dist * Mathf.Cos(theta));
        transform.rotation = Quaternion.LookRotation(target.position - transform.position + offset);
    }
}
