/*
 * Runs the rounds, timer and score display for the tip-off minigame. StartMinigame, or Start when
 * no Manager_Game exists, begins a round: a two-second "Round N" label, then the timer is refilled
 * and the state is set to PLAYING. Update counts the timer down to zero. OnGUI then offers Keep
 * Going, which starts the next round, or Quit, and the game ends by itself once maxRounds rounds
 * have been played. TipOff_Object raises or lowers Score, which also shows a hit message for
 * hitMessageResetTime seconds.
 */
using UnityEngine;
using System.Collections;

public class TipOff_GUIManager : Minigame
{
    public float maxRemainingTime = 60f;
    public int maxRounds = 12;
    public GUIStyle roundLabelGUIStyle;
    public GUIStyle timeLabelGUIStyle;
    public GUIStyle scoreLabelGUIStyle;
    public GUIStyle continueGUIStyle;
    public GUIStyle quitGUIStyle;

    public GUIStyle hitMessageGUIStyle;

    float remainingTime;
    int currentRound;

    //hit messages
    float hitMessageTimer;
    float hitMessageResetTime = 1f;
    int score;
    string hitMessage;
    string goodHitMessage = "Good!", badHitMessage = "No Good!";

    Rect timeRect;
    Rect scoreRect;
    Rect hitMessageRect;
    Rect roundLabelRect;
    Rect continueRect;
    Rect quitRect;

    bool timerActive;

    bool gameActive = true;

    public override MinigameType minigameType { get { return Minigame.MinigameType.TIPOFF; } }
    public float RemainingTime { get { return remainingTime; } }

    public int Score
    {
        get { return score; }
        // The message follows the sign of the new total, not of the change: going from 5 to -5
        // shows "No Good!", and going from 20 to 10 shows "Good!".
        set { score = value; hitMessage = value < 0 ? badHitMessage : goodHitMessage; hitMessageTimer = hitMessageResetTime; }
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        // Rects are fractions of the screen size at Start; for example, at 1920x1080 the time
        // label sits at (96,54) and is 480x108.
        timeRect = new Rect(Screen.width * .05f, Screen.height * .05f, Screen.width / 4, Screen.height / 10);
        scoreRect = new Rect(Screen.width * .75f, Screen.height * .05f, Screen.width / 4, Screen.height / 10);

        hitMessageRect = new Rect(0, 0, Screen.width, Screen.height);

        continueRect = new Rect(Screen.width * .05f, Screen.height * .55f, Screen.width / 4, Screen.height / 10);
        quitRect = new Rect(Screen.width * .7f, Screen.height * .55f, Screen.width / 4, Screen.height / 10);

        roundLabelRect = new Rect(0, 0, Screen.width, Screen.height);

        // Inside the main game the minigame frame starts the first round through StartMinigame.
        if (FindObjectOfType(typeof(Manager_Game)) == null)
            StartMinigame();
    }

    void OnGUI()
    {
        if (gameActive)
        {
            GUI.Label(timeRect, "Time: " + Mathf.RoundToInt(remainingTime), timeLabelGUIStyle);
            GUI.Label(scoreRect, "Score: " + score, scoreLabelGUIStyle);

            // Both branches need remainingTime at zero; timerActive tells the end of a round
            // (buttons) apart from the two-second pause before one (round label).
            if (timerActive && remainingTime <= 0)
            {
                if (currentRound >= maxRounds)
                {
                    // EndGame clears gameActive, so from the next OnGUI call on, only the hit
                    // message is drawn.
                    EndGame();
                }

                if (GUI.Button(continueRect, "Keep Going"))
                {
                    StartCoroutine(StartRoundCoroutine());
                }

                if (GUI.Button(quitRect, "Quit"))
                {
                    EndGame();
                }
            }
            else if(!timerActive && remainingTime <= 0)
            {
                GUI.Label(roundLabelRect, "Round " + currentRound, roundLabelGUIStyle);
            }
        }

        if (hitMessageTimer > 0)
        {
            GUI.Label(hitMessageRect, hitMessage, hitMessageGUIStyle);
        }
    }

    // Update is called once per frame
    void Update()
    {
        remainingTime = Mathf.Max(remainingTime - Time.deltaTime, 0f);
        // Counted down here, once per frame, and not in OnGUI, which runs several times per frame.
        hitMessageTimer -= Time.deltaTime;
    }

    IEnumerator StartRoundCoroutine()
    {
        currentRound++;

        // Clearing timerActive first hides the buttons at once, so Keep Going cannot start another
        // round during the wait.
        timerActive = false;
        yield return new WaitForSeconds(2f);
        remainingTime = maxRemainingTime;
        timerActive = true;
        miniGameState = Minigame.miniGameStates.PLAYING;
    }

    void EndGame()
    {
        miniGameState = Minigame.miniGameStates.POSTGAME;
        gameActive = false;
    }

    public override void StartMinigame()
    {
        StartCoroutine(StartRoundCoroutine());
    }

    public override int GetScore()
    {
        return score;
    }

    public override bool GetWin()
    {
        return true;
    }

    public override void OnCallback(){}
    public override void OnCallback(int callback){}

    public override string statBoostCatagory
    {
        get
        {
            return "Blocking";
        }
    }
}
