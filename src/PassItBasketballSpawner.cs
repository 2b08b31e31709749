/*
 * Spawns basketballs and throws them toward the point clicked or touched. A new ball slides from
 * respawnOffset to idleOffset over resetTime seconds. Once shotTimer runs out and the manager
 * reports PLAYING, the ball's collider is turned on and it sways along z. A click that hits
 * something within 200 units pushes the ball toward that point with extra lift. The thrown ball is
 * then left to physics, a fresh ball is spawned, and guiMan.stat_shots is incremented.
 */
using UnityEngine;

public class PassItBasketballSpawner : MonoBehaviour {

    public GameObject basketBall;
    public PassItGUIManager guiMan;

    public float force = 0.1f;
    public float resetTime = 0.5f;
    public float rotationSpeed;
    public float ballIdleSpeed;

    /// <summary>
    /// Counts down every frame; a shot is allowed only at or below zero, and each throw resets it
    /// to resetTime.
    /// </summary>
    private float shotTimer = 0.5f;
    public float idlePositionRange;

    private bool movingRight = true;
    private Vector3 direction = new Vector3(-1,0,0);
    private Vector3 gravity = new Vector3(0, -10, 0);

    private GameObject currentBall;

    /// <summary>
    /// Starts at 0, so the ball made in Start also slides in from the respawn point before it can
    /// be thrown.
    /// </summary>
    private float lerpTime;

    private Vector3 idleOffset = new Vector3(-10,-8,0);
    private Vector3 respawnOffset = new Vector3(-10,-20,0);

    private Vector3 tempPos;
    private bool canShoot;

	// Use this for initialization
	void Start ()
    {
        currentBall = Instantiate(basketBall, this.transform.position, this.transform.rotation);

	}

    
	// Update is called once per frame
	void Update ()
    {
        if (lerpTime < 1)
        {
            currentBall.transform.position = Vector3.Lerp(this.transform.position + respawnOffset, this.transform.position + idleOffset, lerpTime);
            // Advances by 1/resetTime per second, e.g. with resetTime 0.5 the slide takes about
            // half a second.
            lerpTime += Time.deltaTime / resetTime;
        }
	    else
        {
            
            if (shotTimer <= 0 && guiMan.MiniGameState == Minigame.miniGameStates.PLAYING)
            {
                // The collider is enabled once per ball, the first frame it becomes throwable.
                if (canShoot == false)
                {
                    canShoot = true;
                    currentBall.GetComponent<Collider>().enabled = true;
                }

                if (guiMan.MiniGameState == Minigame.miniGameStates.PLAYING)
                {
                    if (Input.touches.Length > 0 || Input.GetMouseButtonDown(0))
                    {
                        RaycastHit hit;
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        if (Physics.Raycast(ray, out hit, 200f))
                        {
                            currentBall.GetComponent<PassItBasketballScript>().SetGravity();
                            // Aim is the vector from the spawner to the hit point; adding 50 to y
                            // gives the throw an upward arc before force scales it.
                            direction = (hit.point - this.transform.position);
                            direction.y += 50;
                            currentBall.GetComponent<Rigidbody>().AddForce(force * (direction));
                            currentBall.GetComponent<Rigidbody>().AddTorque(0, 0, -500);
                            shotTimer = resetTime;
                            // The old ball keeps moving under its Rigidbody; only the reference is
                            // replaced by the new spawn.
                            currentBall = null;
                            currentBall = Instantiate(basketBall, this.transform.position + respawnOffset, this.transform.rotation);
                            guiMan.stat_shots++;
                            lerpTime = 0;
                            canShoot = false;
                        }
                        shotTimer -= Time.deltaTime;
                        // Returning skips the idle sway for this frame.
                        return;
                    }
                }


                tempPos = currentBall.transform.position;

                // Sways between spawner z ± idlePositionRange at ballIdleSpeed, spinning the ball
                // about its forward axis; the direction flips once the ball passes a bound.
                if (movingRight)
                {
                    if (currentBall.transform.position.z < this.transform.position.z + idlePositionRange)
                    {
                        tempPos.z += ballIdleSpeed * Time.deltaTime;
                        currentBall.transform.RotateAroundLocal(currentBall.transform.forward, -rotationSpeed * Time.deltaTime);
                    }
                    else if (currentBall.transform.position.z > this.transform.position.z + idlePositionRange)
                        movingRight = !movingRight;
                }
                else if (!movingRight)
                {
                    if (currentBall.transform.position.z > this.transform.position.z - idlePositionRange)
                    {
                        tempPos.z -= ballIdleSpeed * Time.deltaTime;
                        currentBall.transform.RotateAroundLocal(currentBall.transform.forward, rotationSpeed * Time.deltaTime);
                    }
                    else if (currentBall.transform.position.z < this.transform.position.z - idlePositionRange)
                        movingRight = !movingRight;
                }

                currentBall.transform.position = tempPos;
            }
        }
        shotTimer -= Time.deltaTime;
	}

}
