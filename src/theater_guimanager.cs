/*
 * Manages a timed, round-based theater minigame. Each round waits 2 s, then counts down from
 * maxRemainingTime, and later rounds make the spawner faster. When no Manager_Game exists it runs
 * standalone and draws its own time, score, round label and buttons; otherwise it ends on its own
 * when the time runs out. While the game runs, gravity is lowered, and EndGame and OnDestroy put
 * back the saved value.
 */
using UnityEngine;
using System.Collections;

public class Theater_GUIManager : Minigame
{
    float remainingTime;
    int score;

    public float maxRemainingTime = 60;

    int currentRound;
    public int maxRounds = 1;

    Rect timeRect, scoreRect, roundLabelRect, continueRect, quitRect;

    public Theater_TrashSpawnerScript spawner;

    public GUIStyle roundLabelGUIStyle;
    public GUIStyle timeLabelGUIStyle;
    public GUIStyle scoreLabelGUIStyle;
    public GUIStyle continueGUIStyle;
    public GUIStyle quitGUIStyle;
    
    bool gameActive = true;
    /// <summary>
    /// Set to false in Start when a Manager_Game exists; only standalone mode draws the HUD.
    /// </summary>
    bool isStandalone = true;
    bool timerActive;
	
	public int stat_RecyclableLanded;
	public int stat_TrashLanded;
	public int stat_WrongTrash;

	
	private Vector3 orginalGravity;

    public override MinigameType minigameType
    {
        get { return MinigameType.THEATER; }
    }

    public float RemainingTime
    {
        get {
            return remainingTime;
        }
    }

    public int Score
    {
        get { return score; }
        set {
            // Score changes are ignored outside PLAYING or once the round's time is up, so items
            // landing between rounds or after the end do not count.
            if ( MiniGameState == miniGameStates.PLAYING && remainingTime > 0 )
            score = value;
        }
    }

    public override void Start ()
    {
        base.Start();

        if (FindObjectOfType(typeof(Manager_Game)) != null) isStandalone = false;

        // Sizes are fractions of the screen at Start and are not recomputed afterwards.
        timeRect = new Rect(Screen.width * .05f, Screen.height * .05f, Screen.width / 4, Screen.height / 10);
        scoreRect = new Rect(Screen.width * .75f, Screen.height * .05f, Screen.width / 4, Screen.height / 10);
        continueRect = new Rect(Screen.width * .05f, Screen.height * .55f, Screen.width / 4, Screen.height / 10);
        quitRect = new Rect(Screen.width * .7f, Screen.height * .55f, Screen.width / 4, Screen.height / 10);

        roundLabelRect = new Rect(0, 0, Screen.width, Screen.height);
        // Kept from the start, so OnDestroy restores it even if no game was ever started.
        orginalGravity = Physics.gravity;
    }

    void OnGUI ()
    {
        if (isStandalone && gameActive)
        {
            GUI.Label(timeRect, "Time: " + Mathf.RoundToInt(remainingTime), timeLabelGUIStyle);
            GUI.Label(scoreRect, "Score: " + score, scoreLabelGUIStyle);

            if (timerActive && remainingTime <= 0)
            {
                // After the last round EndGame clears gameActive, so the next OnGUI draws nothing;
                // the buttons are still shown in this pass.
                if (currentRound >= maxRounds) EndGame();
               
                if (GUI.Button(continueRect, "Keep Going"))
                {
                    StartCoroutine(StartRoundCoroutine());
                }

                if (GUI.Button(quitRect, "Quit"))
                {
                    EndGame();
                }
            }
            else if (!timerActive && remainingTime <= 0)
            {
                // Shown during the 2 s pause before a round, and also before the first round
                // starts, when it reads "Round 0".
                GUI.Label(roundLabelRect, "Round " + currentRound, roundLabelGUIStyle);
            }
        }
    }

    void Update ()
    {
        // Clamped at 0, so checks for time up use <= 0.
        remainingTime = Mathf.Max(remainingTime - Time.deltaTime, 0);

        // Without the standalone buttons, the game ends by itself when the time runs out.
        if (!isStandalone && timerActive && remainingTime <= 0 && MiniGameState == miniGameStates.PLAYING)
        {
            EndGame();   
        }
		
        if (MiniGameState == miniGameStates.PLAYING) analyticGameTime += Time.deltaTime;
		
    }

    IEnumerator StartRoundCoroutine ()
    {
        // Each round after the first cuts both spawn interval limits by 20%: 2 s becomes 1.6 s,
        // then 1.28 s.
        if (currentRound > 0)
        {
            spawner.minSpawnTime *= 0.8f;
            spawner.maxSpawnTime *= 0.8f;
        }

        currentRound++;

        // remainingTime is still 0 from the last round, so the timer reads as up but inactive
        // during the pause.
        timerActive = false;
        yield return new WaitForSeconds(2);

        remainingTime = maxRemainingTime;
        timerActive = true;
        // The time is set only after the delay, so no score counts during the pause.
        miniGameState = miniGameStates.PLAYING;
    }

    void EndGame()
    {
		Physics.gravity = orginalGravity;
        Debug.Log("Theatre_GUI Manager: End Game");
        miniGameState = miniGameStates.POSTGAME;
        gameActive = false;
    }
	
	public void OnDestroy(){
		Physics.gravity = orginalGravity;	
	}

    // call at the start of the minigame to begin
    public override void StartMinigame()
    {
        Debug.Log("Theater_GUI Manager: Starting Game");
        StartCoroutine(StartRoundCoroutine());
		// Saved again just before lowering it, so EndGame and OnDestroy restore the value in force
		// when the game began.
		orginalGravity = Physics.gravity;
		Physics.gravity = new Vector3(0,-1,0);
    }

    // return the remaining time
	public override float GetTime()
    {
        return RemainingTime;
    }

    // return the player score
    public override int GetScore()
    {
        return score;
    }

    //determine if the player has won
    public override bool GetWin()
    {
        return true;
    }

    public override void OnCallback()
    {}

    public override void OnCallback(int callback)
    {
    }
	
	
	public override string statBoostCatagory {
		get {
			return "Rebounding";
		}
	}
	
    public override Minigame.MinigameReward GetRewards()
    {
		int skillNum = 0;
		// Scores 0–5 give skill 0; there is no band that gives 5, so 36 and above gives 6. For
		// example, a score of 20 gives skill 3 and a second reward value of 400.
		if(score >= 6 && score <= 10){
			skillNum = 1;
		}else if(score >= 11 && score <= 18)
		{
			skillNum = 2;	
		}else if(score >= 19 && score <= 23)
		{
			skillNum = 3;	
		}else if(score >= 24 && score <= 35)
		{
			skillNum = 4;	
		}else if(score >= 36)
		{
			skillNum = 6;	
		}
        return new Minigame.MinigameReward(0, score*20, 0, 0, skillNum, 0);
    }
	
	public override MinigameStat[] GetStats(){
		// Reports the counters that Theater_RecepticleScript increments for correct and wrong
		// drops.
		MinigameStat[] stats = new MinigameStat[3];
		stats[0] = new MinigameStat("Recycables Landed", stat_RecyclableLanded);
		stats[1] = new MinigameStat("Trash Landed", stat_TrashLanded);
		stats[2] = new MinigameStat("Wrong Items", stat_WrongTrash);
		return stats;
	}
}
