/*
 * Runs an endless hallway run that ends when the player hits an obstacle. With no Manager_Game in
 * the scene it starts itself and draws its own HUD and game-over buttons; otherwise it waits for
 * StartMinigame. Obstacle and coin events come in through HitObstacle and ScoreCoin. HitObstacle
 * starts a five-second end timer in Update, which then switches to POSTGAME. The score is the
 * distance run, and the rewards are built from it.
 */
using UnityEngine;

public class Minigame_Runner : Minigame
{
    public RunnerController player;
    public TubeScroller tube;
    /// <summary>
    /// Seconds spent in PLAYING, reset by StartMinigame and Reset, shown in the HUD and returned by
    /// GetTime.
    /// </summary>
    float gameTime;

    public override Minigame.MinigameType minigameType
    {
        get
        {
            return MinigameType.HALLWAY_RUNNER;
        }
    }

    public GameObject world;

    /// <summary>
    /// Set by HitObstacle; while true, Update counts endGameTimer up to 5 seconds before moving to
    /// POSTGAME.
    /// </summary>
    bool endGame = false;
    float endGameTimer = 0.0f;

    public Rect guiArea = new Rect(0.0f, 0.0f, 512.0f, 512.0f);
    public Rect timeArea = new Rect(0.0f, 0.0f, 256.0f, 32.0f);
    public Rect distanceArea = new Rect(0.0f, 0.0f, 256.0f, 32.0f);
    public Rect coinsArea = new Rect(0.0f, 0.0f, 256.0f, 32.0f);
    Rect reportArea = new Rect(0.0f, 0.0f, 256.0f, 32.0f);
    Rect button0Area = new Rect(0.0f, 0.0f, 80.0f, 32.0f);
    Rect button1Area = new Rect(0.0f, 0.0f, 80.0f, 32.0f);

    /// <summary>
    /// Stays true only when no Manager_Game exists at Start; OnGUI draws nothing otherwise.
    /// </summary>
    bool standalone = true;

    public override void Start()
    {
        base.Start();
        StartupLogic();
        if (FindObjectOfType(typeof(Manager_Game)) != null)
        {
            standalone = false;
        }
        else
        {
            StartMinigame();
        }
    }

    /// <summary>
    /// Disables the tube and the player so nothing moves before StartMinigame enables them; the
    /// reward object created here is where ScoreCoin counts coins.
    /// </summary>
    private void StartupLogic()
    {
        reward = new MinigameReward(0, 0, 0, 0, 0, 0);
        tube.enabled = false;
        player.enabled = false;
    }

    /// <summary>
    /// Restarts a run after "Keep Going": every RunnerObstacleControl in the scene, the tube and
    /// the player are reset, the world rotation is cleared and the coin count is zeroed, but the
    /// reward object is kept.
    /// </summary>
    void Reset()
    {
        Object[] obstacles = FindSceneObjectsOfType(typeof(RunnerObstacleControl));
        foreach(RunnerObstacleControl obstacle in obstacles)
        {
            obstacle.Reset();
        }
        tube.Reset();
        tube.enabled = true;
        player.Reset();

        world.transform.localRotation = Quaternion.identity;
        Time.timeScale = 1.0f;
        gameTime = 0.0f;
        reward.Reward_coin = 0;
        endGame = false;
        endGameTimer = 0.0f;
        miniGameState = Minigame.miniGameStates.PLAYING;
    }

    void Update()
    {

        if (endGame)
        {
            // The timer stops once it reaches 5, so POSTGAME is set only once per end and is not
            // set again on later frames.
            if (endGameTimer < 5.0f)
            {
                endGameTimer += Time.deltaTime;
                if (endGameTimer >= 5.0f)
                {
                    miniGameState = Minigame.miniGameStates.POSTGAME;
                }
            }
        }

        switch(miniGameState)
        {
            case(miniGameStates.PLAYING):
                analyticGameTime += Time.deltaTime;
                gameTime += Time.deltaTime;
                break;
            case(miniGameStates.POSTGAME):
                break;
        }
    }

    public override void StartMinigame()
    {
        Time.timeScale = 1.0f;
        gameTime = 0.0f;
        miniGameState = Minigame.miniGameStates.PLAYING;
        tube.enabled = true;
        player.enabled = true;
        player.SwipedUp();
    }
    public override int GetScore()
    {
        return (int)(player.DistanceRun);
    }
    public override float GetTime()
    {
        return gameTime;
    }

    public override void OnCallback()
    {
    }

    public override void OnCallback(int playerChoice)
    {

    }

    public override string statBoostCatagory
    {
        get
        {
            return "Ball Handling";
        }
    }

    public override MinigameReward GetRewards()
    {
        int score = GetScore();
        int stat_gain = 0;
        // Distance tiers give stat gains of 0 to 6, e.g. a score of 300 falls in 251–375 and gives
        // 2; scores up to 100 give 0.
        if (score >= 101 && score <= 250) { stat_gain = 1; }
        else if (score >= 251 && score <= 375) { stat_gain = 2; }
        else if (score >= 376 && score <= 600) { stat_gain = 3; }
        else if (score >= 601 && score <= 900) { stat_gain = 4; }
        else if (score >= 901)                 { stat_gain = 6; }
        // Coins awarded are distance plus coins picked up, e.g. 300 distance and 12 coins give
        // 312.
        return new Minigame.MinigameReward(0, GetScore() + reward.Reward_coin, stat_gain, 0, 0, 0);
    }

    public override Minigame.MinigameStat[] GetStats()
    {
        Minigame.MinigameStat[] stats = new Minigame.MinigameStat[3];
        stats[0] = new Minigame.MinigameStat("Time", (int)GetTime());
        stats[1] = new Minigame.MinigameStat("Distance Run", (int)player.DistanceRun);
        stats[2] = new Minigame.MinigameStat("Coins Picked Up", reward.Reward_coin);

        return stats;
    }

    public override bool GetWin()
    {
        return true;
    }

    void OnGUI()
    {
        if (standalone)
        {
            GUI.BeginGroup(guiArea);

            // The cast is applied before the division, so 125 seconds shows as "2:5", with no zero
            // padding on the seconds.
            GUI.Label(timeArea, "Time: " + (int)gameTime / 60 + ":" + (int)gameTime % 60);
            if (player != null)
            {
                GUI.Label(distanceArea, "Distance: " + (int)player.DistanceRun);
            }
            if (reward != null)
            {
                GUI.Label(coinsArea, "Coins: " + reward.Reward_coin);
            }
            GUI.EndGroup();

            switch (miniGameState)
            {
                case (Minigame.miniGameStates.PREGAME):
                    break;

                case (Minigame.miniGameStates.POSTGAME):
                    // Positions are recomputed every frame from the screen size, placing the two
                    // buttons 40 pixels below the "Game Over!" label.
                    reportArea.x = Screen.width * 0.5f - 30.0f;
                    reportArea.y = Screen.height * 0.5f;
                    button0Area.x = Screen.width * 0.4f;
                    button0Area.y = reportArea.y + 40.0f;
                    button1Area.x = Screen.width * 0.6f;
                    button1Area.y = button0Area.y;

                    GUI.Label(reportArea, "Game Over!");
                    if (GUI.Button(button0Area, "Keep Going"))
                    {
                        Reset();
                    }
                    if (GUI.Button(button1Area, "Quit"))
                    {
                        OnMinigameComplete();
                    }
                    break;

                default:
                    break;
            }
        }

    }

    public void ScoreCoin()
    {
        reward.Reward_coin++;
    }

    /// <summary>
    /// Disabling the tube first stops scrolling; endGame then starts the countdown in Update rather
    /// than ending the run at once.
    /// </summary>
    public void HitObstacle(RunnerObstacle o)
    {
        tube.enabled = false;
        player.HitObstacle(o);
        endGame = true;
    }

}
