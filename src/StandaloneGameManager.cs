/*
 * Serves as the game's central manager: Awake publishes the object as the static Instance,
 * restores the saved court, totals and music setting from PlayerPrefs, and Start then applies the
 * first level. Court switching is the main path: SetCurrentLevel stores the level, its number and
 * its mode, then SetCurrentCourt shows one court's root, goal trigger, shot or splash points and
 * extra objects, sets its variant and camera offset, picks its music track, moves the player and
 * saves the court. During play, ShotTaken hands the shot to the player, and scoring comes back
 * through ShotMade, which counts made shots, adds timer bonuses and ends the game through
 * ThreePointMinigameScript. The id stored by SetPowerUpActive decides which prefab
 * SetupPlayerPowerUpBall gives the player as the money ball. UpdateSaveStats writes the running
 * totals back to PlayerPrefs.
 */
using UnityEngine;
using static Manager_Game;

/// <summary>
/// Holds court selection, music, saved player stats, the active power-up and the win and lose
/// checks for the standalone game.
/// </summary>
public class StandaloneGameManager : MonoBehaviour
{
    public const string mainGameScene = "ThreePointMinigame_Standalone";
    public int gamesBetweenAds = 3;

    public AudioClip[] musicTracks;
    public AudioSource musicSource;
    public UnityEngine.UI.Toggle musicToggle;

    private LevelManager.GameModes _currentMode;
    public const float shotPercentageToHit = 0.8900001f;
    public const float shotPercentageToHitPerfect = 0.96500003f;

    /// <summary>
    /// Null until SetCurrentLevel runs. GetCurrentCourt and GetCurrentGoalTrigger fall back to
    /// HighSchool while it is null, but ShotMade, CheckWinCondition and shotsToWin read its fields,
    /// so a level must be set before they are called.
    /// </summary>
    private LevelManager.LevelInfo _currentLevel = null;
    private int _currentLevelNum = 0;

    /// <summary>
    /// Set in Awake, so Instance returns null to any caller that runs before this object has
    /// awoken.
    /// </summary>
    private static StandaloneGameManager _instance = null;

    public PhatRobit.SimpleRpgCamera simpleRPGCamera;
    public HOTweenComponent mainCameraTween;

    public ThreePointMinigameScript threePointMgr = null;

    /// <summary>
    /// After SetCurrentCourt, exactly one of these roots is active, matching the chosen court.
    /// </summary>
    public GameObject rootCourtHighSchool, rootCourtPro, rootCourtCollege;
    public GameObject basketStarFX;
    public GameObject goalTriggerHighSchool, goalTriggerPro, goalTriggerCollege;
    /// <summary>
    /// Each variant component receives a court variant string and a hoop variant string read from
    /// PlayerPrefs keys per court.
    /// </summary>
    public CourtVariants variantHighSchool;
    public CourtVariants variantCollege;
    public CourtVariants variantProfessional;

    public Vector3 cameraOffsetHighSchool = new Vector3(0f, 0f, 0f);
    public Vector3 cameraOffsetCollege = new Vector3(0f, 0f, 0f);
    public Vector3 cameraOffsetProfessional = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Only the parent of element 0 is switched on and off, so every point in an array is expected
    /// to share that parent; each array must hold at least one element.
    /// </summary>
    public GameObject[] shootFromHighSchool;
    public GameObject[] shootFromPro;
    public GameObject[] shootFromCollege;
    public GameObject[] shootSplashHighSchool;
    public GameObject[] shootSplashPro;
    public GameObject[] shootSplashCollege;
    /// <summary>
    /// Extra objects per court: HideCourtObjects turns all of them off, and then only the chosen
    /// court's list is turned back on.
    /// </summary>
    public GameObject[] activeHighSchool;
    public GameObject[] activeCollege;
    public GameObject[] activePro;
    /// <summary>
    /// The player is moved to one of these on a court change; the Splash points are used when the
    /// current mode is SplashZone.
    /// </summary>
    public Transform startPointHighSchool = null;
    public Transform startPointCollege = null;
    public Transform startPointPro = null;
    public Transform startPointHighSchoolSplash = null;
    public Transform startPointCollegeSplash = null;
    public Transform startPointProSplash = null;
    public PlayerScript player = null;
    /// <summary>
    /// SetupPlayerPowerUpBall picks one of these by power-up id; the normal ball covers no id and
    /// unknown ids.
    /// </summary>
    public GameObject prefabBonusPointsBall = null;
    public GameObject prefabBonusTimeBall = null;
    public GameObject prefabBonusPerfectBall = null;
    public GameObject prefabNormalBall = null;
    public BallRack[] ballRacks;

    /// <summary>
    /// The total fields are loaded in Awake and written by UpdateSaveStats; gameShotsMade and
    /// gamePerfectShotsMade are raised by ShotMade, and nothing in this class resets them.
    /// </summary>
    [HideInInspector]
    public int  totalGamesPlayed = 0,
                gameShots = 0,
                gameShotsMade = 0,
                gamePerfectShotsMade = 0,
                lastGameTime = 0,
                totalShotsTaken = 0,
                totalShotsMade = 0,
                totalPerfectShotsMade = 0,
                totalTimePlayed = 0,
                streetCredPoints = 0,
                fans = 0;

    private static bool _initOneSignal = false;

    public static StandaloneGameManager Instance
    {
        get { return _instance; }
    }
    public LevelManager.GameModes currentMode
    {
        get { return _currentMode; }
    }
    public LevelManager.LevelInfo currentLevel
    {
        get { return _currentLevel; }
    }
    public int currentLevelNum
    {
        get { return _currentLevelNum; }
    }

    /// <summary>
    /// SetCurrentCourt runs here before any level is set, so _currentMode still holds its default
    /// value, and that default decides whether the splash or the regular shot points are shown at
    /// startup.
    /// </summary>
    void Awake()
    {
        // The most recent Awake wins the static instance; no duplicate check is made.
        _instance = this;

        int startCourt = PlayerPrefs.GetInt("CurrentCourt", 0);
        // Any saved value outside the three known courts falls back to HighSchool.
        if (startCourt != (int)Manager_Game.Environment.HighSchool && startCourt != (int)Manager_Game.Environment.Professional && startCourt != (int)Manager_Game.Environment.College)
        {
            startCourt = (int)Manager_Game.Environment.HighSchool;
        }
        SetCurrentCourt((Manager_Game.Environment)startCourt);

        // Each key defaults to zero, so a first launch starts every total at zero.
        totalGamesPlayed = PlayerPrefs.GetInt("GamesPlayed", 0);
        totalShotsTaken = PlayerPrefs.GetInt("ShotsTaken", 0);
        totalShotsMade = PlayerPrefs.GetInt("ShotsMade", 0);
        totalPerfectShotsMade = PlayerPrefs.GetInt("PerfectShotsMade", 0);
        totalTimePlayed = PlayerPrefs.GetInt("TimePlayed", 0);
        streetCredPoints = PlayerPrefs.GetInt("CredPoints", 0);
        fans = PlayerPrefs.GetInt("Fans", 0);

        // PlayMusic defaults to 1, so music is on unless a zero was saved.
        musicSource.enabled = (PlayerPrefs.GetInt("PlayMusic", 1) > 0);
        // The toggle is checked when music is off, so its state is the inverse of the music
        // setting.
        musicToggle.isOn = !musicSource.enabled;
    }

    /// <summary>
    /// The body is empty, so an opened notification changes no game state.
    /// </summary>
    public static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        
    }

    /// <summary>
    /// Powerups
    /// </summary>
    private string _activePowerUpID;

    /// <summary>
    /// Returns the raw id: null before SetPowerUpActive is first called, and empty after an unknown
    /// id.
    /// </summary>
    public string getActivePowerUp
    {
        get { return _activePowerUpID; }
    }

    /// <summary>
    /// For example, "Balls.BonusTime" contains ".Bonus" and "Balls.PerfectShot" contains
    /// ".Perfect", so both return true; a null id returns false without calling Contains.
    /// </summary>
    public bool activePowerUp
    {
        // Only ids containing ".Bonus" or ".Perfect" count as an active power-up; an empty id
        // means none.
        get { return !string.IsNullOrEmpty(_activePowerUpID) && (_activePowerUpID.Contains(".Bonus") || _activePowerUpID.Contains(".Perfect")); }
    }

    /// <summary>
    /// A null id matches no case in a string switch and falls to default, so it yields an empty
    /// name, just as an unknown id does.
    /// </summary>
    public string GetPowerUpsActiveName()
    {
        switch (_activePowerUpID)
        {
            case "Balls.BonusPoints":
                return "Bonus Points";
            case "Balls.BonusTime":
                return "Bonus Time";
            case "Balls.PerfectShot":
                return "Perfect Shot";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Unknown ids clear the power-up to an empty string rather than keeping the old one.
    /// </summary>
    public void SetPowerUpActive(string id)
    {
        // The three known ids are stored exactly as passed, and these same strings are the ones
        // the other power-up switches match.
        switch (id)
        {
            case "Balls.BonusPoints":
                _activePowerUpID = id;
                break;
            case "Balls.BonusTime":
                _activePowerUpID = id;
                break;
            case "Balls.PerfectShot":
                _activePowerUpID = id;
                break;
            default:
                _activePowerUpID = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Every ball rack must be refreshed after the money ball changes, or racks keep showing the
    /// previous ball.
    /// </summary>
    public void SetupPlayerPowerUpBall()
    {
        // A null or empty id falls to default, so the player gets the normal ball.
        switch (_activePowerUpID)
        {
            case "Balls.BonusPoints":
                player.moneyBall = prefabBonusPointsBall;
                break;
            case "Balls.BonusTime":
                player.moneyBall = prefabBonusTimeBall;
                break;
            case "Balls.PerfectShot":
                player.moneyBall = prefabBonusPerfectBall;
                break;
            default:
                player.moneyBall = prefabNormalBall;
                break;
        }

        foreach (BallRack rack in ballRacks)
        {
            rack.UpdatePowerBall(player.moneyBall);
        }
    }

    /// <summary>
    /// Example: with 10 points and a delta of -15, the sum is -5, which is clamped to 0, and 0 is
    /// both saved and returned.
    /// </summary>
    public int UpdatePoints(int delta)
    {
        // Points never drop below zero and are written to prefs on every change, but not flushed
        // with Save.
        streetCredPoints += delta;
        if (streetCredPoints < 0)
        {
            streetCredPoints = 0;
        }
        PlayerPrefs.SetInt("CredPoints", streetCredPoints);
        return streetCredPoints;
    }

    void Start()
    {
        // Level 0 is applied in Start, after Awake has already set the court from saved prefs, so
        // this court wins.
        SetCurrentLevel(LevelManager.instance.levels[0], 0);
    }

    /// <summary>
    /// Only the running totals are written; the per-game counters are not saved by this method.
    /// </summary>
    public void UpdateSaveStats()
    {
        PlayerPrefs.SetInt("GamesPlayed", totalGamesPlayed);
        PlayerPrefs.SetInt("ShotsTaken", totalShotsTaken);
        PlayerPrefs.SetInt("ShotsMade", totalShotsMade);
        PlayerPrefs.SetInt("PerfectShotsMade", totalPerfectShotsMade);
        PlayerPrefs.SetInt("TimePlayed", totalTimePlayed);
        PlayerPrefs.SetInt("CredPoints", streetCredPoints);
        PlayerPrefs.SetInt("Fans", fans);
        LevelManager.instance.SaveLevelBest();

        // Save flushes the values set above to disk.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Example: with shotsToWin 5 and four shots already made, a bonus points ball raises the count
    /// to 6, which meets the target and ends the game. If that same shot is perfect,
    /// gamePerfectShotsMade still rises but no bonus time is added.
    /// </summary>
    public void ShotMade(bool perfectShot)
    {
        gameShotsMade++;

        bool endGame = false;

        // A bonus time ball adds double the level's bonus time; a bonus points ball counts as two
        // made shots.
        if (activeBall != null && activeBall.name == "Balls.BonusTime")
        {
            ThreePointMinigameScript.instance.AddTimer(_currentLevel.bonusTime*2);
         
        }
        else if (activeBall != null && activeBall.name == "Balls.BonusPoints")
        {
            gameShotsMade++;
        }

        // The end is triggered only once: if the game has already ended, a further made shot does
        // not call EndGame again.
        if(gameShotsMade >= _currentLevel.shotsToWin && !ThreePointMinigameScript.instance.IsGameEnded())
        {
            endGame = true;
        }
        // The perfect count rises even after the game has ended; only the timer bonus is held
        // back.
        if (perfectShot)
        {
            gamePerfectShotsMade++;

            // Perfect shots add bonus time only when this shot does not end the game.
            if (!endGame && !ThreePointMinigameScript.instance.IsGameEnded())
            {
                ThreePointMinigameScript.instance.AddTimer(_currentLevel.bonusTime);
            }
        }

        if (endGame)
        {
            ThreePointMinigameScript.instance.EndGame();
        }

        // Clears the active ball so the next shot's ball type is not read again.
        _activeBall = null;
    }

    /// <summary>
    /// Set by other scripts through activeBall. It is read by ShotMade and WaitingOnBall, and
    /// ShotMade clears it after each made shot.
    /// </summary>
    private GameObject _activeBall;
    public GameObject activeBall
    {
        get { return _activeBall; }
        set { _activeBall = value; }
    }

    /// <summary>
    /// With no ball in play, callers are told not to wait. Otherwise the ball is expected to carry
    /// a Rigidbody, whose speed decides the answer.
    /// </summary>
    public bool WaitingOnBall()
    {
        if (_activeBall == null)
        {
            return false;
        }
        // A ball moving faster than 1 unit per second is still considered in play.
        return (_activeBall.GetComponent<Rigidbody>().velocity.magnitude > 1f);
    }

    /// <summary>
    /// Uses the same comparison as ShotMade but neither ends the game nor checks whether it has
    /// already ended.
    /// </summary>
    public bool CheckWinCondition()
    {
        return ( gameShotsMade >= _currentLevel.shotsToWin );
    }

    /// <summary>
    /// Reads the current level directly, so it needs a level to be set.
    /// </summary>
    public int shotsToWin
    {
        get { return _currentLevel.shotsToWin; }
    }

    public bool CheckEndGameConditionsOnMiss()
    {
        // Only MakeAllShots ends the game on a miss; other modes ignore misses.
        switch(_currentMode) 
        {
            case LevelManager.GameModes.MakeAllShots:
                ThreePointMinigameScript.instance.EndGame();
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the level's court type, or HighSchool while no level is set.
    /// </summary>
    public Environment GetCurrentCourt()
    {
        return (_currentLevel != null ? _currentLevel.courtType : Environment.HighSchool);
    }

    /// <summary>
    /// The mode is stored before SetCurrentCourt is called, so the splash-or-regular choice there
    /// uses the new level's mode rather than the previous one.
    /// </summary>
    public void SetCurrentLevel(LevelManager.LevelInfo level, int levelNum)
    {
        _currentLevel = level;
        _currentLevelNum = levelNum;
        _currentMode = _currentLevel.levelMode;

        SetCurrentCourt(_currentLevel.courtType);
    }

    /// <summary>
    /// The value is stored without PlayerPrefs.Save, and the method only enables or disables the
    /// source; choosing a track and calling Play happen in SetCurrentCourt.
    /// </summary>
    public void EnableMusic(bool enable)
    {
        PlayerPrefs.SetInt("PlayMusic", (enable?1:0));
        musicSource.enabled = enable;
    }

    /// <summary>
    /// Because the toggle is inverted, isOn true calls EnableMusic(false) and turns music off.
    /// </summary>
    public void CheckToggleMusicState()
    {
        EnableMusic(!musicToggle.isOn);
    }

    /// <summary>
    /// Previews a court without touching music, player position, splash points or saved court.
    /// </summary>
    public void SetCurrentCourtTease(Environment newCourt, string courtVariant)
    {
        // An Environment value outside the three courts leaves every root and goal trigger off
        // here, because no switch case below turns anything back on; SetCurrentCourt, by contrast,
        // maps such values to HighSchool.
        rootCourtHighSchool.SetActive((newCourt == Environment.HighSchool));
        rootCourtPro.SetActive((newCourt == Environment.Professional));
        rootCourtCollege.SetActive((newCourt == Environment.College));

        goalTriggerHighSchool.SetActive((newCourt == Environment.HighSchool));
        goalTriggerPro.SetActive((newCourt == Environment.Professional));
        goalTriggerCollege.SetActive((newCourt == Environment.College));

        // All shot point groups are hidden, and only the chosen court's group is shown again
        // below; each shootFrom array must have at least one element.
        shootFromHighSchool[0].transform.parent.gameObject.SetActive(false);
        shootFromPro[0].transform.parent.gameObject.SetActive(false);
        shootFromCollege[0].transform.parent.gameObject.SetActive(false);

        HideCourtObjects();

        // Regular shot points are used even when the mode is SplashZone; the court variant comes
        // from the caller, while the hoop variant is still read from PlayerPrefs.
        switch (newCourt)
        {
            case Environment.HighSchool:
                {
                    // Setup regular shots
                    threePointMgr.shootPoints = shootFromHighSchool;
                    shootFromHighSchool[0].transform.parent.gameObject.SetActive(true);

                    variantHighSchool.SetPlayerCourtVariant(courtVariant, PlayerPrefs.GetString("VariantHoopHighSchool"));
                    simpleRPGCamera.targetOffset = cameraOffsetHighSchool;
                    foreach (GameObject courtObject in activeHighSchool)
                    {
                        courtObject.SetActive(true);
                    }
                }
                break;
            case Environment.College:
                {
                    // Setup regular shots
                    threePointMgr.shootPoints = shootFromCollege;
                    shootFromCollege[0].transform.parent.gameObject.SetActive(true);

                    variantCollege.SetPlayerCourtVariant(courtVariant, PlayerPrefs.GetString("VariantHoopCollege"));
                    simpleRPGCamera.targetOffset = cameraOffsetCollege;
                    foreach (GameObject courtObject in activeCollege)
                    {
                        courtObject.SetActive(true);
                    }
                }
                break;
            case Environment.Professional:
                {
                    // Setup regular shots
                    threePointMgr.shootPoints = shootFromPro;
                    shootFromPro[0].transform.parent.gameObject.SetActive(true);

                    variantProfessional.SetPlayerCourtVariant(courtVariant, PlayerPrefs.GetString("VariantHoopPro"));
                    simpleRPGCamera.targetOffset = cameraOffsetProfessional;
                    foreach (GameObject courtObject in activePro)
                    {
                        courtObject.SetActive(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Turns off the extra objects of every court.
    /// </summary>
    private void HideCourtObjects()
    {
        foreach (GameObject courtObject in activeHighSchool)
        {
            courtObject.SetActive(false);
        }

        foreach (GameObject courtObject in activeCollege)
        {
            courtObject.SetActive(false);
        }

        foreach (GameObject courtObject in activePro)
        {
            courtObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turns off every court's objects first, then enables only the chosen one, so switching courts
    /// never leaves two active.
    /// </summary>
    public void SetCurrentCourt(Environment newCourt)
    {
        // Values arrive as casts from saved ints in Awake or as a level's courtType; anything
        // unknown becomes HighSchool, so the switch below always matches a case.
        if (newCourt != Environment.HighSchool && newCourt != Environment.Professional && newCourt != Environment.College)
        {
            newCourt = Environment.HighSchool;
        }

        rootCourtHighSchool.SetActive((newCourt == Environment.HighSchool));
        rootCourtCollege.SetActive((newCourt == Environment.College));
        rootCourtPro.SetActive((newCourt == Environment.Professional));

        goalTriggerHighSchool.SetActive((newCourt == Environment.HighSchool));
        goalTriggerCollege.SetActive((newCourt == Environment.College));
        goalTriggerPro.SetActive((newCourt == Environment.Professional));

        shootFromHighSchool[0].transform.parent.gameObject.SetActive(false);
        shootFromCollege[0].transform.parent.gameObject.SetActive(false);
        shootFromPro[0].transform.parent.gameObject.SetActive(false);

        // The splash groups are hidden as well, so a court change from SplashZone to a regular
        // mode leaves no splash points showing.
        shootSplashHighSchool[0].transform.parent.gameObject.SetActive(false);
        shootSplashCollege[0].transform.parent.gameObject.SetActive(false);
        shootSplashPro[0].transform.parent.gameObject.SetActive(false);

        HideCourtObjects();

        // Reads the stored preference instead of the toggle, so the latest EnableMusic call
        // decides whether a track may start.
        bool musicOn = PlayerPrefs.GetInt("PlayMusic", 1) > 0;
        musicSource.enabled = musicOn;

        AudioClip newTrack = null;

        // Example: if the HighSchool track is already the clip and is playing, newTrack stays null
        // and playback carries on; if another court's track was playing, newTrack becomes
        // musicTracks[0] and is started below. musicTracks must hold at least three clips.
        switch (newCourt)
        {
            case Environment.HighSchool:
                {
                    // The track restarts only when a different clip is needed or playback stopped,
                    // so reselecting the same court keeps music running.
                    if (musicOn && (musicSource.clip != musicTracks[0] || !musicSource.isPlaying))
                    {
                        newTrack = musicTracks[0];
                    }

                    // Uses the mode from the current level, so SetCurrentLevel must set the mode
                    // before calling this.
                    if (_currentMode == LevelManager.GameModes.SplashZone) {
                        threePointMgr.shootPoints = shootSplashHighSchool;
                        shootSplashHighSchool[0].transform.parent.gameObject.SetActive(true);
                        player.transform.position = startPointHighSchoolSplash.position;
                    } else {
                        threePointMgr.shootPoints = shootFromHighSchool;
                        shootFromHighSchool[0].transform.parent.gameObject.SetActive(true);
                        player.transform.position = startPointHighSchool.position;
                    }

                    variantHighSchool.SetPlayerCourtVariant(PlayerPrefs.GetString("VariantCourtHighSchool"), PlayerPrefs.GetString("VariantHoopHighSchool"));
                    simpleRPGCamera.targetOffset = cameraOffsetHighSchool;
                    foreach (GameObject courtObject in activeHighSchool)
                    {
                        courtObject.SetActive(true);
                    }
                    // Moves the star effect onto the chosen court's goal trigger so it plays at
                    // the active hoop.
                    basketStarFX.transform.position = goalTriggerHighSchool.transform.position;
                }
                break;
            case Environment.College:
                {
                    if (musicOn && (musicSource.clip != musicTracks[1] || !musicSource.isPlaying))
                    {
                        newTrack = musicTracks[1];
                    }

                    if (_currentMode == LevelManager.GameModes.SplashZone) {
                        threePointMgr.shootPoints = shootSplashCollege;
                        shootSplashCollege[0].transform.parent.gameObject.SetActive(true);
                        player.transform.position = startPointCollegeSplash.position;
                    } else {
                        threePointMgr.shootPoints = shootFromCollege;
                        shootFromCollege[0].transform.parent.gameObject.SetActive(true);
                        player.transform.position = startPointCollege.position;
                    }

                    variantCollege.SetPlayerCourtVariant(PlayerPrefs.GetString("VariantCourtCollege"), PlayerPrefs.GetString("VariantHoopCollege"));
                    simpleRPGCamera.targetOffset = cameraOffsetCollege;
                    foreach (GameObject courtObject in activeCollege)
                    {
                        courtObject.SetActive(true);
                    }
                    basketStarFX.transform.position = goalTriggerCollege.transform.position;
                }
                break;
            case Environment.Professional:
                {
                    if (musicOn && (musicSource.clip != musicTracks[2] || !musicSource.isPlaying))
                    {
                        newTrack = musicTracks[2];
                    }

                    if (_currentMode == LevelManager.GameModes.SplashZone) {
                        threePointMgr.shootPoints = shootSplashPro;
                        shootSplashPro[0].transform.parent.gameObject.SetActive(true);
                        player.transform.position = startPointProSplash.position;
                    } else {
                        threePointMgr.shootPoints = shootFromPro;
                        shootFromPro[0].transform.parent.gameObject.SetActive(true);
                        player.transform.position = startPointPro.position;
                    }

                    variantProfessional.SetPlayerCourtVariant(PlayerPrefs.GetString("VariantCourtPro"), PlayerPrefs.GetString("VariantHoopPro"));
                    simpleRPGCamera.targetOffset = cameraOffsetProfessional;
                    foreach (GameObject courtObject in activePro)
                    {
                        courtObject.SetActive(true);
                    }
                    basketStarFX.transform.position = goalTriggerPro.transform.position;
                }
                break;
        }

        // With music off, newTrack stays null and the source was already disabled above, so
        // nothing plays.
        if (null != newTrack && musicOn)
        {
            musicSource.enabled = true;
            musicSource.clip = newTrack;
            musicSource.Play();
        }

        // The court written here is read back by Awake on the next launch.
        PlayerPrefs.SetInt("CurrentCourt", (int)newCourt);
    }

    /// <summary>
    /// Passing false hands the camera back to the tweens, which are re-enabled and played forward;
    /// MoveToTarget is still called in both cases.
    /// </summary>
    public void EnableLookAtPlayer(bool on)
    {
        simpleRPGCamera.enabled = on;
        // Camera follow and the scripted camera tween are kept mutually exclusive.
        SetMainCameraTween(!on);

        simpleRPGCamera.MoveToTarget();
    }

    /// <summary>
    /// Any court value outside the three cases falls through to the HighSchool trigger.
    /// </summary>
    public GameObject GetCurrentGoalTrigger()
    {
        // With no level set, HighSchool is used.
        Environment currentCourt = (_currentLevel != null ? _currentLevel.courtType : Environment.HighSchool);

        switch (currentCourt)
        {
            case Environment.HighSchool:
                return goalTriggerHighSchool;
            case Environment.Professional:
                return goalTriggerPro;
            case Environment.College:
                return goalTriggerCollege;
        }

        return goalTriggerHighSchool;
    }

    /// <summary>
    /// Expects a ThreePointNetTrigger on the current goal trigger and switches only its blockShot
    /// component on or off.
    /// </summary>
    public void BlockCurrentShot(bool enable)
    {
        GameObject goalTrigger = GetCurrentGoalTrigger();

        ThreePointNetTrigger netTrigger = goalTrigger.GetComponent<ThreePointNetTrigger>();
        netTrigger.blockShot.enabled = enable;
    }

    public void StoreButtonPressed()
    {
        NewUI.instance.ShowStore();
    }

    /// <summary>
    /// Enabling plays each tweener forward again, and disabling only turns it off; the direction
    /// and position of a tween are not reset.
    /// </summary>
    public void SetMainCameraTween(bool enable)
    {
        // Tweens may contain null entries, which are skipped.
        foreach (Holoville.HOTween.Tweener tweener in mainCameraTween.generatedTweeners)
        {
            if(tweener == null)
            {
                continue;
            }
            if (enable)
            {
                tweener.enabled = true;
                tweener.PlayForward();
            }
            else
            {
                tweener.enabled = false;
            }
        }
    }

    /// <summary>
    /// Passes the player's own flag straight through; this class adds no conditions of its own.
    /// </summary>
    public bool canShoot
    {
        get { return player.canShoot; }
    }

    /// <summary>
    /// The percent is forwarded unchanged; no range is checked here.
    /// </summary>
    public void ShotTaken(float percent)
    {
        player.StartShot(percent);
    }
}
