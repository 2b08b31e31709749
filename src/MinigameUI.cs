/*
 * Drives the in-game minigame screen through a loading intro, a tutorial info panel, live play and
 * the results panel, all from Update. DisplayUIElement(true) resets the startup wheel, hides the
 * sub-panels, parks the info panel offscreen and starts loading minigameScene asynchronously.
 * Update fills the wheel over startupDuration. Once the wheel is full and loadingFG is disabled,
 * Update tweens the info panel in and then reveals sequenceWidgets one at a time. OnStartPress
 * sets currentGame and starts play. After that, Update mirrors the time and score, and opens
 * endPanel when the game reaches POSTGAME.
 */
using UnityEngine;

public class MinigameUI : UI_Element 
{
	public override UI_Element.UI_ElementTypes UI_ElementType
	{
		get{ return UI_Element.UI_ElementTypes.MINIGAME_UI;}
	}

    public GameObject gameplayUI;
    public GameObject loadingUI;
    public GameObject wheelUI;

    public UIFilledSprite[] mainWheelSprites;

    public UIFilledSprite loadingText;
    public LoadBarScript loadingFG;

    public GameObject infoPanel;
    public MinigameEndUI endPanel;
    /// <summary>
    /// Offset of the info panel's hidden position from its resting one: 800 units along x by
    /// default.
    /// </summary>
    public Vector3 tweenVec = new Vector3( 800, 0, 0 );
    public float tweenTime = 0.75f;
    public iTween.EaseType tweenType = iTween.EaseType.easeOutBack;
    /// <summary>
    /// Resting local position that the info panel tweens back to.
    /// </summary>
    private Vector3 infoStartPos;

    public GameObject startButton;

    public UILabel timeLabel;
    public UILabel scoreLabel;
    public StatStrip stats;

    public float startupDuration;
    public string minigameScene;

    private bool awaitingWebLoad;

    public GameObject pauseMenu;

    // Tutorial Panel Elements
    public UILabel[] tutorialLabels;
    public UITexture[] tutorialPics;

    public UILabel[] titleLabels;

    public UIWidget[] sequenceWidgets;
    public float sequenceDuration;
    /// <summary>
    /// Time between the reveals of successive sequence widgets.
    /// </summary>
    private float sequenceDelay;
    private float sequenceTimer;
    private int sequenceIndex;

    private Minigame currentGame;

    public AsyncOperation Async { get; set; }

	// Use this for initialization
	void Awake () 
    {
        // Captured before DisplayUIElement shifts the panel by tweenVec.
        infoStartPos = infoPanel.transform.localPosition;
	}

    void Start()
    {
        // sequenceDuration is split evenly across the widgets. For example, 2 s over 4 widgets
        // gives 0.5 s between reveals.
        sequenceDelay = sequenceDuration / sequenceWidgets.Length;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (awaitingWebLoad && Application.CanStreamedLevelBeLoaded(minigameScene))
        {
            awaitingWebLoad = false;
            Manager_Game.loadMinigame(Manager_Game.Minigame_Static);
        }

        // The first wheel sprite acts as the clock. Its fill grows by deltaTime/startupDuration
        // each frame; for example, 2 s at 60 fps adds about 0.0083 per frame. The other sprites
        // and the loading text copy its fill.
        if (mainWheelSprites[ 0 ].fillAmount < 1)
        {
            mainWheelSprites[ 0 ].fillAmount += Time.deltaTime / startupDuration;
            
            for (int i = 1; i < mainWheelSprites.Length; i++)
            {
                mainWheelSprites[ i ].fillAmount = mainWheelSprites[ 0 ].fillAmount;
            }

            loadingText.fillAmount = mainWheelSprites[ 0 ].fillAmount;
            // When the fill reaches 1, the loading text starts rotating.
            if (loadingText.fillAmount >= 1)
            {
                loadingText.gameObject.GetComponent<rotateAxis>().enabled = true;
            }
        }
        else if (loadingText.gameObject.active && !loadingFG.enabled)
        {
            // Deactivating loadingText makes this branch run only once. This step also arms the
            // widget sequence with its first delay.
            loadingText.gameObject.active = false;
            sequenceTimer = sequenceDelay;
            sequenceIndex = 0;
            infoPanel.SetActiveRecursively(true);
            SetupInfoPanel();
            // Trigger animation out
            iTween.MoveTo(infoPanel, iTween.Hash("position", infoStartPos, "time", tweenTime, "islocal", true, "easetype", tweenType));
            // The start button and its children are switched off and then on again, so they go
            // through a disable and an enable.
            startButton.SetActiveRecursively(false);
            startButton.SetActiveRecursively(true);

            if (Manager_Game.instance && Manager_Game.instance.CurrentMiniGame)
            {
                for (int i = 0; i < titleLabels.Length; i++)
                {
                    // Each title shows the minigame type name with underscores turned into spaces,
                    // so a name like A_B reads "A B".
                    titleLabels[i].text = Manager_Game.instance.CurrentMiniGame.minigameType.ToString().Replace('_', ' ');
                }
            }
        }
        else if (sequenceTimer > 0)
        {
            // The timer counts down. At zero, it shows the next widget and re-arms, unless that
            // widget was the last one. After the last, the timer stays at or below 0 and this
            // branch stops.
            sequenceTimer -= Time.deltaTime;
            if (sequenceTimer <= 0)
            {
                sequenceWidgets[ sequenceIndex ].gameObject.SetActiveRecursively( true );
                if (++sequenceIndex < sequenceWidgets.Length)
                {
                    sequenceTimer = sequenceDelay;
                }
            }
        }

        // Within this class, currentGame is assigned only in OnStartPress. Until then, the live
        // labels and the end panel stay idle.
        if (currentGame != null)
        {
            if (currentGame.MiniGameState == Minigame.miniGameStates.PLAYING)
            {
                timeLabel.text = Mathf.RoundToInt( currentGame.GetTime() ).ToString();
                scoreLabel.text = currentGame.GetScore().ToString();
            }
            else if (currentGame.MiniGameState == Minigame.miniGameStates.POSTGAME)
            {
                // Checking the panel's active flag sets up the results once instead of on every
                // POSTGAME frame. The stats come from Manager_Game's current minigame and player.
                if (!endPanel.gameObject.active)
                {
                    endPanel.DisplayUIElement( true );
                    endPanel.SetupStats( Manager_Game.instance.CurrentMiniGame, Manager_Game.instance.MinigameCurrentPlayer  );
                }
            }
        }
	}

    public override void DisplayUIElement( bool active )
    {
        if (active)
        {
            base.gameObject.SetActiveRecursively( true );

            // Resetting the fills to 0 restarts the wheel animation in Update.
            for (int i = 0; i < mainWheelSprites.Length; i++)
            {
                mainWheelSprites[ i ].fillAmount = 0;
            }

            loadingText.fillAmount = 0;

            endPanel.DisplayUIElement( false );
            endPanel.gameObject.SetActiveRecursively( false );
            gameplayUI.SetActiveRecursively(false);
            pauseMenu.SetActiveRecursively(false);
            infoPanel.SetActiveRecursively(false);
            // Parks the panel at the offscreen position so the later tween slides it in to
            // infoStartPos.
            infoPanel.transform.localPosition = infoStartPos + tweenVec;
            
            // Each show starts a new asynchronous load of minigameScene and hands it to the
            // loading bar. Update waits for loadingFG to be disabled before bringing in the info
            // panel.
            loadingFG.ShowLoadingBar( Application.LoadLevelAsync(minigameScene) );
            loadingText.gameObject.GetComponent<rotateAxis>().enabled = false;
            stats.RefreshValues();
        }
        else
        {
            base.gameObject.SetActiveRecursively( false );
        }
    }

    private void OnStartPress()
    {
        // Actually "start" the minigame
        currentGame = Manager_Game.instance.CurrentMiniGame;
        // The analytics event and StartMinigame run only if there is a current minigame. The tween
        // out and the hiding of the start button happen either way.
        if (currentGame)
        {
            GoogleAnalytics.LogEvent( GoogleAnalytics.eventCatagories.MINIGAME, "STARTED MINIGAME", currentGame.minigameType.ToString(), 1 );
            currentGame.StartMinigame();
        }

        // Trigger animation in
        iTween.MoveTo(infoPanel, iTween.Hash("position", infoStartPos + tweenVec, "time", tweenTime, "islocal", true, "easetype", tweenType));
        startButton.SetActiveRecursively( false );
    }

    private void OnExitPressed()
    {
        // Completes the game and drops the reference, so Update stops polling it, then hides the
        // results panel.
        currentGame.OnMinigameComplete();
        currentGame = null;
        endPanel.DisplayUIElement( false );
    }

    public void OnPlayAgainPressed()
    {
        // The minigame type is read for the log before currentGame is cleared. The UI is then
        // hidden, the game restarted, and the minigame loaded again through Manager_Game.
        GoogleAnalytics.LogEvent( GoogleAnalytics.eventCatagories.MINIGAME, "REPLAY MINIGAME", currentGame.minigameType.ToString(), 1 );
        DisplayUIElement( false );
        currentGame.OnRestart();
        currentGame = null;
        Manager_Game.loadMinigame( Manager_Game.Minigame_Static );
    }

    /// <summary>
    /// Each tutorial label is cleared and then filled from the current minigame's tutorialText at
    /// the same index. Labels past the end of the text stay empty.
    /// </summary>
    private void SetupInfoPanel()
    {
        // Labels
        for (int i = 0; i < tutorialLabels.Length; i++)
        {
            tutorialLabels[i].text = string.Empty;
            if (Manager_Game.instance.CurrentMiniGame)
            {
                if (Manager_Game.instance.CurrentMiniGame.tutorialText != null && Manager_Game.instance.CurrentMiniGame.tutorialText.Length > i )
                {
                    tutorialLabels[ i ].text = Manager_Game.instance.CurrentMiniGame.tutorialText[ i ];
                }
            }
        }

        // Pics
        Minigame reference = Manager_Game.instance.GetMinigameReference(Manager_Game.instance.CurrentMiniGame);
        // The pictures come from the reference minigame for the current one. A null reference, or
        // null pictures, leaves the textures as they were.
        Texture[] tutPics = null;
        if (reference)
        {
            tutPics = reference.tutorialPics;
        }
        
        
        if (tutPics != null)
        {
            for (int i = 0; i < tutorialPics.Length; i++)
            {
                // Each UITexture gets its own copy of its material before the texture is set, so
                // other users of the shared material are unaffected. tutPics needs at least as
                // many entries as tutorialPics.
                tutorialPics[ i ].material = Instantiate( tutorialPics[ i ].material );
                tutorialPics[ i ].material.mainTexture = tutPics[ i ];
            }
        }
    }
}
