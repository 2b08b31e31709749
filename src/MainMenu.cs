/*
 * Drives the main menu scene. It shows the login, start, challenge and transfer controls, reacts
 * to Facebook login and logout events, and holds the start button until the gameplay scenes have
 * streamed in. Start registers the static instance, loads saved data and asks Manager_Challenges
 * for a server check. Update then polls flags that the handlers set. OnDownloadComplete and
 * OnFacebookLogout swap the visible login widgets. Dialog and wait results come back through
 * OnCallback, and currentCallBackState, set just before the dialog or wait opens, tells which
 * action the answer belongs to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class MainMenu : Recieves_Callback {
	/// <summary>
	/// Static copy of the inspector field EditorFacebookAccessToken, filled in Start, so code with
	/// no MainMenu reference can read it.
	/// </summary>
	public static string editorFacebookAccessToken;
	
	/// <summary>
	/// Backing field for instance; it is set in Start, or earlier by the getter's lookup.
	/// </summary>
	static MainMenu instance_data = null;
	public static bool firstLoad = true;
	
	public string EditorFacebookAccessToken;
	public Manager_Facebook fManager;
	
	private float startTime;
	public float firstFadeTime = 3.0f;
	public bool secondFade = false;
	public float secondFadeTime = 3.0f;
	public bool autoAdvance = false;
	public float loadSceneTime = 3.0f;

	public bool firstFade = true;
	
	public enum CallBackStates{
		normal,
		load_SaveServer,
		logout,
	}
	/// <summary>
	/// Set just before a dialog or wait is opened and put back to normal by OnCallback, so each
	/// callback only acts on the request that caused it.
	/// </summary>
	public CallBackStates currentCallBackState  = CallBackStates.normal;
	
	public UILabel versionNumber;
	
	public GameObject gameWelmerixLogo;
	public GameObject mainMenu;
	
	public UIFilledSprite progressBar;
	public GameObject loadingBar;
	
	public GameObject facebook_login;
	public GameObject facebook_logout;
	public GameObject facebook_loggingIn;
	public GameObject facebook_startingGame;
		
	public GameObject playIntroButton;
	public GameObject wipeDataWarning;
	
	public GameObject loginPanel;
	public GameObject standaloneOptions;
	
	public GameObject challengeMenu;
	public TransferPanel transferPanel;
	public GameObject loadingPopup;
	
	public UILabel transferLabel;
	public UILabel challengeLabel;
	
	public UISprite transferSprite;
	public UISprite challengeSprite;
	
	public bool isStandalone = false;
	
	public GameObject startbutton;
	public Collider startButton_Collider;
	
	public UILabel startButton_Label;
	
	/// <summary>
	/// True while the start button is held back for scene streaming. OnDownloadComplete sets it and
	/// LoadCoreGameplay clears it.
	/// </summary>
	bool waitingToLoadCore = false;
	
	public UITexture facebookInfo_Picture;
	public UILabel facebookInfo_Name;
	
	public LoadBarScript loadbar;
	
	public string coreGameplayScene = "CoreGameplay";
	
	public static string coreGameplayScene_Static;
	
	public UILabel[] titleLabels;
	
	public string standAloneGameName;
	
	bool autoLogin = true;
	
	public static MainMenu instance{
		get{
			// Lazy lookup for callers that run before Start. It stays null if the scene has no
			// MainMenu.
			if(instance_data == null)
			{
				instance_data = (MainMenu)FindObjectOfType(typeof(MainMenu));
			}
			return instance_data;
		}
		set{
			instance_data = value;
		}
	}
	
	/// <summary>
	/// ready is set by a successful FBLoginComplete. loading records that Update has already
	/// handled the first ready frame.
	/// </summary>
	bool loading = false;
	bool ready  = false;
	
	/// <summary>
	/// Set when Challenge is pressed before the server check has finished, so Update can retry it
	/// later.
	/// </summary>
	bool waitingOnChallengeData = false;
	// Use this for initialization
	void Start () {
		// The field is already set if another MainMenu started first, or if a caller used the
		// getter before this Start ran. The getter may have found this same object. In both cases
		// this object takes over.
		if(instance_data != null)
		{
			Debug.Log(">>>>>>>>>> WHAT IS THIS!?");
		}
		instance = this;
		
		foreach(UILabel t in titleLabels)
		{
			t.text = standAloneGameName;
		}
		
		// Static copy so that code with no MainMenu reference loads the same scene name.
		coreGameplayScene_Static = coreGameplayScene;
		
		editorFacebookAccessToken = EditorFacebookAccessToken;
		
		versionNumber.text = "v" + Manager_Game.version.ToString();
		
		// Loads saved data before anything in the menu reads FSSave.
		FSSave.Load();
		
		if(fManager == null)
			fManager = (Manager_Facebook)FindObjectOfType(typeof(Manager_Facebook));
		
		DeactivateLoading();
		
		if(standaloneOptions != null)
		{
			// If Facebook is already initialized, only the login button is hidden and the
			// standalone options stay. Otherwise the options are hidden until StartPressed shows
			// them.
			if(fManager != null && fManager.isFacebookInit)
			{
				facebook_login.SetActiveRecursively(false);
			}
			else
				standaloneOptions.SetActiveRecursively(false);
		}

		// Starts the server check early, so ChallengePressed can usually open the menu at once.
		Manager_Challenges.instance.ServerCheck(true);
		
		if(challengeMenu != null)
			challengeMenu.SetActiveRecursively(false);
		
		if(transferPanel != null)
			transferPanel.gameObject.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update () {
		if(waitingOnChallengeData)
		{
			// Retries the press once the check has finished. The flag is cleared first, so it runs
			// only once.
			if(Manager_Challenges.ServerChecked)
			{
				waitingOnChallengeData = false;
				ChallengePressed();	
			}
		}
		
		if(waitingToLoadCore)
		{
			// All four scenes must be streamed before the start button works.
			if(Application.CanStreamedLevelBeLoaded("Loading") && Application.CanStreamedLevelBeLoaded(coreGameplayScene) && Application.CanStreamedLevelBeLoaded("GUI") && Application.CanStreamedLevelBeLoaded("Missions"))
			{
				startButton_Collider.enabled = true;
				startButton_Label.text = "START GAME";
			}
			else
			{
				startButton_Collider.enabled = false;
				// Averages the four 0–1 progress values into a percentage. For example, 1, 1, 0.5
				// and 0.5 give 3/4 × 100 = 75.
				int progress = (int)((Application.GetStreamProgressForLevel("Loading") + Application.GetStreamProgressForLevel(coreGameplayScene) + Application.GetStreamProgressForLevel("GUI") + Application.GetStreamProgressForLevel("Missions")) / 4.0f * 100.0f);
			}
		}
		
		if(!ready)
			return;
		
		// On the first ready frame the login collider is turned off. On later frames it is turned
		// back on once HighSchool has streamed.
		if(!loading)
		{
			loading = true;
			facebook_login.GetComponent<Collider>().enabled = false;
		}
		else
		{
			if(Application.CanStreamedLevelBeLoaded("HighSchool"))
				facebook_login.GetComponent<Collider>().enabled = true;
		}
	}
	
	public void ExitPressed()
	{
		Application.Quit();
	}
	
	public IEnumerator LoadCoreGameplay()
	{
		// Waits for the end of the frame before any state changes or the scene load.
		yield return new WaitForEndOfFrame();
		
		waitingToLoadCore = false;
		
		// Falls back to the manager's static instance when no reference was assigned or found.
		if(fManager == null)
		{
			Manager_Facebook.instance.DeleteAppRequests();
		}else
			fManager.DeleteAppRequests();
		
		if(FSAudio.Self){
			FSAudio.PlaySound(FSAudio.StartButton);
		}
		
		GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.GENERAL, "Started Game", string.Empty, 0);

		if(playIntroButton)
		{
				playIntroButton.SetActiveRecursively(false);
		}
		
		// The mode must be set before the level load, so the next scene starts in STARTUP mode.
		Manager_Game.CurrentGameMode = Manager_Game.GameMode.STARTUP;		
		
		FSUtility.LoadLevel(coreGameplayScene);

	}
	
	public void ViewIntroPressed()
	{
		if(Application.CanStreamedLevelBeLoaded("Loading"))
		{
			Manager_Game.CurrentGameMode = Manager_Game.GameMode.VIEWINTRO;
			FSUtility.LoadLevel("Loading");
		}
		else
		{
			// The intro scene is not streamed yet, so only a timed notice is shown.
			MainMenu_NotificationBar.DisplayNotification("Sorry, the INTRO has not loaded yet");
		}
	}
	
	
	void FBLoginComplete(bool success, JsonData response)
	{
		if(success)
		{
			ready = true;			
		}
	}
	
	/// <summary>
	/// First link in a chain: fade out, wait secondFadeTime, fade in and show the menu, then
	/// loadScene.
	/// </summary>
	IEnumerator firstFadeTimeOut(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).FadeOut();
		
		StartCoroutine(secondFadeTimeOut(secondFadeTime));
	}
	IEnumerator secondFadeTimeOut(float waitTime)
	{	
		yield return new WaitForSeconds(waitTime);
		
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).FadeIn();
		gameWelmerixLogo.SetActiveRecursively(false);
		
		if(mainMenu)
		{
			mainMenu.SetActiveRecursively(true);
		}
		
		loadingBar.SetActiveRecursively(false);
		
		StartCoroutine(loadScene(loadSceneTime));
	}
	IEnumerator loadScene(float waitTime)
	{
		// Fades out, then reloads after half the wait. With loadSceneTime 3 the fade starts at 3 s
		// and the reload at 4.5 s.
		yield return new WaitForSeconds(waitTime);
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).FadeOut();
		
		yield return new WaitForSeconds(waitTime/2.0f);
		
		Application.LoadLevel("MainMenu");
	}
	
	public void OnFacebookLogin()
	{
	}
	
	
	public void OnMOTD()
	{
		if(Manager_Facebook.instance != null)
		{
			StartCoroutine(Manager_Facebook.instance.MainMenu_PullPlayerDataFromServer());
		}
	}
	
	/// <summary>
	/// Switches to the logged-in widget set and shows the start button again.
	/// </summary>
	public void OnDownloadComplete()
	{	
		if(facebook_login)
			facebook_login.SetActiveRecursively(false);
		
		if(facebook_loggingIn)
			facebook_loggingIn.SetActiveRecursively(false);
		
		if(facebook_logout)
			facebook_logout.SetActiveRecursively(true);
		
		if(facebook_startingGame)
			facebook_startingGame.SetActiveRecursively(false);
				
		
		if(playIntroButton)
			playIntroButton.SetActiveRecursively(true);
		
		// Shown again after a logout hid it.
		StartGameButton(true);

		WipeSaveData.CheckChosenOnes();
		
		// && binds tighter than ||, so isStandalone alone makes the start button usable without
		// the four scenes.
		if(Application.CanStreamedLevelBeLoaded("Loading") && 
			Application.CanStreamedLevelBeLoaded(coreGameplayScene) && 
			Application.CanStreamedLevelBeLoaded("GUI") && 
			Application.CanStreamedLevelBeLoaded("Missions") || isStandalone)
		{
			if(startButton_Collider != null)
				startButton_Collider.enabled = true;
			
			if(startButton_Label != null)
				startButton_Label.text = "START GAME";
		}
		else
		{
			// Shows progress for the same four scenes and sets waitingToLoadCore, so Update turns
			// the button on when they are ready.
			loadbar.ShowLoadingBar(new string[] {"Loading", coreGameplayScene, "GUI", "Missions"});
			startButton_Collider.enabled = false;
			startButton_Label.text = "LOADING...";
			waitingToLoadCore = true;
		}
	}
	
	public void SetPlayerName(string playerName)
	{
		facebookInfo_Name.text = playerName;
	}
	
	public void SetPlayerPicture(string imageURL)
	{
	}
	
	public void OnFacebookLogout()
	{
		Debug.Log("Main Menu: OnFacebookLogout");

		// Restores the logged-out layout, clears the name and hides intro and start.
		facebook_login.SetActiveRecursively(true);
		
		if(facebook_loggingIn)
			facebook_loggingIn.SetActiveRecursively(false);
		
		if(facebook_logout)
			facebook_logout.SetActiveRecursively(false);
		
		facebook_startingGame.SetActiveRecursively(false);
		
		SetPlayerName (string.Empty);
		
		if(playIntroButton)
			playIntroButton.SetActiveRecursively(false);
		
		if(startbutton)
			startbutton.SetActiveRecursively(false);
	}
	
	public void StartGameButton(bool isEnabled)
	{
		if(startbutton != null)
			startbutton.gameObject.SetActiveRecursively(isEnabled);
	}
	
	#region GUI BUTTON Control
	
	
	/// <summary>
	/// Toggles the collider and fades every child widget. Alpha is 0.2 when disabled and 1 when
	/// enabled, and RGB is kept.
	/// </summary>
	public void EnableButton(GameObject button, bool enable)
	{
		button.GetComponent<Collider>().enabled = enable;
		
		UIWidget[] widgets = button.GetComponentsInChildren<UIWidget>();
		for(int i = 0; i < widgets.Length; i++)
		{
			Color color = widgets[i].color;
			if(!enable)
				color.a = 0.2f;
			else
				color.a = 1;
			widgets[i].color = color;
		}
	}
	
	#endregion
	
	#region Button Functions
	
	public void Wipedata_Dialog()
	{
		wipeDataWarning.SetActiveRecursively(true);
	}
	
	void StartPressed()
	{
		// Swaps the login panel for the standalone options and resets both button captions.
		loginPanel.SetActiveRecursively(false);
		standaloneOptions.SetActiveRecursively(true);
		
		if(challengeLabel)
		{
			challengeLabel.text = "CHALLENGE";
		}
		
		if(transferLabel)
		{
			transferLabel.text = "TRANSFER";
		}
	}
	
	public void ChallengePressed()
	{
		// Opens the challenge menu and dims its button to half alpha while it loads.
		if(Manager_Challenges.ServerChecked)
		{
			mainMenu.SetActiveRecursively(false);
			challengeMenu.GetComponent<MenuChallenge_Standalone>().DisplayUIElement(true);
			challengeLabel.text = "LOADING...";
			
			Color color = challengeSprite.color;
			color.a = 0.5f;
			challengeSprite.color = color;
		}else
		{
			// Asks for the check again. Update reopens the menu when it completes. The
			// load_SaveServer state makes the no-argument OnCallback show an error.
			Manager_Challenges.instance.ServerCheck(true);
			waitingOnChallengeData = true;
			
			currentCallBackState = CallBackStates.load_SaveServer;
			
			WaitingUI.StartWait(this, 20f);
			
			Debug.Log("Still Waiting on load");
		}
	}
	
	public void LogoutPressed()
	{
		// The dialog's answer returns through OnCallback(int), which reads this state.
		currentCallBackState = CallBackStates.logout;
		DialogBox_MainMenu.instance.DisplayDialogbox("WARNING","Are you sure you want to log out? Any earned coins and cash that has not been transfered will be lost!", "YES", "NO", this);
	}
	
	void Logout()
	{
		// UI first, then Facebook and challenge logout. Finally the local save is cleared and the
		// in-memory data replaced, so no progress from the old account remains.
		if(standaloneOptions)
		{
			standaloneOptions.SetActiveRecursively(false);
		}
		
		loginPanel.SetActiveRecursively(true);
		
		fManager.LogoutFacebook();

		Manager_Challenges.instance.OnLogOut();
		challengeMenu.GetComponent<MenuChallenge_Standalone>().ClearGrid();
			
		FSSave.ClearLocal();
		FSSave.Data = new FSData();
	}
	
	public void LoginPressed()
	{
		if(fManager == null)
			fManager = Manager_Game.facebookManager;
		
		Manager_Facebook.currentState = Manager_Facebook.Manager_Facebook_States.MAINMENU;
		fManager.LoginFacebook(this);
	}
	
	public void TransferPressed()
	{
		// Opens the transfer panel over the menu and dims its button while loading.
		transferPanel.gameObject.SetActiveRecursively(true);
		
		mainMenu.SetActiveRecursively(false);
		
		transferLabel.text = "LOADING...";
			
		Color color = transferSprite.color;
		color.a = 0.5f;
		transferSprite.color = color;
	}
	
	public void DeactivateLoading()
	{
		if(loadingPopup == null)
			return;
		
		loadingPopup.SetActiveRecursively(false);
	}
	
	public void ActivateLoading()
	{
		if(loadingPopup == null)
			return;
		
		loadingPopup.SetActiveRecursively(true);
		// Assumes the popup has a LoadBarScript in its children.
		loadingPopup.GetComponentInChildren<LoadBarScript>().ShowLoadingBar();
	}
	
	public void OnSliderChangeRight()
	{
		
	}
	
	public void OnSliderChangeLeft()
	{
		
	}
	
	void SendInvitePressed()
	{
		Manager_Facebook.instance.SendAppInvite();
	}
	
	#endregion
	
	public override void OnCallback()
	{
		// Only load_SaveServer is handled here. In that case an error is shown and the state is
		// reset.
		switch(currentCallBackState)
		{
		case CallBackStates.load_SaveServer:
				MainMenu_NotificationBar.DisplayNotification_Error("Error: Unable to contact Basketball Dreams server. Please try again later"); 
				currentCallBackState = CallBackStates.normal;
			break;
		};
	}
	
	public override void OnCallback (int playerChoice)
	{
		switch(currentCallBackState)
		{
		case CallBackStates.logout:
			// Choice 0 is the first button, YES. Any answer resets the state.
			if(playerChoice == 0)
			{
				Logout();//If the player chooses yes, log out
			}
			
			currentCallBackState = CallBackStates.normal;
			break;
		};
	}

}
