/*
 * Runs a timed, round-based basketball game and keeps its score and shot statistics. StartMinigame
 * starts a round: the round counter goes up, there is a two-second pause, then the timer is
 * refilled to maxRemainingTime and the state is set to PLAYING. Under a Manager_Game the game ends
 * as soon as a round's time runs out. When standalone, OnGUI instead shows "Keep Going" and "Quit"
 * buttons, and forces the end after maxRounds. Other scripts write Score and the stat counters,
 * and read RemainingTime and CurrentRound.
 */
using UnityEngine;
using System.Collections;

public class PassItGUIManager : Minigame
{
    public int maxRounds = 12;
    public float maxRemainingTime = 60.0f;

    public int stat_shots = 0;
    public int stat_1point = 0;
    public int stat_2point = 0;
    public int stat_3point = 0;

    public GUIStyle roundLabelGUIStyle;
    public GUIStyle timeLabelGUIStyle;
    public GUIStyle scoreLabelGUIStyle;
    public GUIStyle continueGUIStyle;
    public GUIStyle quitGUIStyle;

    /// <summary>
    /// Cleared by EndGame, which hides the whole standalone HUD.
    /// </summary>
    private bool gameActive = true;
    private float remainingTime;
    /// <summary>
    /// Stays 0 until the first round starts, so CurrentRound is 1 during the first round.
    /// </summary>
    private int currentRound;
    private int score;
    private bool standAlone = true;

    private Rect timeRect;
    private Rect scoreRect;
    private Rect roundLabelRect;
    private Rect continueRect;
    private Rect quitRect;

    /// <summary>
    /// False during the two-second pause between rounds; this tells "round over" apart from "round
    /// starting" while remainingTime is 0.
    /// </summary>
    private bool timerActive = false;

    public override Minigame.MinigameType minigameType
    {
        get
        {
            return MinigameType.PASS_IT;
        }
    }

    public float RemainingTime
    {
        get
        {
            return this.remainingTime;
        }
    }

    public int Score
    {
        get
        {
            return this.score;
        }
        set
        {
            this.score = value;
        }
    }

    public int CurrentRound
    {
        get { return currentRound; }
    }

    public override void Start()
    {
        base.Start();
        if (FindObjectOfType(typeof(Manager_Game)) != null)
        {
            standAlone = false;
        }
        // Sizes are taken from the screen once, at Start.
        timeRect = new Rect(Screen.width * 0.05f, Screen.height * 0.05f, Screen.width / 4, Screen.height / 10);
        scoreRect = new Rect(Screen.width * 0.75f, Screen.height * 0.05f, Screen.width / 4, Screen.height / 10);

        continueRect = new Rect(Screen.width * 0.05f, Screen.height * 0.55f, Screen.width / 4, Screen.height / 10);
        quitRect = new Rect(Screen.width * 0.7f, Screen.height * 0.55f, Screen.width / 4, Screen.height / 10);
        roundLabelRect = new Rect(0, 0, Screen.width, Screen.height);
    }

    private void Update()
    {
        // Clamped at zero, so the time-out checks can use <= 0 safely.
        this.remainingTime = Mathf.Max(this.remainingTime - Time.deltaTime, 0.0f);
        if (!standAlone)
        {
            if (timerActive && this.remainingTime <= 0.0f)
            {
                EndGame();
            }
        }
        if (MiniGameState == miniGameStates.PLAYING)
        {
            analyticGameTime += Time.deltaTime;
        }
    }

    void OnGUI()
    {
        if (standAlone && gameActive)
        {
            GUI.Label(timeRect, "Time: " + Mathf.RoundToInt(this.remainingTime), timeLabelGUIStyle);
            GUI.Label(scoreRect, "Score: " + score, scoreLabelGUIStyle);

            // Note, standalone display options
            if (timerActive && this.remainingTime <= 0.0f)
            {
                // Once the round limit is reached, the game ends before the buttons can start
                // another round.
                if (currentRound >= maxRounds)
                    EndGame();
                if (GUI.Button(continueRect, "Keep Going"))
                {
                    StartCoroutine(StartRoundCoroutine());
                }
                if (GUI.Button(quitRect, "Quit"))
                {
                    EndGame();
                }

            }
            else if (!timerActive && this.remainingTime <= 0.0f)
            {
                GUI.Label(roundLabelRect, "Round " + currentRound, roundLabelGUIStyle);
            }
        }
    }

    IEnumerator StartRoundCoroutine()
    {
        ++currentRound;
        timerActive = false;
        // The pause uses scaled time, so it stretches if Time.timeScale is lowered.
        yield return new WaitForSeconds(2.0f);
        this.remainingTime = maxRemainingTime;
        timerActive = true;
        miniGameState = Minigame.miniGameStates.PLAYING;
    }

    void EndGame()
    {
        // The POSTGAME check makes repeat calls do nothing, so the analytics event is logged once
        // even though OnGUI can call this on many frames.
        if (miniGameState == miniGameStates.POSTGAME)
            return;

        GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, "Complete MINIGAME", minigameType.ToString(), GetScore());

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

    }

    public override void OnCallback(int callback)
    {

    }

    public override string statBoostCatagory
    {
        get
        {
            return "Blocking";
        }
    }

    public override MinigameReward GetRewards()
    {
        int stat_gain = 0;
        // Score tiers map to stat gains of 0 to 6; e.g. a score of 10 gives 2, and scores below 3
        // give 0.
        if (score >= 3 && score <= 7)       { stat_gain = 1; }
        else if (score >= 8 && score <= 14) { stat_gain = 2; }
        else if (score >= 15 && score <= 21) { stat_gain = 3; }	// +3
        else if (score >= 22 && score <= 29) { stat_gain = 4; }	// +4
        else if (score >= 30)                { stat_gain = 6; }	// +6

        // Coins are 20 per point, e.g. 10 points give 200; the stat gain goes in the fourth slot,
        // unlike the runner's third.
        return new MinigameReward(0, score * 20, 0, stat_gain, 0, 0); 
    }

    public override MinigameStat[] GetStats()
    {
        MinigameStat[] stats = new MinigameStat[5];
        stats[0] = new MinigameStat("Balls Thrown", stat_shots);
        stats[1] = new MinigameStat("1 Point Score", stat_1point);
        stats[2] = new MinigameStat("2 Point Score", stat_2point);
        stats[3] = new MinigameStat("3 Point Score", stat_3point);
        // Misses are throws minus scored baskets, e.g. 10 shots with 3, 2 and 1 scored gives 4.
        stats[4] = new MinigameStat("Misses", stat_shots - (stat_1point+stat_2point+stat_3point));

        return stats;
    }
}
