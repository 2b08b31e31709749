/*
 * Runs a minigame in a standalone scene. It mirrors time and score during play, then moves among
 * end panels for the results, login, currency transfer and challenges. Awake and Start read the
 * scene's SceneData to set Manager_Game's mode to receiving or sending a challenge, start the
 * picture downloads and show the pending totals. When the game reaches POSTGAME, ShowEnd shows the
 * stats and rewards and adds bonus cash once. UpdateTotals then banks that reward once into
 * CurrencyTransfer. From the main panel, cancel leads to a challenge panel, and transfer leads
 * through a Facebook login to moving the totals, after which the main menu loads once
 * transferDelay has passed.
 */
using UnityEngine;
using System.Collections;

public class StandaloneMinigameUI : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Start, so it refers to the most recently started instance.
    /// </summary>
    public static StandaloneMinigameUI instance;

    /// <summary>
    /// The order matches endPanels: panel i shows when the enum's int value equals i. NONE is 5, so
    /// with five or fewer panels it hides them all.
    /// </summary>
    public enum EndPanels
    {
        MAIN,
        LOGIN,
        TRANSFER,
        CHALLENGE_SENT,
        CHALLENGE_COMPLETE,
        NONE
    }

	public GameObject gameplayUI;
	public GameObject infoPanel;
    public GameObject[] endPanels;
	public GameObject startButton;

    public GameObject rootMainMenu;
    public GameObject tutorialRoot;
    public GameObject rootGameElements;

	public UILabel timeLabel;
	public UILabel scoreLabel;

	public float startupDuration;
    public string saveFileName;
	public string minigameScene;
    public int gamesBonus = 20;
    /// <summary>
    /// Added to a game's cash reward the first time its end panel shows. For example, a reward of
    /// 10 becomes 15.
    /// </summary>
    public int bonusCash = 5;

    private bool awaitingWebLoad;
    private int sequenceIndex;

	public GameObject pauseMenu;

	// Tutorial Panel Elements
	public UILabel[] tutorialLabels;
	public UITexture[] tutorialPics;

	// End Panel Elements
	public UILabel coinLabel;
	public UILabel cashLabel;

	public UILabel[] totalCoinLabels;
	public UILabel[] totalCashLabels;

	public UILabel[] finalScoreLabels;

	public UILabel[] playerNameLabels;

	public UILabel challengerNameLabel;
	public UILabel challengeScoreLabel;
	public UILabel challengeSent_NameLabel;
	public UILabel challengeSent_ScoreLabel;
	public UITexture challengeSent_PlayerPicture;

	public UITexture[] userPictures;
	public UITexture challengerPicture;
	public UILabel challengeOutcomeLabel;

	public NameValuePair[] statDisplays;

	// Login Elements
	public Manager_Facebook facebook;

	public UISprite transferConfirmSprite;
	/// <summary>
	/// Original color, saved in Start and restored after a transfer confirm has greyed the sprite.
	/// </summary>
	private Color transferBackupColor;

	public GameObject transferConfirmButton;
	public GameObject backToMenuButton;
	public GameObject loginButton;
	public UILabel infoLabel;
	public float transferDelay = 0.1f;
	/// <summary>
	/// Countdown in seconds. When it passes from above 0 to 0 or below, the main menu scene loads
	/// once. At 0 it is idle.
	/// </summary>
	private float transferTimer = 0;

    /// <summary>
    /// When no SceneData exists this is null: the mode is left untouched and cancel on the main
    /// panel does nothing.
    /// </summary>
    private SceneData challengeData;

    public string mainMenuScene = "MainMenu_Standalone";

    /// <summary>
    /// Icon height and base width. LoadImage scales the width by each picture's aspect ratio.
    /// </summary>
    public float iconWidth = 64;
    public float iconHeight = 64;

	public Vector3 tweenVec = new Vector3( 800, 0, 0 );
	public float tweenTime = 0.75f;
	public iTween.EaseType tweenType = iTween.EaseType.easeOutBack;
	private Vector3 infoStartPos;

  // Use this for initialization
  void Awake ()
  {
		infoStartPos = infoPanel.transform.localPosition;
        // Takes the first SceneData that FindObjectOfType finds, or null.
        challengeData = (SceneData)FindObjectOfType( typeof( SceneData ) );
  }
  
  void Start ()
  {
		// Assigned in Start rather than Awake, so other objects' Awake cannot read it yet.
		instance = this;

		// NONE hides every end panel while the game is played.
		SelectEndPanel( EndPanels.NONE );

		// endReward is still null here, so this call only shows the already pending totals.
		UpdateTotals();

		// Saved before any confirm greys the sprite, so OnFacebookLoginSuccessful restores the
		// original color.
		transferBackupColor = transferConfirmSprite.color;

		pauseMenu.SetActiveRecursively(false);
		transferConfirmButton.SetActiveRecursively(false);
		backToMenuButton.SetActiveRecursively(false);
	
		for( int i = 0; i < playerNameLabels.Length; i++ )
		{
            // A null account name leaves the labels with their existing text.
            if (FSSave.Data.account.name != null)
            {
                playerNameLabels[ i ].text = FSSave.Data.account.name.ToUpper();
            }
		}

        for (int i = 0; i < userPictures.Length; i++)
        {
            // One download runs per picture. LoadImage returns at once for an empty URL.
            StartCoroutine(LoadImage(FSSave.Data.account.pictureUrl, userPictures[i]));
        }

        if (SceneData_Account.account_static != null)
        {
            StartCoroutine(LoadImage(SceneData_Account.account_static.pictureUrl, challengerPicture));
        }

        // Set the mode from the scene data handed over at the start of the game
        if (challengeData != null)
        {
            // A "Challenge" entry takes priority over "Friend". Its value must be a
            // SceneData_Challenge.
            if (challengeData.data.ContainsKey( "Challenge" ) && challengeData.data[ "Challenge" ] != null)
            {
                var challengeScene = (SceneData_Challenge)challengeData.data["Challenge"];
                var challenge = challengeScene.challenge;

                // The challenge and its challenger are stored on Manager_Game before the mode is
                // set.
                Manager_Game.instance.ChallengeID = challenge.getChallengerAccount();
                Manager_Game.instance.currentChallenge = challenge;

                Manager_Game.instance.minigameMode = Manager_Game.MinigameMode.RECEIVING_CHALLENGE;
            }
            else if (challengeData.data.ContainsKey( "Friend" ) &&  challengeData.data["Friend"] != null)
            {
                Manager_Game.instance.minigameMode = Manager_Game.MinigameMode.SENDING_CHALLENGE;
            }
        }
    }
  
  void Update()
  {
		// Nothing here runs until currentGame is assigned.
		if (currentGame != null)
		{
			if (currentGame.MiniGameState == Minigame.miniGameStates.PLAYING)
			{
				timeLabel.text = Mathf.RoundToInt( currentGame.GetTime() ).ToString();
				scoreLabel.text = currentGame.GetScore().ToString();
			}
			else if (currentGame.MiniGameState == Minigame.miniGameStates.POSTGAME && !AnyEndActive())
			{
                // ShowEnd selects MAIN, so the AnyEndActive check stops it from repeating every
                // frame. If every panel is closed while the game is still in POSTGAME, it shows
                // again.
                ShowEnd();
			}
		}

        if (transferTimer > 0)
        {
            // For example, with transferDelay 0.1 the main menu loads about 0.1 s after the
            // transfer confirm.
            transferTimer -= Time.deltaTime;
            if (transferTimer <= 0)
            {
                FSUtility.LoadLevel( mainMenuScene );
            }
        }
  }
	
	/// <summary>
	/// Showing resets to no end panel, hides gameplay, the pause menu and the info panel, and parks
	/// the info panel at its offscreen position.
	/// </summary>
	public void DisplayUIElement(bool active)
	{
		if (active)
		{
			base.gameObject.SetActiveRecursively( true );

            SelectEndPanel( EndPanels.NONE );
            gameplayUI.SetActiveRecursively(false);
            pauseMenu.SetActiveRecursively(false);
            infoPanel.SetActiveRecursively(false);
			infoPanel.transform.localPosition = infoStartPos + tweenVec;
		}
		else
		{
			base.gameObject.SetActiveRecursively( false );
		}
	}

  /// <summary>
  /// Hides the main menu root and starts the game if one is assigned.
  /// </summary>
  public void StartNewGame ()
  {
        rootMainMenu.SetActive( false );

        if (currentGame)
        {
            currentGame.StartMinigame();
        }
  }
  
  private void OnStartPress () 
  {
    // Actually "start" the minigame
		if (currentGame)
		{
			currentGame.StartMinigame();
		}
    
    // Trigger animation in
    iTween.MoveTo(infoPanel, iTween.Hash("position", infoStartPos + tweenVec, "time", tweenTime, "islocal", true, "easetype", tweenType));
    // SetActive switches only the button object itself.
    startButton.SetActive(false);
  }
  
  private void OnBackPressed ()
  {
        // Logs the exit for the first Minigame found, destroys the Manager_Game object and resets
        // the time scale. No scene is loaded here.
        var mini = (Minigame)FindObjectOfType( typeof( Minigame ) );
        if (mini != null)
        {
            GoogleAnalytics.LogEvent( GoogleAnalytics.eventCatagories.MINIGAME, "EXIT MINIGAME", mini.minigameType.ToString(), 1 );
        }

        if (Manager_Game.instance != null)
        {
            Destroy( Manager_Game.instance.gameObject );
        }
        Time.timeScale = 1;
  }

    private void PressedCancel () 
    {
          // On the main panel, cancel goes to the challenge result if the scene data has a
          // "Challenge" key, or else to the challenge-sent panel for "Friend". From the login
          // panel, cancel goes back to main. Other panels ignore it. Only key presence is checked
          // here, not a null value.
          switch (curPanel)
          {
              case EndPanels.MAIN:
                  if (challengeData != null && challengeData.data.ContainsKey( "Challenge" ))
                  {
                      ChallengeComplete();
                  }
                  else if (challengeData != null && challengeData.data.ContainsKey( "Friend" ))
                  {
                      ChallengeSent();
                  }
                  break;

              case EndPanels.LOGIN:
                  SelectEndPanel( EndPanels.MAIN );
                  break;
              case EndPanels.CHALLENGE_COMPLETE:
                  break;
              case EndPanels.CHALLENGE_SENT:
                  break;
              default:
                  break;
          }
  }

	private void OnOkayPressed()
	{
        // Showing the end again neither repeats the bonus nor banks the reward again, because
        // endReward and rewardBanked remember them.
        ShowEnd();
	}

    private void OnNewChallengePressed()
    {
        FSUtility.LoadLevel( mainMenuScene );
    }

	private void OnPlayAgainPressed()
	{
        // Clearing the timer cancels a pending main-menu load after a transfer.
        transferTimer = 0;
	}

	private void OnTransferPressed()
	{
		// Passing skip as true sends a signed-in player straight to the transfer panel without
		// starting a login.
		SelectEndPanel( EndPanels.LOGIN );
		OnLoginPressed(true);
	}

	/// <summary>
	/// Moves the banked totals into the career save, then returns to the main menu after
	/// transferDelay.
	/// </summary>
	private void OnTransferConfirmPressed()
	{
		transferConfirmButton.SetActiveRecursively(false);
		// Greyed out while the transfer runs, as the main menu's transfer button is.
		Color color = transferConfirmSprite.color;
		color.a = 0.5f;
		transferConfirmSprite.color = color;

		// With no CurrencyTransfer present, nothing is logged or collected, but the labels still
		// refresh and the menu countdown still starts.
		CurrencyTransfer transfer = (CurrencyTransfer)FindObjectOfType( typeof( CurrencyTransfer ) );
		if (transfer != null)
		{
			if (transfer.TotalCoins > 0)
			{
				GoogleAnalytics.LogEvent( GoogleAnalytics.eventCatagories.CURRENCY_TRANSFER, "TRANSFER FROM STANDALONE", "COINS", transfer.TotalCoins );
			}
			if (transfer.TotalCash > 0)
			{
				GoogleAnalytics.LogEvent( GoogleAnalytics.eventCatagories.CURRENCY_TRANSFER, "TRANSFER FROM STANDALONE", "CASH", transfer.TotalCash );
			}
			// Collect runs after the analytics events, so the events carry the totals from before
			// collection.
			transfer.Collect();
		}
		// Refreshes the total labels with the values left after Collect.
		UpdateTotals();

		infoLabel.text = "TRANSFER COMPLETE";
		// Update loads the main menu once this countdown runs out.
		transferTimer = transferDelay;
    }
	
	private void OnLoginPressed()
	{
		// The overload without arguments, used by the login button, runs a real login attempt.
		OnLoginPressed(false);
	}

	/// <summary>
	/// A signed-in player goes straight on to the transfer panel. Otherwise skip (coming from the
	/// transfer button) waits for the login button, and a press of it signs in.
	/// </summary>
	private void OnLoginPressed(bool skip)
	{
		if (facebook.isFacebookInit)
		{
			OnFacebookLoginSuccessful();
		}
		else if (skip)
		{
			loginButton.SetActiveRecursively(true);
			backToMenuButton.SetActiveRecursively(true);
			infoLabel.text = "LOG IN TO TRANSFER YOUR COINS AND CASH";
		}
		else
		{
			loginButton.SetActiveRecursively(false);
			infoLabel.text = "LOGGING IN...";
			// isLoggedIn is read straight after login(). Its value picks either the success path
			// or the "LOGIN FAILED" path.
			Facebook_EasyFB.login();
			facebook.isFacebookInit = Facebook_EasyFB.isLoggedIn;
			if (facebook.isFacebookInit)
			{
				OnFacebookLoginSuccessful();
			}
			else
			{
				OnFacebookLoginFail( "LOGIN FAILED" );
			}
		}
	}

	public void OnFacebookLoginSuccessful()
	{
		SelectEndPanel( EndPanels.TRANSFER );
		loginButton.SetActiveRecursively(false);
		backToMenuButton.SetActiveRecursively(false);
		transferConfirmButton.SetActiveRecursively(true);
		// Undoes the greying left by an earlier transfer confirm.
		transferConfirmSprite.color = transferBackupColor;
		infoLabel.text = "TRANSFER YOUR COINS AND CASH";
		UpdateTotals();
	}

	/// <summary>
	/// Back on the login panel with the reason, to try again or go back to the menu.
	/// </summary>
	public void OnFacebookLoginFail( string error )
	{
		SelectEndPanel( EndPanels.LOGIN );
		loginButton.SetActiveRecursively(true);
		backToMenuButton.SetActiveRecursively(true);
		infoLabel.text = error;
	}

	private void SetupInfoPanel()
	{
		// Labels
		for (int i = 0; i < tutorialLabels.Length; i++)
		{
			tutorialLabels[i].text = string.Empty;

			// Requires Manager_Game to have a current minigame. Labels past the end of
			// tutorialText stay empty.
			if (Manager_Game.instance.CurrentMiniGame.tutorialText != null && Manager_Game.instance.CurrentMiniGame.tutorialText.Length > i )
			{
				tutorialLabels[i].text = Manager_Game.instance.CurrentMiniGame.tutorialText[i];
			}
		}
		
		// Textures
		var tutPics = Manager_Game.instance.GetMinigameReference(Manager_Game.instance.CurrentMiniGame).tutorialPics;

		// Null pictures leave the textures unchanged. Otherwise each texture gets its own material
		// copy, and tutPics needs at least as many entries as tutorialPics.
		if (tutPics != null)
		{
			for (int i = 0; i < tutorialPics.Length; i++)
			{
				tutorialPics[i].material = Instantiate( tutorialPics[i].material );
				tutorialPics[i].material.mainTexture = tutPics[i];
			}
		}
	}

	private void SelectEndPanel( EndPanels p )
	{
		for (int i = 0; i < endPanels.Length; i++)
		{
            // For example, MAIN (0) activates only endPanels[0] and deactivates the rest.
            endPanels[i].SetActiveRecursively( (int)p == i );
		}

		// PressedCancel reads this to decide where cancel leads.
		curPanel = p;
	}

    private EndPanels curPanel;

    /// <summary>
    /// Must be set for Update, ShowEnd and the challenge panels to work.
    /// </summary>
    public Minigame currentGame;

	private void ChallengeComplete()
	{
        SelectEndPanel( EndPanels.CHALLENGE_COMPLETE );

        // The challenger's picture and name are looked up in the save data by the challenger's
        // chat ID.
        StartCoroutine( LoadImage( FSSave.Data.FindByChatID( SceneData_Challenge.challenge_static.challenger_ID ).pictureUrl, challengerPicture ) );
    
        // Display result: You/Challenger, Score/Score
        challengeScoreLabel.text = SceneData_Challenge.challenge_static.score_target.ToString();
        challengerNameLabel.text = FSSave.Data.FindByChatID( SceneData_Challenge.challenge_static.challenger_ID ).name.ToUpper();

        // A tie counts as a win: a score equal to score_target shows "YOU WIN!".
        if (currentGame.GetScore() >= SceneData_Challenge.challenge_static.score_target)
        {
            challengeOutcomeLabel.text = "YOU WIN!";
        }
        else
        {
            challengeOutcomeLabel.text = "YOU LOSE!";
        }

        // Reports the challenge and the final score to Manager_Challenges.
        Manager_Challenges.instance.CompleteChallenge( SceneData_Challenge.challenge_static, currentGame.GetScore() );
	}

    private void ChallengeSent()
    {
        Debug.Log( "Challenge sent" );
        SelectEndPanel( EndPanels.CHALLENGE_SENT );
        
        // The recipient comes from SceneData_Account.account_static, which must be set by this
        // point.
        challengeSent_NameLabel.text = "YOUR SCORE HAS BEEN SENT TO " + SceneData_Account.account_static.name.ToUpper();
        challengeSent_ScoreLabel.text = currentGame.GetScore().ToString();

        Debug.Log( ">>>>>>>> Sent Challenge to " + SceneData_Account.account_static.name );

        // Passes the recipient, the standalone challenge name and the score to Manager_Challenges.
        Manager_Challenges.instance.NewChallenge( SceneData_Account.account_static, Manager_Game.StandaloneChallengeName, currentGame.GetScore() );
    }

    /// <summary>
    /// Downloads the picture into its own copy of the material and scales the width to the image's
    /// aspect. A player with no picture keeps the default.
    /// </summary>
    public IEnumerator LoadImage( string url, UITexture targetTexture )
    {
        if (string.IsNullOrEmpty( url ))
        {
            yield break;
        }

        WWW wwwImage = new WWW( url );
        // Waits for the download to finish before touching the material.
        yield return wwwImage;

        // A new material per picture keeps other users of the shared material unchanged. For
        // example, a 128x64 image gives aspect 2 and a scale of 128 by 64 at the default icon
        // size.
        targetTexture.material = new Material( targetTexture.material );
        targetTexture.material.mainTexture = wwwImage.texture;
        float aspect = (float)targetTexture.material.mainTexture.width / targetTexture.material.mainTexture.height;
        targetTexture.transform.localScale = new Vector3( iconWidth * aspect, iconHeight, 1 );
    }

    private void ShowEnd()
    {
        SelectEndPanel( EndPanels.MAIN );

        var stats = currentGame.GetStats();
        // Fills as many rows as both arrays allow. Extra stats or extra displays are skipped, and
        // null stats fill none.
        for (int i = 0; stats != null && i < stats.Length && i < statDisplays.Length; i++)
        {
            statDisplays[ i ].SetNameValue( stats[ i ].statName, stats[ i ].statValue.ToString() );
        }

        var rewards = currentGame.GetRewards();

        if (rewards != null)
        {
            // Adds bonus cash to the reward object itself, once; showing the same reward again keeps it.
            if (endReward != rewards)
                rewards.Reward_cash += bonusCash;

            cashLabel.text = rewards.Reward_cash.ToString();
            coinLabel.text = rewards.Reward_coin.ToString();
        }

        // Recorded after the bonus check, so a later ShowEnd with the same reward object skips the
        // bonus.
        endReward = rewards;
        UpdateTotals();
    }

    // The finished game's reward as shown on the end panel, banked once by UpdateTotals.
    private Minigame.MinigameReward endReward;
    /// <summary>
    /// Set on the first banking and never cleared in this class, so each instance banks one reward.
    /// </summary>
    private bool rewardBanked;

    /// <summary>
    /// Adds the finished game's reward to the pending totals that CurrencyTransfer keeps for the
    /// career, once however often the end panel is shown, saves them and shows them.
    /// </summary>
    private void UpdateTotals()
    {
        // With no CurrencyTransfer, nothing is banked and the labels keep their text. A later call
        // can still bank the reward.
        CurrencyTransfer transfer = (CurrencyTransfer)FindObjectOfType( typeof( CurrencyTransfer ) );
        if (transfer == null)
        {
            return;
        }

        if (endReward != null && !rewardBanked)
        {
            rewardBanked = true;
            // For example, totals of 100 coins and 20 cash plus a 30/15 reward give 130 and 35.
            // The games counter goes up by one and the file is saved.
            transfer.TotalCoins += endReward.Reward_coin;
            transfer.TotalCash += endReward.Reward_cash;
            transfer.GamesCounter++;
            transfer.SaveFile();
        }

        for (int i = 0; i < totalCoinLabels.Length; i++)
        {
            totalCoinLabels[ i ].text = transfer.TotalCoins.ToString();
        }
        for (int i = 0; i < totalCashLabels.Length; i++)
        {
            totalCashLabels[ i ].text = transfer.TotalCash.ToString();
        }
    }

    /// <summary>
    /// Update uses this to decide whether the end screen still needs showing.
    /// </summary>
    private bool AnyEndActive()
    {
        for (int i = 0; i < endPanels.Length; i++)
        {
            if (endPanels[ i ].active)
            {
                return true;
            }
        }

        return false;
    }

    private AsyncOperation async;
    public AsyncOperation Async
    {
        get { return async; }
        set { async = value; }
    }
}
