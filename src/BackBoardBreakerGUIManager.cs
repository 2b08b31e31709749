/*
 * Runs the backboard-breaking minigame as timed rounds, keeping the score, the stats and the round
 * clock that the spawner reads through RemainingTime. StartMinigame starts the first round.
 * StartRoundCoroutine makes later rounds harder, waits two seconds with the clock at zero, then
 * refills the clock and switches to PLAYING. Boards report through AddScore, GoodBackboardScore
 * and SubtractScore, which count only while PLAYING. Without a Manager_Game in the scene, OnGUI
 * draws its own clock, score and continue/quit buttons; with one, Update ends the game when an
 * active round's clock runs out.
 */
using UnityEngine;
using System.Collections;

public class BackBoardBreakerGUIManager : Minigame {

    public BackboardSpawner spawner;
    public BackboardMover[] movers;

    public float maxRemainingTime = 60.0f; // 60 Seconds in the Round
    /// <summary>
    /// Counts down in Update and is clamped at zero; it stays zero between rounds, which is what
    /// stops the spawner adding boards.
    /// </summary>
    private float remainingTime = 0.0f;

    public int maxRounds = 12;          // 12 Rounds
    private int currentRound = 0;       // Current Round

    public int pointValue = 10;
    private int score = 0;

    private bool gameActive = true;
    /// <summary>
    /// Cleared in Start when a Manager_Game object exists; it decides whether this class draws its
    /// own GUI or ends the game when the clock runs out.
    /// </summary>
    private bool standAlone = true;

    private Rect timeRect;
    private Rect scoreRect;
    private Rect roundLabelRect;
    private Rect continueRect;
    private Rect quitRect;
    /// <summary>
    /// False during the two-second pause before a round, so the zero clock shows the round label
    /// instead of the end-of-round buttons.
    /// </summary>
    private bool timerActive = false;

    public override MinigameType minigameType
    {
        get
        {
            return MinigameType.BACKBOARD_BREAKER;
        }
    }

    //Game Stats
    public int stat_BadBoardsHit;
    public int stat_BadBoardsMissed;
    public int stat_GoodBoardsHit;
    public int stat_GoodBoardsPassed;

    //Audio
    public AudioClip successAudioClip;
    public AudioClip failAudioClip;

    //GUI
    public GUIStyle roundLabelGUIStyle;
    public GUIStyle timeLabelGUIStyle;
    public GUIStyle scoreLabelGUIStyle;
    public GUIStyle continueGUIStyle;
    public GUIStyle quitGUIStyle;

    public float RemainingTime
    {
        get
        {
            return remainingTime;
        }
    }
    public int Score
    {
        get
        {
            return score;
        }
        set
        {
            score = value;
        }
    }
    public override void  Start ()
    {
        base.Start();
        if (FindObjectOfType(typeof(Manager_Game)) != null)
        {
            standAlone = false;
        }
        // Layout is fixed once from the screen size; on 1920x1080 the time label sits at (96, 54)
        // and measures 480 by 108.
        timeRect = new Rect(Screen.width * 0.05f, Screen.height * 0.05f, Screen.width / 4, Screen.height / 10);
        scoreRect = new Rect(Screen.width * 0.75f, Screen.height * 0.05f, Screen.width / 4, Screen.height / 10);
        continueRect = new Rect(Screen.width * 0.05f, Screen.height * 0.55f, Screen.width / 4, Screen.height / 10);
        quitRect = new Rect(Screen.width * 0.70f, Screen.height * 0.55f, Screen.width / 4, Screen.height / 10);
        roundLabelRect = new Rect(0, 0, Screen.width, Screen.height);
    }
    void  OnGUI()
    {
        //If I'm debugging in Editor
        if (standAlone)
        {
            if (gameActive)
            {
                GUI.Label(timeRect, "Time: " + Mathf.RoundToInt(remainingTime), timeLabelGUIStyle);
                GUI.Label(scoreRect, "Score: " + score, scoreLabelGUIStyle);
                // A zero clock with the timer active means a round has just ended; once
                // currentRound reaches maxRounds the game is ended here.
                if (timerActive && remainingTime <= 0.0f)
                {
                    if (currentRound >= maxRounds)
                    {
                        EndGame();
                    }
                    if (GUI.Button(continueRect, "Keep Going"))
                    {
                        // The coroutine clears timerActive at once, so the buttons are gone on the
                        // next GUI pass.
                        StartCoroutine(StartRoundCoroutine());
                    }
                    if (GUI.Button(quitRect, "Quit"))
                    {
                        EndGame();
                    }
                }
                else if (!timerActive && remainingTime <= 0.0f)
                {
                    GUI.Label(roundLabelRect, "Round " + currentRound, roundLabelGUIStyle);
                }
            }
            
        }
        
    }
    void Update()
    {
        // The clock runs down every frame whatever the state, so between rounds it simply stays at
        // zero.
        remainingTime = Mathf.Max(remainingTime - Time.deltaTime,0.0f);
        if (!standAlone)
        {
            // There is no continue prompt here: an active round's expiry ends the game.
            if (timerActive && remainingTime <= 0.0f)
            {
                EndGame();
            }
        }

        if (MiniGameState == miniGameStates.PLAYING)
        {
            analyticGameTime += Time.deltaTime;
        }

    }
    IEnumerator StartRoundCoroutine()
    {
        // Spawn gaps shrink by 0.8 and every mover's travel times shrink through SpeedUp, so a 1
        // to 3 s gap range becomes 0.8 to 2.4 s after the first round.
        if (currentRound > 0)
        {
            spawner.minTimeInterval *= 0.8f;
            spawner.maxTimeInterval *= 0.8f;
            foreach (BackboardMover mover in movers)
            {
                mover.SpeedUp();
            }
        }

        currentRound++;
        timerActive = false;
        // The clock is still zero during this wait, so no boards spawn and OnGUI shows the round
        // label.
        yield return new WaitForSeconds(2.0f);
        remainingTime = maxRemainingTime;
        timerActive = true;

        miniGameState = miniGameStates.PLAYING;
    }
    void EndGame()
    {
        miniGameState = miniGameStates.POSTGAME;
        gameActive = false;
    }

    public override void StartMinigame()
    {
        StartCoroutine(StartRoundCoroutine());
    }

    public override float GetTime()
    {
        return RemainingTime;
    }

    public void AddScore()
    {
        if (MiniGameState == miniGameStates.PLAYING)
        {
            score += pointValue;
            GetComponent<AudioSource>().clip = successAudioClip;
            GetComponent<AudioSource>().Play();
        }
    }
    public void GoodBackboardScore()
    {
        if (MiniGameState == miniGameStates.PLAYING)
        {
            // An unbroken good board that finished its path is worth double, 20 points with the
            // default pointValue.
            score += pointValue * 2;
            GetComponent<AudioSource>().clip = successAudioClip;
            GetComponent<AudioSource>().Play();
        }
    }
    public void SubtractScore()
    {
        if (MiniGameState == miniGameStates.PLAYING)
        {
            // Score can go negative here; GetRewards floors it at zero later.
            score -= pointValue;
            GetComponent<AudioSource>().clip = failAudioClip;
            GetComponent<AudioSource>().Play();
        }
    }

    public override string statBoostCatagory
    {
        get
        {
            return "Blocking";
        }
    }

    //Gets the Reward
    public override MinigameReward GetRewards()
    {
        // Scores below 7 give no gain, and 49 or more gives 6, skipping 5.
        int blockingGain = 0;
        if (score >= 7 && score <= 19)
        {
            blockingGain = 1;
        }
        else if (score >= 20 && score <= 29)
        {
            blockingGain = 2;
        }
        else if (score >= 30 && score <= 39)
        {
            blockingGain = 3;
        }
        else if (score >= 40 && score <= 48)
        {
            blockingGain = 4;
        }
        else if (score >= 49)
        {
            blockingGain = 6;
        }
        // This floors the stored score too, so GetScore reads zero afterwards. Example: score 35
        // gives a blocking gain of 3 and 700 in the second reward field.
        if (score < 0)
        {
            score = 0;
        }

        return new MinigameReward(0, score * 20, 0, blockingGain, 0, 0);
    }

    //Gets the Stats
    public override MinigameStat[] GetStats()
    {
        MinigameStat[] stats = new MinigameStat[4];

        stats[0] = new MinigameStat("Bad Boards Hit", stat_BadBoardsHit);
        stats[1] = new MinigameStat("Bad Boards Missed", stat_BadBoardsMissed);
        stats[2] = new MinigameStat("Good Boards Hit", stat_GoodBoardsHit);
        stats[3] = new MinigameStat("Boards Passed", stat_GoodBoardsPassed);

        return stats;
    }
    public override int GetScore()
    {
        return score;
    }
    public override bool GetWin()
    {
        return true;
    }

    public override void OnCallback()
    {
        return;
    }

    public override void OnCallback(int callback)
    {
        return;
    }
    
}
