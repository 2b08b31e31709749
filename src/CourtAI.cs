/*
 * Drives one court player's movement, animation and ball. Each frame Update either advances a
 * running move through MoveStep while curMoveTime is positive, or lets ProcessChoice pick the next
 * action once actionDelay has passed. A sprint rolls dunk, shot or nothing; shots and dunks lead
 * back to a sprint, and dunkMove leads to a dunk. While processing is false, no rolls happen and a
 * SimPlayPath, if set, is followed point by point instead. A held ball from RespawnBall is pinned
 * to a hand point each frame until ShootBall launches it.
 */
using System;
using UnityEngine;

public class CourtAI : MonoBehaviour
{
	public int playerID;
	public float moveTime = 1f;
	private Vector3 moveFrom = Vector3.zero;
	private Vector3 destination = Vector3.zero;
	private Vector3 destinationFacing = Vector3.zero;
	private float curMoveTime;
	private CharacterController cc;
	private Animation playerAnim;
	private bool generate = true;
	private bool hasBall = true;
	/// <summary>
	/// Seconds the player waits after an action before ProcessChoice picks the next one.
	/// </summary>
	private float actionDelay = 2f;
	private SimPlayPath path;
	public playerHeights playerHeight;
	public GameObject basket;
	public GameObject dunkSpotA;
	public GameObject dunkSpotB;
	public GameObject dunkSpotC;
	public GameObject ball;
	public GameObject ballBRP;
	public GameObject ballIdlePoint;
	public GameObject centerCourt;
	public GameObject acquireFacing;
	public GameObject[] sprintSpots;
	public GameObject idleSpot;
	public GameObject highlight;
	public GameObject highlightUnrecruited;
	public GameObject highlightTransfer;
	public bool standInPlace = false;
	/// <summary>
	/// One roll in [0,1) picks the action. With the defaults, below 0.1 tries a dunk; 0.3 gives 0.3
	/// - 0.1 = 0.2 &lt; 0.35, a shot; 0.5 gives nothing.
	/// </summary>
	public float freeThrowIdleChance = 0.3f;
	public float shotChance = 0.35f;
	public float dunkChance = 0.1f;
	private AnimationClip currentDunkAnimation;
	private string animName;
	private PlayerSetup playerSetup;
	private GameObject spawnBall;
	private bool hasShot;
	private bool highlighted;
	private bool idling;
	private bool inSim;
	private bool processing = true;
	private CourtEditor editor;

	public bool InSim
	{
		get
		{
			return inSim;
		}
		set
		{
			inSim = value;
		}
	}
	public bool HasBall
	{
		get
		{
			return hasBall;
		}
		set
		{
			hasBall = value;
		}
	}
	public bool Generate
	{
		get
		{
			return generate;
		}
		set
		{
			generate = value;
		}
	}
	// Starts as if a sprint had just ended, so the first choice is rolled (none never moves on).
	private eActions currentAction = eActions.sprint;
	private float lastActionTime;
	/// <summary>
	/// Starts at 0, so with several spots the first sprint never goes to spot 0.
	/// </summary>
	private int lastSprintSpot;
	private FSPlayer myPlayer = new FSPlayer();

	public FSPlayer MyPlayer
	{
		get
		{
			return myPlayer;
		}
		set
		{
			myPlayer = value;
		}
	}

        // Use this for initialization
	void Start()
	{
		cc = gameObject.GetComponent<CharacterController>();
		playerAnim = GetComponent<Animation>();
		playerSetup = GetComponent<PlayerSetup>();
		// One random speed is shared by all clips of this player so that players on court drift
		// out of sync.
		float animSpeed = UnityEngine.Random.Range(.9f, 1f);
		foreach(AnimationState anim in playerAnim)
		{
			anim.speed = animSpeed;
	    }
	    SetAnimName(playerSetup.idleAnim);
	    idling = true;
		playerAnim.CrossFade(animName);
		editor = (CourtEditor)FindObjectOfType(typeof(CourtEditor));
		highlight.GetComponent<Renderer>().enabled = false;
	}

	// Update is called once per frame
	void Update()
	{
		// Moving and choosing never run in the same frame; a choice only happens once a move has
		// finished.
		if(curMoveTime > 0)
			MoveStep();
		else
			ProcessChoice();
		// Until shot, the held ball follows the idle point while idling and the dribble point
		// otherwise.
		if(!hasShot && ballBRP && spawnBall)
		{
			if(idling)
			{
				spawnBall.transform.position = ballIdlePoint.transform.position;
			}
			else
			{
				spawnBall.transform.position = ballBRP.transform.position;
			}
		}

		// The unrecruited marker is re-enabled every frame and then hidden for owned players,
		// overriding what Highlight and UnHighlight set.
		highlightUnrecruited.GetComponent<Renderer>().enabled = true;

		if(FSSave.OwnsPlayer(myPlayer))
		{
			highlightUnrecruited.GetComponent<Renderer>().enabled = false;
	    }

	    if(highlightTransfer != null)
	    {
		// A player ready for advancement shows the transfer marker, which hides the selection
		// highlight.
		highlightTransfer.GetComponent<Renderer>().enabled = myPlayer.CheckAdvancement();
		if(highlightTransfer.GetComponent<Renderer>().enabled)
			highlight.GetComponent<Renderer>().enabled = false;
	    }
	    playerID = myPlayer.playerID;
	}

	void MoveStep()
	{
		// Moves by a delta so the CharacterController handles collisions. Lerp clamps t, so with
		// moveTime 1 and curMoveTime 1.1, t = -0.1 keeps the player at moveFrom.
		cc.Move(Vector3.Lerp(moveFrom, destination, 1 - curMoveTime / moveTime) - cc.transform.position);
		curMoveTime -= Time.deltaTime;

		if(curMoveTime <= 0f)
		{
			if(standInPlace)
			{
				SetAnimName(playerSetup.standingDribbleAnim);
				playerSetup.StartStandingDribble();
				RespawnBall();
			    playerAnim.CrossFade(animName);
			    curMoveTime = 0f;
				Vector3 dif = destinationFacing - cc.transform.position;
				// Y is zeroed so the player turns only around the vertical axis.
				dif.y = 0;
				cc.transform.forward = Vector3.Normalize(dif);

				return;
			}

			if(hasBall)
			{
				//Chance to sometimes stand and wait at the FT line
				if(!inSim && (UnityEngine.Random.Range(0f, 1f) < freeThrowIdleChance))
				{
					SetAnimName(playerSetup.idleAnim);
					RespawnBall();
					idling = true;
				}
				else
				{
					SetAnimName(playerSetup.standingDribbleAnim);
					playerSetup.StartStandingDribble();
					RespawnBall();
					idling = false;
				}
			}
			else
			{
				SetAnimName(playerSetup.idleAnim);
			}
			playerAnim.CrossFade(animName);
			curMoveTime = 0f;
			Vector3 toFacing = destinationFacing - cc.transform.position;
			toFacing.y = 0;
			cc.transform.forward = Vector3.Normalize(toFacing);
		}
	}

	public void MoveTo(Vector3 point, Vector3 facing)
	{
		destinationFacing = facing;
		destination = point;
		if(cc == null)
		{
		    Debug.Log("No Character Controller");
		}
		else
		{
			moveFrom = cc.transform.position;
		}

		Vector3 dif = destination - moveFrom;
		dif.y = 0;
		cc.transform.forward = Vector3.Normalize(dif);
		if(hasBall)
		{
			SetAnimName(playerSetup.runningDribbleAnim);
			playerSetup.StartRunningDribble();
		}
		else
		{
			SetAnimName(playerSetup.runAnim);
		}
		// The run clip speeds up with distance at 0.13 per unit, with a floor of 1. For example,
		// 20 units gives 2.6 and 5 units gives 1.
		playerAnim[animName].speed = Mathf.Max(1, Vector3.Magnitude(destination - moveFrom) * 0.13f);
		playerAnim.CrossFade(animName);
		if(HasBall)
			RespawnBall();
		// Jitter of up to 0.16 s keeps players from arriving at the same moment.
		curMoveTime = moveTime + UnityEngine.Random.Range(-0.16f, 0.16f);
		idling = false;
	}

	public void StartPath(SimPlayPath p)
	{
		path = p;
		if(path == null || path.points == null || path.points.Length == 0)
			return;

		// Only the first point is started here; ProcessChoice feeds later points while processing
		// is false.
		MoveTo(path.points[0].position, basket.transform.position);

	}

	void SetAnimName(string prefix)
	{
		animName = prefix;
	}

	void SetAnimName(AnimationClip clip)
	{
		animName = clip.name;
	}

	public enum eActions
	{
		shoot,
		sprint,
		none,
		dunk,
		dunkMove,
		idle
	}

	void ProcessChoice()
	{

		// With processing off, the player walks the path until GetNextPoint returns null, then
		// stands without choosing actions.
		if(processing == false)
		{
			if(path != null)
			{
				Transform next = path.GetNextPoint();
				if(next != null)
				{
				    destination = next.position;
				    MoveTo(destination, basket.transform.position);
				}
				else
				{
					path = null;
				}
			}
			return;
		}

		if(lastActionTime < actionDelay)
		{
			lastActionTime += Time.deltaTime;
			return;
		}

		switch(currentAction)
		{
		case eActions.shoot:
			TakeAction(eActions.sprint);
			break;
		case eActions.dunk:
			TakeAction(eActions.sprint);
			break;
		case eActions.dunkMove:
			TakeAction(eActions.dunk);
			break;
		case eActions.sprint:
			if(standInPlace)
			{
				TakeAction(eActions.idle);
				break;
			}
			float outcome = UnityEngine.Random.Range(0f, 1f);
			if(outcome < dunkChance)
			{
				// Only TALL players dunk; others shoot on a dunk roll. Without dunk spots, the
				// dunk starts in place.
				if(playerHeight.Equals(playerHeights.TALL))
				{
					currentDunkAnimation = playerSetup.GetDunkAnim();
					if(dunkSpotA != null)
					{
						TakeAction(eActions.dunkMove);
					}
					else
					{
						TakeAction(eActions.dunk);
					}
				}
				else
				{
					TakeAction(eActions.shoot);
				}
			}
			else if(outcome - dunkChance < shotChance)
			{
				TakeAction(eActions.shoot);
			}
			else
			{
				TakeAction(eActions.none);
			}
			break;
		case eActions.idle:
                    TakeAction(eActions.idle);
                    break;
		default:
			break;
		}
	}

	public void TakeAction(eActions actionID)
	{
		switch(actionID)
		{
		case eActions.shoot:
			SetAnimName(playerSetup.jumpShotAnim);
			playerAnim.CrossFade(animName);
			
			if(!inSim)
			{
				hasBall = true;
				SetAnimName(playerSetup.standingDribbleAnim);
				playerSetup.StartStandingDribble();
				RespawnBall();
				idling = true;
			}
			else
			{
				SetAnimName(playerSetup.idleAnim);
				idling = true;
			}
			// The shot clip is followed by a queued dribble, which keeps the ball outside a sim,
			// or by idle inside one.
			playerAnim.CrossFadeQueued(animName);
			break;
		case eActions.sprint:
			if(standInPlace && idleSpot != null)
			{
				MoveTo(idleSpot.transform.position, basket.transform.position);
				break;
			}
			int nextSpot;
			// Rerolls until it differs from the last spot; a single sprint spot is taken again.
			do{
				nextSpot = UnityEngine.Random.Range(0, sprintSpots.Length);
			}while(nextSpot == lastSprintSpot && sprintSpots.Length > 1);
			MoveTo(sprintSpots[nextSpot].transform.position, basket.transform.position);
			lastSprintSpot = nextSpot;
			break;
		case eActions.dunkMove:

			GameObject moveTarget = null;
			// The dunk clip's name selects its approach spot; any unmatched name falls back to
			// spot A.
			if(currentDunkAnimation.name.Equals("Kid_DunkA_Editted") || currentDunkAnimation.name.Equals("College_Dunk_A_Edit"))
			{
				moveTarget = dunkSpotA;
			}
			else if(currentDunkAnimation.name.Equals("Kid_DunkB_Editted") || currentDunkAnimation.name.Equals("College_Dunk_B_Edit"))
			{
				moveTarget = dunkSpotB;
			}
			else if(currentDunkAnimation.name.Equals("Kid_DunkC_Editted") || currentDunkAnimation.name.Equals("College_DunkC_Edit"))
			{
				moveTarget = dunkSpotC;
			}
			else
			{
				moveTarget = dunkSpotA;
			}
			MoveTo(moveTarget.transform.position, basket.transform.position);
			break;
		case eActions.dunk:
			SetAnimName(currentDunkAnimation);
			// Stops all further choices until EndDunk or SetProcessing(true) turns processing back
			// on.
			processing = false;
			playerAnim.CrossFade(animName);
			SetAnimName(playerSetup.idleAnim);
			playerAnim.CrossFadeQueued(animName);
			break;
		case eActions.idle:
			SetAnimName(playerSetup.standingDribbleAnim);
			playerSetup.StartStandingDribble();
			break;
		default:
			break;
		}
		// A "none" roll keeps currentAction as sprint, so the next roll comes after another delay.
		if(actionID != eActions.none)
			currentAction = actionID;
		lastActionTime = 0f;
	}

	void RespawnBall()
	{
		// A held ball keeps its collider off, so no second ball spawns. After a shot enables the
		// collider or clears the reference, a new one is made.
		if(spawnBall && !spawnBall.GetComponent<Collider>().enabled)
			return;
		spawnBall = Instantiate(ball, ballBRP.transform.position, Quaternion.identity);
		if(editor != null && editor.GetSelectedBall() != null)
		{
			spawnBall.GetComponent<Renderer>().material = editor.GetSelectedBall().GetComponent<Renderer>().material;
		}
		// The held ball sleeps and has no collider so it can be pinned to the hand point without
		// physics.
		spawnBall.GetComponent<Rigidbody>().Sleep();
		spawnBall.GetComponent<Collider>().enabled = false;
		hasShot = false;
	}

	void ShootBall()
	{
		if(spawnBall == null)
		{
			return;
		}
		spawnBall.GetComponent<killTimer>().Activate();
		spawnBall.GetComponent<Rigidbody>().WakeUp();
		spawnBall.GetComponent<Collider>().enabled = true;
		Vector3 delt = basket.transform.position - ballBRP.transform.position;
		Vector3 arcHi = ballBRP.transform.position + delt * 0.2f;
		arcHi.y += Mathf.Sin(2 * Mathf.PI * 0.1f) * 3f;
		// Aims at the basket and subtracts 0.75 to 0.9 times gravity. With gravity at -9.81, this
		// adds about 7.4 to 8.8 upward.
		spawnBall.GetComponent<Rigidbody>().velocity = basket.transform.position - spawnBall.transform.position - UnityEngine.Random.Range(.75f, 0.9f) * Physics.gravity;
		hasShot = true;

		// Dropping the reference lets RespawnBall create the next ball.
		spawnBall = null;

		if(inSim)
		{

			SetAnimName(playerSetup.idleAnim);
			playerAnim.CrossFade(animName);
			idling = false;
			hasBall = false;
		}

	}

	public void Select()
	{
		processing = false;
		// Stops choices and walks to center court facing the acquire point while the card is
		// shown.
		MoveTo(centerCourt.transform.position, acquireFacing.transform.position);
	}

	public void Deselect()
	{
		processing = true;
		// Resumes choosing and sprints right away instead of waiting out the delay.
		TakeAction(eActions.sprint);
		UnHighlight();
	}

	public void Highlight()
	{
		// Owned players show the selection highlight. Unowned players enlarge the unrecruited
		// marker to 0.19, and UnHighlight sets it back to 0.15.
		if(!highlighted)
		{
			if(FSSave.OwnsPlayer(myPlayer))
			{
				highlight.GetComponent<Renderer>().enabled = true;
				highlight.active = true;
				highlighted = true;
			}
			else
			{
				highlight.GetComponent<Renderer>().enabled = false;
				highlightUnrecruited.GetComponent<Renderer>().enabled = true;
				highlightUnrecruited.active = true;
				highlightUnrecruited.transform.localScale = new Vector3(0.19f, 0.19f, 0.19f);
			}
		}
	}

	public void UnHighlight()
	{
		if(FSSave.OwnsPlayer(myPlayer))
		{
			if(highlighted)
			{
				highlight.GetComponent<Renderer>().enabled = false;
				highlight.active = false;
				highlighted = false;
			}
		}
		else
		{
			highlight.GetComponent<Renderer>().enabled = false;
			highlightUnrecruited.GetComponent<Renderer>().enabled = true;
			highlightUnrecruited.active = true;
			highlightUnrecruited.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
		}
	}

	public FSPlayer GetPlayer()
	{
		// Owned players return the save's record, so changes made through the card reach the save.
		if(FSSave.OwnsPlayer(myPlayer))
		{
			return FSSave.GetPlayer(myPlayer.playerID);
		}

		return myPlayer;
	}

	public void SetProcessing(bool process)
	{
		processing = process;
	}

	public void EndDunk()
	{
		processing = true;
	}

	void OnClick()
	{
		// Clicks and hovers are forwarded to the game's picker, which decides whether they count.
		Manager_Game.instance.Picker.PlayerClicked(this);
	}

	void OnHover(bool hover)
	{

		Manager_Game.instance.Picker.HighlightPlayer(this, hover);
	}

	public enum playerHeights
	{
		SHORT,
		AVERAGE,
		TALL
	}
}
