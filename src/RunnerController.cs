/*
 * Runs the player in a lane-based runner minigame. It reads input from keys or from Swiper events,
 * moves the body sideways between the x positions of the lanes, and keeps its height on the ground
 * with a downward raycast. Jumps follow a sine arc and slides run on a timer. Alongside the body
 * it moves colBounds, a hand-kept box that RunnerObstacle instances test against: the box is
 * raised by jumpHeight while jumping, lowered by heightOffset while sliding, and restored
 * afterwards. HitObstacle disables the component, which freezes movement and input, and Reset
 * re-enables it for the next run.
 */
using UnityEngine;

public class RunnerController : MonoBehaviour
{
	/// <summary>
	/// Collision box kept by hand, not a Collider; its center x follows the runner during lane
	/// switches and its y is re-synced to colRefPoint on grounded frames.
	/// </summary>
	public Bounds colBounds;
	public Transform colRefPoint;
	/// <summary>
	/// Only the x of each lane sets where the runner goes, and RampInLane casts down from each
	/// lane's position; ChangeCamera reacts only to indexes 0 to 2.
	/// </summary>
	public Transform[] lanes;
	private int			curLane;
	public float		heightOffset = 1f;
    public float		laneSwitchSpeed = 1f;
	/// <summary>
	/// Multiplied by laneSwitchSpeed to form the Lerp factor per second: 10 * 1 at 60 fps closes
	/// about 0.167 of the remaining gap each frame.
	/// </summary>
	private float 		laneSwitchBaseSpeed = 10f;
	public float		jumpHeight = 2f;
	public float		jumpLength = 2f;
	public float		autoJumpDist = 0.4f;
	public float		slideLength = 2f;
	private bool		switchingLane;
	private float		jumpedAt;
	private float		slidAt;
	private bool		jumping = false;
	private bool		sliding = false;
	public Animation	charAnim;
	public Animation	ballAnim;
    public GameObject   ballMesh;
    public GameObject   ballDummyPrefab;
    private GameObject  ballDummy = null;
	private PlayerSetup	playerSetup;
	private GameCam		cam;
	private Swiper		swiper;
    private float       runSpeed = 6.7f;
    /// <summary>
    /// Persists between frames; its x and z are refreshed from transform.position only while a lane
    /// switch runs, so at other times the values from the last switch, or the initial zeros, are
    /// written back every frame.
    /// </summary>
    private Vector3		newPos = new Vector3();
	private Vector3 	newColCenter = new Vector3();
	/// <summary>
	/// Raycasts use the mask 1 &lt;&lt; groundLayer, so only colliders on this single layer count
	/// as floor or ramp.
	/// </summary>
	private int groundLayer = 13;
	private float distanceRun = 0;
    private float runTimer = 0;
	public float runSpeedIncrease = 3f;
	
	public int leftCamID = 100;
	public int centerCamID = 101;
	public int rightCamID = 102;
	public float camTime = 2f;

	public float heightDeltaMax = .3f;
	private float heightDelta = 0;
	private float groundHeight = 0;
	private bool rampTransfer = false;
	/// <summary>
	/// Rays start this far above the runner or lane point and reach 100 units down, so ground below
	/// the start point is found even when the runner stands lower than a ramp top.
	/// </summary>
	private float raycastHeight = 10.5f;
	/// <summary>
	/// Set every frame from the tag of the ground under the runner and compared with RampInLane
	/// when changing lanes.
	/// </summary>
	private bool onRamp = false;
	
	//ANIMATIONS
	private string mainRunAnim = "Kid_Move_Dribble";
	private string stepLeftAnim = "Kid_sidestep_L";
	private string stepRightAnim = "Kid_sidestep_R";
	private string mainSlideAnim = "Kid_Sliding";
	private string transSlideAnim = "Kid_Sliding_gettinUp";
	private string mainJumpAnim = "Kid_Jumping";
	private string transJumpAnim = "Kid_Landing";
	private string hitHighAnim = "Kid_Collide_high";
	private string hitMidAnim = "Kid_Collide_mid";
	private string hitLowAnim_0 = "Kid_Collide_low1";
	private string hitLowAnim_1 = "Kid_Collide_low2";
	private string hitWaterAnim = "Kid_Collide_water";
	
	private string ballRunAnim = "ball_dribble";
	private string ballJumpAnim = "ball_jumpingUp";
	private string ballLeftAnim = "ball_SideStep_L";
	private string ballRightAnim = "ball_SideStep_R";
	private string ballSlideAnim = "Ball_Sliding";
	private string ballTSlideAnim = "Ball_gettingUp";
	private string ballTJumpAnim = "ball_landing";
	
	public float DistanceRun{
		get{
			return distanceRun;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		cam = (GameCam)FindObjectOfType (typeof(GameCam));		
		
		curLane = 1; //0 = left, 1 = middle, 2 = right
		charAnim[hitHighAnim].wrapMode = WrapMode.Once;
		charAnim[mainRunAnim].wrapMode = WrapMode.Loop;
		ballAnim[ballRunAnim].wrapMode = WrapMode.Loop;
		
		// Puts the box's height at colRefPoint before the first frame, so obstacles test against
		// the right height from the start.
		newColCenter = colBounds.center;
		newColCenter.y = colRefPoint.position.y;
		colBounds.center = newColCenter;
		
		playerSetup = GetComponentInChildren<PlayerSetup>();
		// Without a Manager_Game instance the player setup keeps whatever it already shows.
		if (playerSetup != null && Manager_Game.instance){
			playerSetup.SetPlayer(Manager_Game.instance.MinigameCurrentPlayer);
		}
		
		swiper = (Swiper)FindObjectOfType (typeof(Swiper));
		
		// If no Swiper exists, only the keyboard drives the runner.
		if (swiper)
		{
			swiper.SL += SwipedLeft;
			swiper.SR += SwipedRight;
			swiper.SU += SwipedUp;
			swiper.SD += SwipedDown;
		}
	}
	
	void Update ()
	{	//player runs forward constantly		
        runTimer += Time.deltaTime;
        // Integrates speed that grows linearly over time: after 60 s the rate is 6.7 + 3 * 1 = 9.7
        // units per second.
        distanceRun += Time.deltaTime * (runSpeed + runSpeedIncrease * (runTimer / 60));
		
		
		//player must always be on top of a ramp or floor
		
		Vector3 pos = transform.position + Vector3.up * raycastHeight;
		RaycastHit hit;
		
		// On a miss, newPos.y and groundHeight keep last frame's values.
		if (Physics.Raycast (pos, -Vector3.up, out hit, 100, 1 << groundLayer)) {
			newPos.y = groundHeight = hit.point.y + heightOffset;	
			if(hit.collider.gameObject.tag == "Runner_Ramp"){
				onRamp = true;
			}else{
				onRamp = false;
			}
		}
		
		
		//handle movement controls (keyboard)
		if (!jumping && !sliding) {
			
			// Re-syncing y here also clears any offset left over from jump or slide adjustments.
			newColCenter = colBounds.center;
			newColCenter.y = colRefPoint.position.y;
			colBounds.center = newColCenter;
			
			if (Input.GetKeyDown (KeyCode.A) || Input.GetKeyDown (KeyCode.LeftArrow))
			{
				SwipedLeft ();
			}
			if (Input.GetKeyDown (KeyCode.D) || Input.GetKeyDown (KeyCode.RightArrow))
			{
				SwipedRight ();
			}
			if (Input.GetKeyDown (KeyCode.W) || Input.GetKeyDown (KeyCode.UpArrow))
			{
				SwipedUp ();
			}
			if (Input.GetKeyDown (KeyCode.S) || Input.GetKeyDown (KeyCode.DownArrow))		
			{
				SwipedDown ();
			}
		} 
		
		// Caps the vertical change at heightDeltaMax per frame, so a 1-unit step in the ground is
		// climbed over about four frames; jump and slide code later in the frame writes the height
		// again.
		newPos.y = Mathf.Clamp(newPos.y, transform.position.y - heightDeltaMax, transform.position.y + heightDeltaMax);
		transform.position = newPos;
		
		
		//player has slid to a new lane
		if (switchingLane)
		{
			newPos = transform.position;
			// Lerp with a frame-scaled factor gives an exponential approach, so the move slows
			// near the target lane.
			newPos.x = Mathf.Lerp (newPos.x, lanes[curLane].position.x, laneSwitchBaseSpeed*laneSwitchSpeed * Time.deltaTime);
			transform.position = newPos;
			
			newColCenter = colBounds.center;
			newColCenter.x = newPos.x;
			colBounds.center = newColCenter;
			
			// The switch ends once x is within 0.002 of the lane, since the Lerp alone would only
			// keep getting closer.
			if (newPos.x >= lanes[curLane].position.x - .002f && newPos.x <= lanes[curLane].position.x +.002f){
				switchingLane = false;
			}
		}
		
		//player has jumped or is falling down
		if (jumping)
		{
			// sin(elapsed / jumpLength * PI) runs 0 → 1 → 0. With jumpLength 2, at 1 s it gives 1,
			// so y = groundHeight + jumpHeight. Past the end the sine turns negative and Lerp
			// clamps it to 0.
			newPos.y = Mathf.Lerp (groundHeight, groundHeight + jumpHeight, Mathf.Sin ((Time.time - jumpedAt)/jumpLength*Mathf.PI));
			transform.position = newPos;
			if (Time.time - jumpedAt > jumpLength)
			{
				jumping = false;
				
				newColCenter = colBounds.center;
				// Undoes the raise made in SwipedUp.
				newColCenter.y -= jumpHeight;
				colBounds.center = newColCenter;
				
				EndJumpAnim();
			}
		}
		else if (sliding)
		{	//player is sliding along the ground
			//do nothing else
			transform.position = newPos;
			if (Time.time - slidAt > slideLength)
			{
				sliding = false;
				newColCenter = colBounds.center;
				// Undoes the lowering made in SwipedDown; both use heightOffset, so the box
				// returns to where it was.
				newColCenter.y += heightOffset;
				colBounds.center = newColCenter;
				// Play then CrossFadeQueued: the get-up clip plays first and the run loop follows
				// when it ends.
				charAnim.Play (transSlideAnim);
				charAnim.CrossFadeQueued (mainRunAnim);
				
				ballAnim.Play (ballTSlideAnim);
				ballAnim.CrossFadeQueued (ballRunAnim);
				
			}
		}
	}
	
	
	void EndJumpAnim(){
		charAnim.Play(transJumpAnim);
		charAnim.CrossFadeQueued(mainRunAnim);
		
		ballAnim.Play (ballTJumpAnim);
		ballAnim.CrossFadeQueued(ballRunAnim);
		
	}
	
	/// <summary>
	/// Maps the lane index to a camera ID and blends over camTime; other index values change
	/// nothing.
	/// </summary>
	void ChangeCamera(){
		switch (curLane) {
		case 0:
			cam.BlendToCamera(leftCamID, camTime);
			break;
		case 1:
			cam.BlendToCamera(centerCamID, camTime);
			break;
		case 2:
			cam.BlendToCamera(rightCamID, camTime);
			break;
		default:
			break;
		}
	}
	
	void OnDrawGizmos(){
		Gizmos.DrawWireCube (colBounds.center, colBounds.size);	
	}
	
	//controls
	void SwipedLeft()
	{
		// Swiper handlers stay subscribed after HitObstacle, so this check is what stops input
		// while the runner is disabled.
		if (!enabled)
			return;
		curLane--;
		// Already in the leftmost lane: restore the index and leave without animating or moving
		// the camera.
		if (curLane < 0) {
			curLane = 0;
			return;
		}else{
			// True when the target lane's ground differs from the current one (ramp versus floor);
			// the runner then jumps while still switching lanes instead of playing the sidestep.
			if((RampInLane(curLane) && !onRamp) || (!RampInLane(curLane) && onRamp)){
				SwipedUp();
			}else{
				charAnim.CrossFade (stepLeftAnim);
				charAnim.CrossFadeQueued (mainRunAnim,0);
				
				ballAnim.CrossFade (ballLeftAnim);
				ballAnim.CrossFadeQueued(ballRunAnim,0);
			}
		}
		switchingLane = true;
		ChangeCamera();
	}
	
	void SwipedRight()
	{
		if (!enabled)
			return;
		curLane++;
		// Upper bound is lanes.Length, while ChangeCamera only handles three lanes.
		if (curLane >= lanes.Length) {
			curLane--;
			return;
		}else{
			
			if((RampInLane(curLane) && !onRamp) || (!RampInLane(curLane) && onRamp)){
				SwipedUp();
			}else{
				charAnim.CrossFade(stepRightAnim);
				charAnim.CrossFadeQueued(mainRunAnim,0);
				
				ballAnim.CrossFade (ballRightAnim);
				ballAnim.CrossFadeQueued(ballRunAnim,0);
			}
		}
		switchingLane = true;
		ChangeCamera();
	}
	
	public void SwipedUp()
	{
		if (!enabled)
			return;
		jumpedAt = Time.time;
		jumping = true;
		
		charAnim.CrossFade(mainJumpAnim, 0);
		
		ballAnim.CrossFade(ballJumpAnim, 0);
		
		//collider is bigger so it can register obstacles jumped over
		newColCenter = colBounds.center;
		// Raised box stays up until the jump ends in Update.
		newColCenter.y += jumpHeight;
		colBounds.center = newColCenter;
	}
	
	void SwipedDown()
	{
		if (!enabled)
			return;
		slidAt = Time.time;
		sliding = true;
		
		charAnim.CrossFade(mainSlideAnim, 0);
		
		ballAnim.CrossFade(ballSlideAnim, 0);
		
		//collider is smaller so it can fit through gates it slides under
		newColCenter = colBounds.center;
		// Lowered for slideLength seconds; Update raises it back by the same amount.
		newColCenter.y -= heightOffset;
		colBounds.center = newColCenter;
	}
	
	/// <summary>
	/// Casts 0.3 units ahead in z of the lane point and reports whether the ground hit there
	/// carries the ramp tag; a miss returns false.
	/// </summary>
	bool RampInLane(int lane){
		Vector3 pos = lanes[lane].position + Vector3.up * raycastHeight;
		pos.z += 0.3f;
		RaycastHit hit;
		
		if (Physics.Raycast (pos, -Vector3.up, out hit, 100, 1 << groundLayer)) 
		{
			if(hit.collider.gameObject.tag == "Runner_Ramp")
			{
				return true;
			}
		}
		return false;
	}
	
	//called by obstacle when touched, player fails the minigame.
	public void HitObstacle(RunnerObstacle o){
		// The obstacle's tag picks the collision clip; other tags play none, but the rest of the
		// failure still runs.
		switch (o.gameObject.tag) {
		case "Runner_OBHigh":
			charAnim.CrossFade(hitHighAnim);
			break;
		case "Runner_OBMid":
			charAnim.CrossFade(hitMidAnim);
			break;
		case "Runner_OBLow":
			// Random.Range with ints excludes the upper bound, so this picks 0 or 1 with equal
			// chance.
			if(Random.Range(0,2) == 0){
				charAnim.CrossFade(hitLowAnim_0);
			}else{
				charAnim.CrossFade(hitLowAnim_1);
			}
			break;
		default:
			break;
		}
		
		ballAnim.Stop();
		
		// Swaps the animated ball for a spawned dummy at the same spot, then disabling this
		// component stops Update and input.
		ballMesh.GetComponent<Renderer>().enabled = false;
		ballDummy = Instantiate(ballDummyPrefab, ballMesh.transform.position, ballMesh.transform.localRotation);
		enabled = false;
	}
	
	//called by start button
	public void Reset(){
		
		if(ballDummy){
			Destroy(ballDummy);
			ballDummy = null;
		}
		
		// Snaps to the middle lane and sets switchingLane, so the next Updates also move toward
		// the middle lane's x and update the box.
		if(curLane != 1){
			Vector3 pos = transform.position;
			pos.x = lanes[1].transform.position.x;
			transform.position = pos;
			curLane = 1;
			ChangeCamera();
			switchingLane = true;
		}
		distanceRun = 0;
		runTimer = 0;
		jumping = false;
		sliding = false;
		charAnim.Play(mainRunAnim);
		ballAnim.Play(ballRunAnim);
		ballMesh.GetComponent<Renderer>().enabled = true;
		enabled = true;
	}
}
