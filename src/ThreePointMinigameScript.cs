/*
 * Runs the three-point shootout round. Start puts the game in PREGAME with preTutorial set, and
 * StartMinigame switches to PLAYING. Update then counts the timer down, highlights the active
 * shooting point and ends the round on time-out or the shot limit. MadeShot and MissedShot feed
 * the local stats, while the score and the win check come from StandaloneGameManager. EndGame
 * fixes the win and the reward, a coroutine shows the game-over screen once no ball is pending,
 * and Update moves to POSTGAME five seconds after the end. The tutorial reuses the same loop and
 * toggles preTutorial to hold the countdown while its windows are open.
 */
using UnityEngine;
using System.Collections;

public class ThreePointMinigameScript : Minigame
{
	/// <summary>
	/// Set in Awake, so the static accessor returns the last instance to wake.
	/// </summary>
	static ThreePointMinigameScript _instance = null;
	
	public bool					didWin 					{ get { return win; } }
	public float				getTimer				{ get { return timer; } }
	public override MinigameType minigameType 			{ get { return MinigameType.THREE_POINT_SHOOTOUT; } }
	
	public GameObject[] powerupTrails;
	public GameObject	normalGameTrail;
	public GameObject	perfectGameTrail;
	public GameObject	UI;
	
	public bool					debugInfiniteTime = false;
	public bool					debugPerfectShot = false;
	
	float						timeBeforePause;
	public bool					hitPause = false;
	public float				slowTimer;

	// Bonuses
	public bool	isMale;
	
	public int shooting;
	public int ballHandling;
	
	// Pregame Tutorial
	public bool preTutorial;
	public bool tutorial;
	public int tutorialPage;
	
	// Tutorial
	public UISprite tutGameButton;
	public UIWidget [] tutGameMessageBox;
	public UILabel [] tutGameMessages;

	public bool tutorialTimerOn;
	public float tutorialTimer;

	public int slowMotionCount = 0;

    //Timer & reward
    private float timer;

	bool	win;
	bool	endGame;
	float	endGameTimer;

	int		currentStreak;
	int		maxStreak;

	public void AddTimer( float addTime )
	{
		timer += addTime;
	}
	
	public void SetTimer( float time )
	{
		timer = time;
	}

	// Stats
	int		perfectShots;
	int		missedShots;
	int		totalShots;

	//UI.
	public UnityEngine.UI.Text[] textScores = null;
	public UnityEngine.UI.Text[] textTimes = null;
	public UILabel[] labelScores = null;
	public UILabel[] labelTimes = null;
	

	public GameObject	player;
	public GameObject	sirenLight;
	
	public PlayerScript	playerScript;
	
	
	// shoot points
	public bool			canShoot	= true;
	public bool			moneyBall;
	public bool 		moveToPoint;
	public GameObject[] shootPoints;
	public int 			activePoint;
	int shotsAtPoint = 0;
	public GameObject camra;

	public LoadBarScript loadbar;
	public AudioSource	  buttonSound;
	
	public float slowFactor = 1.0f;

	public float slowTimeLimit = 3.0f;

	public int		scorePerGoal	= 1;
	public int		winScore		= 12;
	
	public int		maxShots = 25;
	
	public CourtEditor editor = null;

    public GameObject[] timerObjects;

    static public ThreePointMinigameScript instance
    {
        get
        {
            return _instance;
        }
    }

	void Awake()
	{
		_instance = this;
		
		// Without Manager_Game the inspector value of shooting is kept; with it but no current
		// player, shooting falls back to 200.
		if( Manager_Game.instance != null )
		{
			if( Manager_Game.instance.MinigameCurrentPlayer != null )
			{
				shooting = Manager_Game.instance.MinigameCurrentPlayer.shooting;
			}
			else
			{
				shooting = 200;
			}
		}
		Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.MINIGAME_END);
	}

	public void SetPlayerSkin(int skin, bool writeToPrefs = true)
	{
		// A negative skin reads the saved choice (0 if none) and writes nothing. Example: skin 7
		// with writeToPrefs saves 7, but SetPlayer gets 5 after the clamp.
		if(skin < 0)
		{
			skin = PlayerPrefs.GetInt("Skin", 0);
		}
		else if(writeToPrefs)
		{
			PlayerPrefs.SetInt("Skin", skin);
		}
		player.GetComponentInChildren<PlayerSetup>().SetPlayer(Mathf.Clamp(skin, 0, 5));
	}

	// Use this for initialization
	void Start ()
	{
		Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.MINIGAME_END);
		slowMotionCount = 0;
		// The round starts with 10 seconds. The timer only counts down in Traditional and
		// SplashZone modes.
		timer = 10;
		
		Time.timeScale = 1.0f;

		reward = new MinigameReward(0, 0, 0, 0, 0, 0);

		SetPlayerSkin(-1);

		activePoint = 0;
		shotsAtPoint = 0;
		
		// While preTutorial is set, Update returns before the countdown; StartMinigame or
		// CloseTutWindow clears it.
		preTutorial = true;
		tutorialPage = 0;
		
		miniGameState = Minigame.miniGameStates.PREGAME;
		if( sirenLight )
			sirenLight.SetActive(false);
		
		if(editor == null)
			editor = (CourtEditor) FindObjectOfType(typeof(CourtEditor));

		if(editor != null)
			editor.SetAllParts();

		playerScript = player.GetComponentInChildren<PlayerScript>();

	}


	public void ExitPressed()
	{
		Application.Quit();
	}

	// Update is called once per frame
	void Update ()
	{
		if( isPaused || miniGameState != miniGameStates.PLAYING )
			return;
		
		if( MiniGameState == miniGameStates.PLAYING )
		{
			analyticGameTime += Time.deltaTime;
		}

        // Once canShoot is cleared, it comes back only on a frame where the left mouse button is
        // up.
        if( !isPaused && !canShoot && !Input.GetMouseButton(0))
        {
            canShoot = true;
        }

        DisplayTime();
		DisplayScore();
		
		if(tutorialTimerOn == true)
		{
			tutorialTimer += Time.deltaTime;
			// After three seconds the player is put back at the origin and the next tutorial page
			// opens.
			if(tutorialTimer > 3.0f)
			{
				tutorialTimerOn = false;
				player.transform.position = new Vector3(0, 0, 0);
				player.transform.rotation = Quaternion.identity;;
				OpenTutWindow();
			}
		}
		

		// Whether the round ended through EndGame or QuitGameEarly, the state becomes POSTGAME
		// five seconds later.
		if( endGame && endGameTimer < 5.0f )
		{
			endGameTimer += Time.deltaTime;
			if( endGameTimer >= 5.0f )
				miniGameState = miniGameStates.POSTGAME;
		}
		
		
		if( endGame )
			return;
		
		if( preTutorial )
			return;


		if (StandaloneGameManager.Instance.currentMode == LevelManager.GameModes.Traditional ||
		    StandaloneGameManager.Instance.currentMode == LevelManager.GameModes.SplashZone)
		{
			// The clock runs only outside the tutorial and while the player stands at the shooting
			// position. In the editor, debugInfiniteTime stops it.
			if( tutorial == false && playerScript.AtPos )
			{
				if( !Application.isEditor || !debugInfiniteTime )
				{
					timer -= Time.deltaTime;
				}
			}

			// Outside the tutorial NextGoal never resets shotsAtPoint, so here it counts every
			// shot, and the round ends at maxShots (25 by default) even with time left.
			if( timer <= 0 || shotsAtPoint == maxShots)
			{
				timer = 0;
				EndGame();
				return;
			}
		}

		// Each shoot point needs a child named selectStar. Only the active point's renderer stays
		// on, and a change of activePoint shows on the next frame.
		shootPoints[activePoint].transform.FindChild("selectStar").GetComponent<Renderer>().enabled = true;
		for(int i = 0; i < shootPoints.Length; i++)
		{
			if(i != activePoint)
				shootPoints[i].transform.FindChild("selectStar").GetComponent<Renderer>().enabled = false;
		}
	}

	public GameObject CurrentActivePoint()
	{
		return shootPoints[activePoint];
	}

	void	NextGoal()
	{
		if(tutorial == false)
		{
			totalShots++;
			shotsAtPoint++;
			// Every five shots form a cycle: the fourth is a money ball and the fifth moves on to
			// the next point, stopping at the last one. Example: shot 9 gives 9 % 5 == 4, a money
			// ball; shot 10 moves activePoint from 1 to 2.
			if( shotsAtPoint % 5 == 4 )
			{
				moveToPoint = false;
				moneyBall = true;
			}
			else if( shotsAtPoint % 5 == 0 )
			{
				moneyBall = false;
				moveToPoint = true;
				
				if(activePoint < shootPoints.Length - 1)
				{
					activePoint++;
				}
			}
			else
			{
				moveToPoint = false;
				moneyBall = false;
			}
		}
		else
		{
			shotsAtPoint++;
			// In the tutorial, the third shot holds play and starts the three-second wait after
			// which Update opens the next page.
			if(shotsAtPoint == 3)
			{
				preTutorial = true;
				tutorialTimerOn = true;
				tutorialTimer = 0;
				activePoint = 0;
				shotsAtPoint = 0;
			}
		}
	}

	public void GetBall()
	{
		if(tutorial == false)
		{
			shootPoints[activePoint].GetComponentInChildren<BallRack>().RemoveBall();
		}
	}

	public void	MadeShot(int ballScore)
	{
		// Perfect by the same threshold the net trigger passes to ShotMade.
		if( PlayerScript.instance.getLastShotPercent >= 0.965f )
			perfectShots++;
		currentStreak++;
		// Example: three makes and then a miss leave currentStreak at 0 and maxStreak at 3.
		maxStreak = Mathf.Max(currentStreak, maxStreak);
	}

	public void MissedShot()
	{
		currentStreak = 0;
		missedShots++;
    }
	
	bool WinCondition()
	{
		return StandaloneGameManager.Instance.CheckWinCondition();
	}
	
	public	bool		IsGameEnded()		{ return endGame; }
	
	public	void		EndGame()
	{
		endGame = true;
		win		= WinCondition();

	    // A win gives +2 shooting and a loss +1; ball handling always rises by 1.
	    reward.statIncrease_shooting = 1 + (win ? 1 : 0);
	    reward.statIncrease_ballhandling = 1;

		// Needs an AudioSource with a clip on this object.
		AudioSource.PlayClipAtPoint(GetComponent<AudioSource>().clip, player.transform.position);
		if( sirenLight )
			sirenLight.SetActive(true);

		StartCoroutine(_ShowEndGameDialog());
	}
	
	/// <summary>
	/// Ends the round as a loss without setting the reward or showing the dialog. Update still
	/// moves the state to POSTGAME after five seconds.
	/// </summary>
	public	void		QuitGameEarly()
	{
		endGame = true;
		win		= false;
	}
	
	IEnumerator _ShowEndGameDialog()
	{
		yield return new WaitForSeconds(1.0f);
		// Waits at least one second, then checks every frame until WaitingOnBall returns false.
		while( StandaloneGameManager.Instance.WaitingOnBall() )
		{
			yield return new WaitForEndOfFrame();
		}
		

		NewUI.instance.ShowGameOver();
	}
	
	void EndOnButtonA ()
	{
		if( isPaused )
			return;
		
		buttonSound.Play();
		// Reloads the ThreePointMinigame scene behind the loading bar, which starts a fresh round.
		loadbar.ShowLoadingBar(FSUtility.LoadLevel("ThreePointMinigame"));
	}
	
	void EndOnButtonB ()
	{
		if( isPaused )
			return;
		
		OnMinigameComplete();
	}
	
	
	public override void StartMinigame()
	{
	    // Timer widgets are hidden only in MakeAllShots mode, the one mode in which DisplayTime
	    // also does nothing.
	    EnableTimerGameMode(StandaloneGameManager.Instance.currentMode != LevelManager.GameModes.MakeAllShots);

		tutorial = false;
		activePoint = 0;
		buttonSound.Play();
		
		// Entering PLAYING with preTutorial cleared is what lets Update start the countdown.
		miniGameState = miniGameStates.PLAYING;
		preTutorial = false;
	}
	
	public 	override float		GetTime()			{ return (timer);	}
	/// <summary>
	/// The score comes from StandaloneGameManager, not from the local shot counters.
	/// </summary>
	public 	override int		GetScore()			{ return StandaloneGameManager.Instance.gameShotsMade; }
	
	public	override void		OnRestart()
	{
		base.OnRestart();
		Debug.Log("ThreePointMinigame: OnRestart()");
		
		
		Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.MINIGAME_END);
	}
	
	public 	override MinigameStat[] GetStats()
	{
		MinigameStat[] stats	= new MinigameStat[4];
		for( int i = 0; i < 4; ++i )
			stats[i]	= new MinigameStat();
		
		stats[0].statName	= "TOTAL SHOTS";
		stats[0].statValue	= totalShots;
		
		stats[1].statName	= "PERFECT SHOTS";
		stats[1].statValue	= perfectShots;
		
		stats[2].statName	= "MISSED SHOTS";
		stats[2].statValue	= missedShots;
		
		stats[3].statName	= "MAX STREAK";
		stats[3].statValue	= maxStreak;
		
		return stats;
	}

	public 	override void		OnCallback()	//nothing here
	{
		
	}

	public override void OnCallback(int playerChoice)
	{
		
	}

    public 	override bool		GetWin()				{ return win;	}

	public void TutTrigger()
	{
		OpenTutWindow();
	}

	public override string statBoostCatagory
	{
		get { return "Shooting"; }
	}

	/// <summary>
	/// The round's reward: zero until EndGame sets its stat increases.
	/// </summary>
	public override MinigameReward GetRewards()
	{
		return reward;
	}

	void OpenTutWindow()
	{
		// Setting preTutorial holds the countdown while the window is open. tutorialPage must be a
		// valid index into tutGameMessages.
		preTutorial = true;
		foreach(UIWidget messageBox in tutGameMessageBox)
		{
			if(messageBox.GetComponent<UISprite>())
			{
				messageBox.GetComponent<UISprite>().enabled = true;
			}
			else if(messageBox.GetComponent<UILabel>())
			{
				messageBox.GetComponent<UILabel>().enabled = true;
			}
			
			if(messageBox.GetComponent<BoxCollider>())
			{
				messageBox.GetComponent<BoxCollider>().enabled = true;
			}
		}
		
		tutGameMessages[tutorialPage].enabled = true;
	}
	

	
	void TutOnButton ()
	{
		if( isPaused )
			return;
		
		buttonSound.Play();
		CloseTutWindow();

		// CloseTutWindow has already advanced the page, so the tutorial ends when page 2, the
		// third page, is dismissed.
		if(tutorialPage == 3)
		{
			tutorial = false;
			activePoint = 0;
		}
	}
	
	// Called to leave window
	void CloseTutWindow()
	{
		// Clearing preTutorial lets Update run again, and the page counter moves on so the next
		// OpenTutWindow shows the following message.
		preTutorial = false;
		foreach(UIWidget messageBox in tutGameMessageBox)
		{			
			if(messageBox.GetComponent<UISprite>())
			{
				messageBox.GetComponent<UISprite>().enabled = false;
			}
			else if(messageBox.GetComponent<UILabel>())
			{
				messageBox.GetComponent<UILabel>().enabled = false;
			}
			
			if(messageBox.GetComponent<BoxCollider>())
			{
				messageBox.GetComponent<BoxCollider>().enabled = false;
			}
		}
		
		tutGameMessages[tutorialPage].enabled = false;
		tutorialPage++;
	}
	
	public override void OnPause()
	{
		base.OnPause();
		hitPause = true;
	}


	void DisplayScore()
	{
		int targetScore = StandaloneGameManager.Instance.currentLevel.shotsToWin;
		int score = StandaloneGameManager.Instance.gameShotsMade;

		foreach(UnityEngine.UI.Text t in textScores)
		{
			// With a target the text shows made/target, so 7 of 12 reads 07/12; with a target of 0
			// or less it reads only 07.
			if(targetScore > 0)
				t.text = string.Format("{0:00}/{1:00}", score, targetScore);
			else
				t.text = string.Format("{0:00}", score);
		}

		foreach(UILabel l in labelScores)
		{
			l.text = string.Format("{0:00}", score);
		}
	}

	void DisplayTime()
	{
		if (StandaloneGameManager.Instance.currentMode == LevelManager.GameModes.MakeAllShots)
			return;

		foreach(UnityEngine.UI.Text t in textTimes)
		{
			// Shows two decimals, so 9.5 seconds reads 9.50.
			t.text = string.Format("{0:0.00}", timer);
		}

		foreach(UILabel l in labelTimes)
		{
			l.text = string.Format("{0:0.00}", timer);
		}
	}

    public void EnableTimerGameMode(bool enable)
    {
        foreach (GameObject go in timerObjects)
        {
            // Empty slots in timerObjects are skipped.
            if (null == go)
                continue;

            go.SetActive(enable);
        }
    }
}
