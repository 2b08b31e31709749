/*
 * Ball pump minigame: after a 3-second countdown the player connects the pump and fills balls
 * within a time limit. Update runs a PREGAME/PLAYING/POSTGAME state machine that reads the
 * BallInflate flags (Popped, Inflated, Resetting, Recycling), counts pops and shows or hides the
 * pointer and end box with sounds. Rewards are derived from the pump count: the score is 10 per
 * pump, coins are 10 per point, and stars go to ball handling. Without a Manager_Game in the scene
 * it starts itself and draws a debug OnGUI overlay with a restart button.
 */
using UnityEngine;

public class Minigame_BallPump : Minigame {
	public BallInflate ball;
	public Pump pump;
	public GameObject startBox;
	public GameObject endBox;
	public GameObject pointer;
	public AudioClip winSound, loseSound, startSound;
	public GameObject winParticle;

	private float startTime, countdown;
	private int pumps, pops;
	public float timeLimit = 20;
	private bool ballConnected;
	private bool win = true;
	private float pointerYChange = 1;

	private bool debugUI;
	public Rect guiArea			= new Rect(0, 0, 512, 512);
	public	Rect pumpsArea		= new Rect(0, 0, 256, 32);
	public	Rect popsArea		= new Rect(0, 0, 256, 32);
	public	Rect coinsArea		= new Rect(0, 0, 256, 32);
	public	Rect timerArea		= new Rect(0, 0, 256, 32);
	private	Rect reportArea		= new Rect(0, 0, 256, 32);
	private	Rect button0Area	= new Rect(0, 0, 80, 32);
	private	Rect button1Area	= new Rect(0, 0, 80, 32);

	public override MinigameType minigameType {
		get { return MinigameType.BALL_PUMP; }
	}

	/// <summary>
	/// The component starts disabled so Update does nothing until StartupLogic enables it.
	/// </summary>
	public override void Start() {
		base.Start();

		startBox.SetActiveRecursively(false);
		endBox.SetActiveRecursively(false);
		this.enabled = false;

		// No game manager means a standalone scene: the debug overlay is shown and the game starts
		// at once.
		if (FindObjectOfType(typeof(Manager_Game)) == null) {
			this.debugUI = true;
			StartupLogic();
		}
	}

	private void StartupLogic() {
		// Clears the reward to zero before each run.
		this.reward = new MinigameReward(0, 0, 0, 0, 0, 0);

		countdown = 3;
		pointer.SetActiveRecursively(false);
		endBox.SetActiveRecursively(false);
		miniGameState = miniGameStates.PREGAME;
		this.enabled = true;
	}

	private void Update() {
		if (miniGameState == miniGameStates.PREGAME) {
			this.ballConnected = false;

			pump.enabled = false;
			// Counts down from 3 seconds; when it reaches zero, the start time is recorded for the
			// time limit and the pump is connected.
			countdown -= Time.deltaTime;
			if (countdown <= 0) {
				startTime = Time.time;
				ball.enabled = true;
				miniGameState = miniGameStates.PLAYING;
				GetComponent<AudioSource>().PlayOneShot(this.startSound);

				StartPumpingBall();
			}
		}
		else if (miniGameState == miniGameStates.PLAYING) {
			analyticGameTime += Time.deltaTime;
			// The limit is measured from the start time recorded when the countdown ended, for
			// example 20 seconds after it.
			if (Time.time - startTime >= timeLimit) {
				pump.enabled = false;
				GetComponent<AudioSource>().PlayOneShot(this.winSound);

				Vector3 pos = pointer.transform.position;
				pos.y -= pointerYChange;
				pointer.transform.position = pos;
				pointer.SetActiveRecursively(false);
				startBox.SetActiveRecursively(false);
				endBox.SetActiveRecursively(false);
				miniGameState = miniGameStates.POSTGAME;
			}
			else {
				//if player hasn't queued pump
				if (!ballConnected) {
					// The pointer only reappears once the ball has finished resetting and
					// recycling.
					if (!ball.Resetting && !ball.Recycling)
						pointer.SetActiveRecursively(true);
				}
				else {	
					// A popped ball is counted once, because it starts resetting right after it
					// explodes.
					if (ball.Popped && !ball.Resetting) {
						pops++;
						ball.Explode(1);

						GetComponent<AudioSource>().PlayOneShot(this.loseSound);

						//if ball connected
						if (pointer.active) {
							// Lowers the pointer by the same amount StartPumpingBall raised it, so
							// its height does not drift over repeated pops.
							Vector3 pos = pointer.transform.position;
							pos.y -= pointerYChange;
							pointer.transform.position = pos;
							pointer.SetActiveRecursively(false);
							endBox.SetActiveRecursively(false);

							pump.enabled = false;
							ballConnected = false;
							StartPumpingBall();
						}
					}
					//if correct amount of air
					else if (!ball.Recycling && ball.Inflated && !pointer.active) {
						// The pointer being hidden marks the first frame the ball is inflated, so
						// the win sound plays once per fill.
						pointer.SetActiveRecursively(true);
						endBox.SetActiveRecursively(true);

						GetComponent<AudioSource>().PlayOneShot(this.winSound);
					}
					//incorrect amount of air
					else if (!ball.Recycling && !ball.Inflated && pointer.active) {
						// Undoes the inflated cue if the ball leaves the inflated range while the
						// pointer is still showing.
						pointer.SetActiveRecursively(false);
						endBox.SetActiveRecursively(false);

						GetComponent<AudioSource>().PlayOneShot(this.loseSound);
					}
				}
			}
		}
		else if (miniGameState == miniGameStates.POSTGAME) {
		}

	}

	private void PlayWinParticle() {
		ParticleSystem system = Instantiate(winParticle, ball.transform.position, winParticle.transform.localRotation).GetComponentInChildren<ParticleSystem>();
		system.Play();
	}

	/// <summary>
	/// Raises the pointer by pointerYChange; each path that later hides it lowers it by the same
	/// amount.
	/// </summary>
	private void StartPumpingBall() {
		ball.pinAnim.CrossFade(ball.hoseAnimName, 0);
		pump.enabled = true;
		this.ballConnected = true;

		startBox.SetActiveRecursively(false);
		Vector3 pos = pointer.transform.position;
		pos.y += pointerYChange;
		pointer.transform.position = pos;
		pointer.SetActiveRecursively(false);
	}

	private void EndPumpingBall() {
		pumps++;
		this.reward.Reward_coin += 2;

		//remove air pump from ball
		ball.Rolloff();
		//pop off
		ball.pinAnim.CrossFade(ball.pulloutAnimName, 0);

		endBox.SetActiveRecursively(false);
		Vector3 pos = pointer.transform.position;
		pos.y -= pointerYChange;
		pointer.transform.position = pos;
		pointer.SetActiveRecursively(false);

		//restart
		pump.enabled = false;
		ballConnected = false;
		StartPumpingBall();
	}

	public override void StartMinigame() {
		this.StartupLogic();
		this.debugUI = false;
	}

	/// <summary>
	/// Each pump is worth 10 points, for example 5 pumps give a score of 50.
	/// </summary>
	public override int GetScore() {
		return pumps * 10;
	}

	/// <summary>
	/// Seconds left; for example, with a limit of 20 and 7.5 seconds elapsed it returns 12.5, and
	/// it goes negative after time is up.
	/// </summary>
	public override float GetTime() {
		return timeLimit - (Time.time - startTime);
	}

	public override void OnCallback() {}
	public override void OnCallback(int playerChoice) {}

	public override bool GetWin() {
		return win;
	}

	public override string statBoostCatagory {
		get { return "Ball Handling"; }
	}

	/// <summary>
	/// Maps the score to ball-handling stars: 20 gives 1, 30 or 40 gives 2, 50 gives 3, 60 gives 4,
	/// 70 and above gives 6, and anything else gives 0. For example, 5 pumps give a score of 50,
	/// which means 3 stars and 500 coins.
	/// </summary>
	public override MinigameReward GetRewards() {
		int score = GetScore();
		int stars = 0; //up to 6
		if (score == 20)
			stars = 1;
		else if (score == 30 || score == 40)
			stars = 2;
		else if (score == 50)
			stars = 3;
		else if (score == 60)
			stars = 4;
		else if (score >= 70)
			stars = 6;

		return new MinigameReward(0, GetScore() * 10, stars, 0, 0, 0);
	}

	public override MinigameStat[] GetStats() {
		MinigameStat[] stats = new MinigameStat[2];
		stats[0] = new MinigameStat("Balls Pumped", pumps);
		stats[1] = new MinigameStat("Balls Popped", pops);

		return stats;
	}

	/// <summary>
	/// Drawn only in standalone mode, as set by Start and cleared by StartMinigame.
	/// </summary>
	private void OnGUI() {
		if (!debugUI)
			return;

		GUI.Box(guiArea, GUIContent.none);

		GUI.BeginGroup(guiArea);
		// The clamp keeps the display at 0 once GetTime has gone negative.
		GUI.Label(timerArea, "Time Left: " + Mathf.Clamp((int)GetTime(), 0, 1000000));
		GUI.Label(pumpsArea, "Balls Pumped: " + pumps);
		GUI.Label(popsArea,  "Balls Popped: " + pops);
		GUI.Label(coinsArea, "Coins: " + reward.Reward_coin);
		GUI.EndGroup();

		if (miniGameState == miniGameStates.PREGAME) {
			reportArea.x = Screen.width * 0.5f - 30;
			reportArea.y = Screen.height * 0.5f;
			GUI.Label(reportArea, "Start In: " + (int)countdown);

		}
		else if (miniGameState == miniGameStates.POSTGAME) {
			reportArea.x = Screen.width * 0.5f - 30;
			reportArea.y = Screen.height * 0.5f;
			button0Area.x = Screen.width * 0.4f;
			button0Area.y = reportArea.y + 40;
			button1Area.x = Screen.width * 0.6f;
			button1Area.y = button0Area.y;
			GUI.Label(reportArea, "Time's Up!");
			// Replaying resets the counters and the countdown; the start time is taken again when
			// the countdown ends.
			if (GUI.Button(button0Area, "Keep Going")) {
				ball.Reset();

				countdown = 3;
				pumps = 0;
				pops = 0;

				miniGameState = miniGameStates.PREGAME;
			}
			if (GUI.Button(button1Area, "Quit"))
				OnMinigameComplete();
		}
	}
}
