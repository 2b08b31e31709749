/*
 * Drives the player character in the three-point minigame. Update runs it to the
 * ThreePointMinigameScript's active point with a dribbling run through the CharacterController,
 * then idles it facing the goal target. StartShot plays the jump shot and sets bThrow. Once the
 * animation time has passed, Update calls RespawnBall, which hands back a dribble ball and
 * re-enables shooting unless a miss ends the game. ShootBall counts the shot and calls CreateBall,
 * which spawns a regular or money ball and gives it a velocity aimed at the goal target: direct
 * for a good throw, or varied and scaled for a miss. canShoot requires no throw in progress,
 * _canShoot set and the player at position.
 */
using UnityEngine;
using System;

public class PlayerScript : MonoBehaviour {
	public enum genderEnum { male, female };
	private static PlayerScript _instance = null;
	public PlayerScript.genderEnum gender = PlayerScript.genderEnum.male;
	
	public Camera uiCamera;
	public GameObject gameBase;
	public GameObject goal;
	private Transform _goalTarget;
	public GameObject shotball;
	public GameObject moneyBall;
	public Transform geoSphereLocation;
	
	public float velocity = 5.0f;
	public float slowMotionApex = 0.9f;
	public float slowMotionFactor = 0.05f;
	public float rotationRate = 5.0f;
	public float throwMeet = 0.5f;
	public float maxApex = 37.0f;
	public float missedVariance = 0.25f;
	public ThreePointMinigameScript gManager;
	public DribbleBallManager dribbleBall;
	private int currentlyAt = -1;
	private Vector3 moveTo;
	private bool _atPos = false;
	private bool _canShoot = false;
	public int CurrentlyAt {
		get { return currentlyAt; }
	}
	public bool AtPos {
		get { return _atPos; }
	}
	public bool canShoot {
		get { return !bThrow && _canShoot && _atPos; }
	}
	
	
	public bool bThrow = false;
	private bool bThrowWait = false;
	private float throwTimer = 0.0f;
	public float apexTimer = 0.0f;
	private float shootAnimationTime = 0.0f;
	private float throwStartTime = 0.0f;
	
	// RPG variables
	
	public PlayerSetup playerSetup;
	private Animation _animation;
	private bool _rapidFireActive;
	private const float rapidFireRate = 3.5f;
	private float _lastShotPercent;
	
	// Instancing
	public static PlayerScript instance { get { return _instance; }}
	
	void Start () {
		_instance = this;
		
		if (gameBase == null) gameBase = GameObject.Find ("MinigameBase");
		
		gManager = gameBase.GetComponent<ThreePointMinigameScript>();
		dribbleBall = gameObject.GetComponent<DribbleBallManager>();
		currentlyAt = -1;
		moveTo = new Vector3 (transform.position.x, 0.0f, transform.position.z);
		
		if (goal == null) goal = GameObject.Find ("GoalPost/Goal");
		_goalTarget = goal.transform;
		
		apexTimer = 0.0f;
		
		if(gender == PlayerScript.genderEnum.male) {
			// Turns maxApex from frames into seconds: 37 frames at 30 fps gives about 1.23 s.
			maxApex = maxApex / playerSetup.jumpShotAnim.frameRate;
		} else {
			maxApex = maxApex / playerSetup.jumpShotAnim.frameRate;
		}
		
		// Better stats lower both values: ballHandling plus shooting of 200 gives throwMeet 0.7
		// and of 0 gives 0.9; shooting 100 gives slowMotionApex 0.93 and 0 gives 0.98.
		throwMeet = 0.9f - 0.2f * Mathf.Sqrt((gManager.ballHandling + gManager.shooting)/200.0f);
		slowMotionApex = 0.98f - 0.05f * Mathf.Sqrt(gManager.shooting / 100.0f);
		_animation = GetComponent<Animation>();
		
		dribbleBall.RespawnBall (dribbleBall.dribbleBall);
	}
	
	public void SetGoalTarget(Transform newTarget) {
		_goalTarget = newTarget;
	}
	
	public void SetRapidFireMode(bool enable) {
		_rapidFireActive = enable;
	}
	
	// Update is called once per frame
	void Update () {
		if (gManager.IsPaused) return;
		
		// A throw already in progress keeps its animation here, but the respawn check below is not
		// reached while the game has ended.
		if(gManager.IsGameEnded() || gManager.preTutorial) {
			if (!bThrow) {
				_animation.CrossFade(playerSetup.idleAnim.name);
				if(null != playerSetup.ballAnimation) playerSetup.ballAnimation.Stop();
				dribbleBall.dribbling = false;
			}
			return;
		}
		
		if (bThrow) {
			// Control based on Animation
			if (Time.time - throwStartTime >= shootAnimationTime) {
				RespawnBall ();
			}
			return;
		}
		
		// A new active point resets the arrival flag, so the run starts again toward the new
		// target.
		if (gManager.activePoint != currentlyAt) {
			_atPos = false;
			moveTo = gManager.CurrentActivePoint().transform.position;
			currentlyAt = gManager.activePoint;
		}
		
		// The position is compared flattened to y = 0; running continues until _atPos is set on
		// arrival.
		if (!moveTo.Equals(new Vector3 (transform.position.x, 0, transform.position.z)) && !_atPos) {
			foreach (AnimationState a in _animation) {
				a.speed = 1;
			}
			_animation.CrossFade (playerSetup.runningDribbleAnim.name);
			if(null != playerSetup.ballAnimation) {
				playerSetup.ballAnimation.Play(playerSetup.movingDribbleAnimBall.name);
				// Sets the ball animation to the body's run animation time so the dribble stays in
				// step.
				playerSetup.ballAnimation[playerSetup.movingDribbleAnimBall.name].time = _animation[playerSetup.runningDribbleAnim.name].time;
			}
			dribbleBall.dribbling = true;
			
			// Moves one frame's step while more than one step remains (velocity 5 at 60 fps is
			// about 0.083). Otherwise the player snaps to the target at y = 0, takes the ball and
			// becomes able to shoot.
			if (Vector3.Distance (moveTo, transform.position) > velocity*Time.deltaTime) {
				GetComponent<CharacterController>().Move (velocity*Vector3.Normalize (moveTo - transform.position)*Time.deltaTime);
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(moveTo - transform.position), (Time.deltaTime * rotationRate));
			} else {
				transform.position = new Vector3(moveTo.x, 0, moveTo.z);
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(moveTo - transform.position), (Time.deltaTime * rotationRate));
				
				gManager.GetBall();
				_atPos = true;
				_canShoot = true;
				// Arriving at a point advances the tutorial when it is on page 1.
				if (gManager.tutorial == true && gManager.tutorialPage == 1) {
					gManager.TutTrigger ();
				}
			}
		}
		else
		{
			foreach (AnimationState a in _animation) {
				a.speed = 1;
			}
			_animation.CrossFade(playerSetup.idleAnim.name);
			if(null != playerSetup.ballAnimation) playerSetup.ballAnimation.Stop();
			dribbleBall.dribbling = false;
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(new Vector3(_goalTarget.position.x - transform.position.x, 0, _goalTarget.position.z - transform.position.z)), (Time.deltaTime * rotationRate));
		}
		gManager.hitPause = false;
	}
	
	public float getLastShotPercent {
		get { return _lastShotPercent; }
	}

	public void StartShot(float percent) {
		// Ignored unless _canShoot is set, which happens on arrival and in RespawnBall.
		if (!_canShoot) return;

		_lastShotPercent = percent;

		// Scales the apex time by charge: maxApex 1.23 with percent 0.5 gives about 0.62.
		apexTimer = maxApex*percent;
		moveTo = GetComponent<CharacterController>().transform.position;
		bThrow = true;
		bThrowWait = true;
		throwTimer = 0.0f;

		// Rapid fire plays every animation state at 3.5 times speed and divides the wait by the
		// same factor.
		if (_rapidFireActive) {
			foreach (AnimationState a in _animation) {
				a.speed = rapidFireRate;
			}
			shootAnimationTime = playerSetup.jumpShotAnim.length / rapidFireRate;
		} else {
			foreach (AnimationState a in _animation) {
				a.speed = 1;
			}
			shootAnimationTime = playerSetup.jumpShotAnim.length;
		}
		_animation.CrossFade (playerSetup.jumpShotAnim.name);

		throwStartTime = Time.time;

		Quaternion rotation = Quaternion.LookRotation(new Vector3(_goalTarget.position.x - transform.position.x,0,_goalTarget.position.z - transform.position.z));
		// Only one frame's share of the turn toward the goal is applied here.
		transform.rotation = Quaternion.Lerp(transform.rotation, rotation, (Time.deltaTime * rotationRate));
	}
	
	private void ShootBall() {
		// After release the player can shoot again at once only in rapid-fire mode; otherwise
		// RespawnBall re-enables shooting.
		_canShoot = _rapidFireActive;
		if (bThrowWait) {
			throwTimer = 1.01f * maxApex;
			apexTimer = 1.01f * maxApex;
			bThrowWait = false;
		}

		// A charge of about 0.89 or more counts as a proper throw; 0.965 or more also sets
		// BeginShot's second flag.
		CreateBall ((_lastShotPercent >= 0.8900001f), _lastShotPercent);
		StandaloneGameManager.Instance.gameShots ++;
		gameBase.SendMessage ("NextGoal");
	}
	
	private void RespawnBall() {
		if (!bThrow) return;

		if (!gManager.moveToPoint) {
			gManager.GetBall ();
		}

		foreach (AnimationState a in _animation) {
			a.speed = 1;
		}
		_animation.CrossFade (playerSetup.idleAnim.name);
		if (null != playerSetup.ballAnimation) playerSetup.ballAnimation.Stop ();

		dribbleBall.dribbling = false;

		// Stop shooting when out of shots (only in story campaign, not against online opponents)
		if (_lastShotPercent < 0.8900001f && StandaloneGameManager.Instance.CheckEndGameConditionsOnMiss ()) {
			return;
		}

		if(gManager.moneyBall) {
			dribbleBall.RespawnBall(moneyBall);
		}
		else {
			dribbleBall.RespawnBall(shotball);
		}
		bThrow = false;
		bThrowWait = false;
		apexTimer = 0.0f;
		_canShoot = true;
	}
	
	private void CreateBall(bool properThrow, float percentAccuracy) {
		dribbleBall.HideBall ();
		Transform spawn;
		
		if(!gManager.moneyBall) {
			spawn = Instantiate (shotball).transform;
		} else {
			spawn = Instantiate (moneyBall).transform;
		}
		Rigidbody physics = spawn.GetComponent<Rigidbody>();
		ThreePointBallScript ballScript = spawn.gameObject.GetComponent<ThreePointBallScript>();
		ballScript.permanent = false;
		ballScript.BeginShot (gManager.moneyBall && StandaloneGameManager.Instance.activePowerUp, (properThrow && percentAccuracy > 0.96500003f));
		spawn.position = geoSphereLocation.position;
		
		if (gManager.moneyBall) {
			spawn.name = StandaloneGameManager.Instance.getActivePowerUp;
			// The PerfectShot power-up forces a proper throw and sets the stored percent just
			// above the 0.8900001 threshold, so RespawnBall treats the shot as made.
			if (spawn.name == "Balls.PerfectShot") {
				properThrow = true;
				_lastShotPercent = 0.8910001f;
			}
		}

		if (properThrow) {
			// The straight line to the target plus 0.86 times gravity reversed; with Unity's
			// default gravity of -9.81 on y, that adds about 8.4 upward.
			physics.velocity = _goalTarget.position - spawn.position - 0.86f*Physics.gravity;
			StandaloneGameManager.Instance.BlockCurrentShot (false);
		}
		else {
			float powerMult;
			// The base velocity is divided by powerMult: a timeout (negative percent) or a charge
			// from 0.85 up to the proper-throw threshold makes the shot faster (0.75–0.9), and a
			// charge under 0.85 makes it slower (1.25–1.75, so 0.5 gives about two-thirds speed).
			if (percentAccuracy < 0.0f) {
				powerMult = UnityEngine.Random.Range(0.75f, 0.9f);
			} else {
				powerMult = (percentAccuracy < 0.85f) ? UnityEngine.Random.Range(1.25f, 1.75f) : UnityEngine.Random.Range(0.75f, 0.9f);
			}
			Vector3 missedVariation = VectorExtensions.RandomRange (missedVariance, missedVariance, missedVariance);

			Vector3 velocity = (missedVariation + _goalTarget.position - spawn.position - 0.86f*Physics.gravity) / powerMult;
			physics.velocity = velocity;
			gManager.MissedShot ();
			StandaloneGameManager.Instance.BlockCurrentShot (true);
		}
		spawn.transform.rotation = Quaternion.LookRotation (transform.forward);
		physics.AddRelativeTorque (Vector3.right*-5.0f);
		physics.useGravity = true;
		spawn.GetComponent("killTimer").SendMessage("Activate");
		ballScript.ballScore = 1;
		// Records the spawned ball as the game manager's active ball.
		StandaloneGameManager.Instance.activeBall = spawn.gameObject;
	}
	
	
	private void SetAnimationEvent(string animationName, float time, string methodName, int intParam) {
		AnimationEvent evt = new AnimationEvent();
		evt.time = time;
		evt.intParameter = intParam;
		evt.functionName = methodName;
		// The event is added to the clip itself, so it fires at the given time on every later play
		// of that clip, calling methodName with intParam.
		_animation[animationName].clip.AddEvent(evt);
	}
}
