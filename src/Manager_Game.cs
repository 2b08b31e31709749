/*
 * Keeps one persistent game controller that holds static references to the other managers, picks
 * staged or live server settings, and drives scene changes through a loading scene. At Start it
 * waits, rechecking every Update, until each ManagerType flag has been set through
 * RegisterManager, then opens the intro, the Street environment or a standalone scene. Transitions
 * set currentGameMode and load "Loading"; OnLoadingScreen then picks the real scene from that
 * mode, and OnLevelWasLoaded wires up the builder, players, missions, court and UI for it. Dialogs
 * record a callBackState so OnCallback knows what a button index means. Minigame endings settle
 * challenges, log analytics and apply rewards to the save.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Derives from Recieves_Callback so it can pass itself to dialogs and camera blends and get the
/// player's choice back through OnCallback.
/// </summary>
public class Manager_Game : Recieves_Callback {

	/// <summary>
	/// Set in Awake; RegisterManager falls back to FindObjectOfType when a manager registers before
	/// that has happened.
	/// </summary>
	public static Manager_Game instance;

	public GameObject parent_NetLayer;

	public static float version = 2.023f;

	private static LoadingScreen loadingScreenManager = null;
	/// <summary>
	/// These static slots are filled by RegisterManager by type and are read directly by the rest
	/// of this class.
	/// </summary>
	public static Manager_Mission mManager;
	public static Manager_UI uiManager;
	public static Manager_Players pManager;
	public static Manager_Facebook facebookManager;
	public static Manager_Friends friendManager;
	public static Manager_IAP iapManager;
	public static Manager_Chat cManager;
	public static Manager_Challenges challengeManager;
	public static CourtPlayerManager courtManager;
	public static Manager_Trophy tManager;
	public static Builder builder;
	private static AIPicker picker = null;
	/// <summary>
	/// The property wraps a static field, so every instance reads and writes the same picker that
	/// Start finds in the scene.
	/// </summary>
	public AIPicker Picker { 
		get { return picker;} 
		set{ picker = value;}
	}

	/// <summary>
	/// Set in OnLevelWasLoaded for minigame scenes and in MinigameEndGame; OnMinigameComplete sets
	/// it back to null.
	/// </summary>
	public Minigame currentMiniGame;
	public MinigameMode minigameMode;
	public Challenge currentChallenge;

	/// <summary>
	/// The four sendingChallenge fields are filled by MinigameEndGame and read later by OnCallback
	/// when the player answers the challenge dialog with index 1.
	/// </summary>
	public string sendingChallenge_Account;
	public string sendingChallenge_Game;
	public int sendingChallenge_Score;
	public bool sendingChallenge_win;



	/// <summary>
	/// One flag per ManagerType member, indexed by the enum's integer value. Start or
	/// RegisterManager allocates it, whichever runs first; checkInit only proceeds once every flag
	/// is true, so with ten members all ten must be set.
	/// </summary>
	public static bool[] managerInits = null;
	/// <summary>
	/// Set by checkInit once all managers are in; cleared on the main menu path so Update starts
	/// polling again.
	/// </summary>
	private static bool initialized = false;

	/// <summary>
	/// Reapplied on every environment load and in loadMinigame, so each of these starts from this
	/// gravity.
	/// </summary>
	public static Vector3 defaultGravity = new Vector3(0f, -9.8f, 0f);
	public static bool firstLoad = true;

	/// <summary>
	/// UI elements enabled after an environment loads when Manager_UI has no saved element set;
	/// Start supplies five defaults if none are set here.
	/// </summary>
	public UI_Element.UI_ElementTypes[] UI_Environment;

	/// <summary>
	/// OnLoadingScreen and OnLevelWasLoaded both switch on this value to decide which scene to load
	/// and how to set it up; STARTUP is the initial value.
	/// </summary>
	public enum GameMode{
		STARTUP,
		ENVIRONMENT,
		MINIGAME,
		MAINMENU,
		TROPHYROOM,
		VIEWINTRO,
		GAME_2K
	}

	/// <summary>
	/// The integer value of each member indexes FSSave.Data.levelFirstSeen and is copied into
	/// FSUtility.curLevel, so reordering members changes which saved flags they use.
	/// </summary>
	public enum Environment{
		Street, 
		HighSchool, 
		College, 
		Professional,
		Tutorial
	}
	public static Environment currentEnvironment;
	/// <summary>
	/// Maps an environment to its scene name: Street gives "HighSchool", HighSchool gives
	/// "Court_HS", and any other member uses its own name, so College loads "College".
	/// </summary>
	public static string GetLevelName(Environment environmentEnumName){
		switch(environmentEnumName){
		case Environment.Street :
			return "HighSchool";
		case Environment.HighSchool :
			return "Court_HS";
		default:
			return environmentEnumName.ToString();
		}
	}

	/// <summary>
	/// Each member's integer value is its slot in managerInits; adding a member adds a flag that
	/// must be registered before checkInit lets the game start.
	/// </summary>
	public enum ManagerType{
		MISSIONS,
		UI,
		PLAYERS,
		FACEBOOK,
		FRIEND,
		SERVER,
		IAP,
		CHAT,
		CHALLANGE,
		TROPHY
	}

	/// <summary>
	/// MinigameEndGame uses this to decide whether a finished game sends or settles a challenge,
	/// then resets it to NORMAL.
	/// </summary>
	public enum MinigameMode{
		NORMAL,
		SENDING_CHALLENGE,
		RECEIVING_CHALLENGE	
	}

	/// <summary>
	/// The push server URL has a single value with no staged variant.
	/// </summary>
	public static string URL_pushServer{
		get{
			return URL_pushServer_Final;
		}
		set{
			URL_pushServer_Final = value;
		}
	}
	private static string URL_pushServer_Final = "http://push.game.example/push/";
	
	/// <summary>
	/// Getter and setter both check stagedBuild at call time, so a value set while staged goes to
	/// the test field and is not returned once stagedBuild is false; the other paired settings
	/// below follow the same rule.
	/// </summary>
	public static string URL_challengeServer{
		get{
			if (stagedBuild){
				return URL_challengerServer_Test;
			}else{
				return URL_challengerServer_Final;
			}

		}
		set{
			if (stagedBuild){
				URL_challengerServer_Test = value;
			}else{
				URL_challengerServer_Final = value;
			}

		}
	}
	private static string URL_challengerServer_Test = "http://challenge.game.example:8083/challenge/";
	private static string URL_challengerServer_Final = "http://challenge.game.example:8082/challenge/";

	public static string URL_SavefileEndpoint{
		get{
			if (stagedBuild){
				return URL_SavefileEndpoint_Test;
			}else {
				return URL_SavefileEndpoint_Final;
			}
		}
		set{
			if (stagedBuild){
				URL_SavefileEndpoint_Test = value;
			}else{
				URL_SavefileEndpoint_Final = value;
			}
		}
	}	
	private static string URL_SavefileEndpoint_Test = "http://staging.game.example/api/"; 
	private static string URL_SavefileEndpoint_Final =	"http://api.game.example/api/";

	public static string URL_introMovie{
		get{
			if (stagedBuild){
				return URL_introMovie_Test;
			}else {
				return URL_introMovie_Final;
			}
		}
	}
	private static string URL_introMovie_Test = "https://media.game.example/StreamingAssets/intro_movie_web_OGG.ogg";
	private static string URL_introMovie_Final = "https://media.game.example/StreamingAssets/intro_movie_web_OGG.ogg";



	public static string introMovie_Filename = "Comp 2_4_ios.mov (iPad, iPhone 4 & Apple TV).m4v";

	public static string IP_saveFileServer{
		get{
			if (stagedBuild){
				return IP_saveFileServer_Test;
			}else{
				return IP_saveFileServer_Final;
			}
		}
	}
	/// <summary>
	/// Selects the test or live value for every paired URL, IP and app setting in this class; false
	/// by default.
	/// </summary>
	public static bool stagedBuild = false;
	private static string IP_saveFileServer_Test = "203.0.113.10";
	private static string IP_saveFileServer_Final =	"203.0.113.11";

	/// <summary>
	/// The three app settings below use the same stagedBuild switch on both get and set as the
	/// server URLs.
	/// </summary>
	public static string facebook_AppID {
		get{
			if (stagedBuild){
				return facebook_AppID_Test;
			}else{
				return facebook_AppID_Final;
			}
		}
		set{
			if (stagedBuild){
				facebook_AppID_Test = value;
			}else{
				facebook_AppID_Final = value;
			}
		}
	}
	private static string facebook_AppID_Test = "YOUR_TEST_FACEBOOK_APP_ID";
	private static string facebook_AppID_Final = "YOUR_FACEBOOK_APP_ID";

	public static string facebook_AppSecret{
		get{
			if (stagedBuild){
				return facebook_AppSecret_Test;
			}else{
				return facebook_AppSecret_Final;
			}
		}
		set{
			if (stagedBuild){
				facebook_AppSecret_Test = value;
			}else{
				facebook_AppSecret_Final = value;
			}
		}
	}
	private static string facebook_AppSecret_Test = "YOUR_TEST_FACEBOOK_APP_SECRET";
	private static string facebook_AppSecret_Final = "YOUR_FACEBOOK_APP_SECRET";

	public static string facebook_AppAccessToken
	{		
		get{
			if (stagedBuild){
				return facebook_AppAccessToken_Test;
			}else{
				return facebook_AppAccessToken_Final;
			}
		}
		set{
			if (stagedBuild){
				facebook_AppAccessToken_Test = value;
			}else{
				facebook_AppAccessToken_Final = value;
			}
		}
	}
	private static string facebook_AppAccessToken_Test = "YOUR_FACEBOOK_APP_ACCESS_TOKEN";
	private static string facebook_AppAccessToken_Final = "YOUR_FACEBOOK_APP_ACCESS_TOKEN";

	/// <summary>
	/// Maps the standalone gameplay scene chosen in MainMenu to a minigame type name; any other
	/// scene name gives null.
	/// </summary>
	public static string StandaloneChallengeName
	{
		get{
			switch(MainMenu.coreGameplayScene_Static){
				case "CoreGameplay_Standalone":
					return Minigame.MinigameType.THREE_POINT_SHOOTOUT.ToString();
				case "CoreGameplay_PassIt":
				return Minigame.MinigameType.PASS_IT.ToString();
			}
			return null;
		}
		
	}

	/// <summary>
	/// MinigameEndGame takes the challenged account from this object, using facebookId when present
	/// and otherwise a segment of pictureUrl.
	/// </summary>
	private FSAccount challengeID;
	public  FSAccount ChallengeID {
		get { return challengeID; }
		set { challengeID = value; }
	}
	private string challengeName;
	public string ChallengeName {
		get { return challengeName; }
		set { challengeName = value; }
	}
	private int challengeScore;
	public int ChallengeScore {
		get { return challengeScore; }
		set { challengeScore = value; }
	}

	public Minigame CurrentMiniGame
	{
		get{ return currentMiniGame;}
	}

	/// <summary>
	/// Scene name for the current minigame, loaded by OnLoadingScreen in MINIGAME mode; inside
	/// MinigameEndGame the parameter named minigame hides this field, which is why it is reached
	/// there as Manager_Game.minigame.
	/// </summary>
	private static string minigame = "";
	public static string Minigame_Static{
		get{return minigame; }
		set{minigame = value; }
	}
	/// <summary>
	/// Receives the stat boosts from minigame rewards; OnMinigameComplete sets it back to null.
	/// </summary>
	private FSPlayer minigame_currentPlayer=null;
	public FSPlayer MinigameCurrentPlayer{
		get{ return minigame_currentPlayer;}
		set{ minigame_currentPlayer = value;}
	}



	private static GameMode currentGameMode = GameMode.STARTUP;
	public static GameMode CurrentGameMode{
		get {return currentGameMode;}
		set {currentGameMode = value;}
	}


	/// <summary>
	/// Only one value is held at a time, so showing a second dialog before the first is answered
	/// changes how the first one's answer is read.
	/// </summary>
	private enum CallBackStates{
		CHANGELEVEL,
		RETURNTOMAINMENU,
		GOTO_TROPHYROOM,
		SEND_CHALLENGE,
		COMPLETE_CHALLENGE
	}
	private static CallBackStates callBackState = CallBackStates.CHANGELEVEL;

	public Minigame[] minigameList;
	public bool standaloneCourt = false;
	/// <summary>
	/// When set, Start marks IAP, FACEBOOK, UI, MISSIONS and CHAT as registered without loading the
	/// GUI and Missions scenes, and checkInit opens this scene instead of an environment.
	/// </summary>
	public string standaloneGameScene;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Static, so it survives this object being destroyed on the main menu path; once
	/// OnVideoFinished sets it, checkInit does not route to the intro again during this run.
	/// </summary>
	static bool hasPlayedIntro = false;
	void Start(){

		// Fills a default element set only when none was assigned on the component.
		if(UI_Environment.Length == 0){
			UI_Environment = new UI_Element.UI_ElementTypes[]{
				UI_Element.UI_ElementTypes.BACKGROUND_PANEL,
				UI_Element.UI_ElementTypes.MENU_WORLD,
				UI_Element.UI_ElementTypes.STAT_STRIP,
				UI_Element.UI_ElementTypes.TEST_MINIGAME,
				UI_Element.UI_ElementTypes.MENU_FRIENDS
			};
		}

		// Both are found in the scene and stay disabled until OnLevelWasLoaded enables them for an
		// environment.
		builder = (Builder)FindObjectOfType(typeof(Builder));
		picker = (AIPicker)FindObjectOfType(typeof(AIPicker));
		builder.enabled = false;
		picker.enabled = false;
		// RegisterManager may already have allocated the flags if a manager registered first; they
		// are kept as they are then.
		if(managerInits == null){
			managerInits = new bool[System.Enum.GetValues(typeof(ManagerType)).Length];
		}
		if(!string.IsNullOrEmpty(standaloneGameScene)){
			managerInits[(int)ManagerType.IAP] = managerInits[(int)ManagerType.FACEBOOK] = managerInits[(int)ManagerType.UI] = managerInits[(int)ManagerType.MISSIONS] = managerInits[(int)ManagerType.CHAT] = true;
		}else{
			// The additively loaded scenes bring in managers that are expected to register
			// themselves and set the remaining flags.
			Application.LoadLevelAdditive("GUI");
			Application.LoadLevelAdditive("Missions");
		}

		// Keeps this object and its OnLevelWasLoaded handler alive across scene loads until
		// OnLoadingScreen destroys it for the main menu.
		DontDestroyOnLoad(this.gameObject);

		// Runs once here in case every manager has already registered; otherwise Update keeps
		// retrying.
		checkInit ();
	}


	/// <summary>
	/// Returns on the first false flag, so with one manager missing nothing happens and Update
	/// calls this again next frame; once all are true it sets initialized, which stops the polling,
	/// before starting chat and choosing the first scene.
	/// </summary>
	void checkInit(){
		if(managerInits == null){
			return;
		}
		foreach(bool managerState in managerInits){
			if(managerState != true){
				return;
			}
		}
		initialized = true;
		if(cManager!=null){
			cManager.Startup ();
		}
		if(standaloneGameScene == string.Empty){
			// Index 0 is Street; the intro plays only if Street has never been seen in the save
			// and the intro has not already finished this run. VIEWINTRO makes OnLoadingScreen
			// load the video scene.
			if(!FSSave.Data.getLevelFirstSeen(0) && !hasPlayedIntro){
				currentGameMode = GameMode.VIEWINTRO; 
				FSUtility.LoadLevel("Loading");
			}else{
				LoadEnvironment(Environment.Street);
			}
		}else{
			Application.LoadLevel(standaloneGameScene);
		}
	}

	void Update(){
		if(!initialized){
			checkInit();
		}
	}

	public override void OnCallback(){

	}
	/// <summary>
	/// The meaning of playerChoice depends on which dialog set callBackState; for trophy room and
	/// main menu prompts index 0 proceeds, for challenge prompts index 1 sends a notification, and
	/// any other index does nothing.
	/// </summary>
	public override void OnCallback(int playerChoice){
		switch(callBackState){
			case CallBackStates.GOTO_TROPHYROOM:
				if(playerChoice == 0){
					LoadTrophyRoom();
				}
				break;
			case CallBackStates.RETURNTOMAINMENU:
				if(playerChoice == 0){
					LoadMainMenu();
				}
				break;
			case CallBackStates.SEND_CHALLENGE:
				if(playerChoice == 1){
					facebookManager.SendChallenge_Notification(sendingChallenge_Account, sendingChallenge_Game, sendingChallenge_Score);
				}
				break;
			case CallBackStates.COMPLETE_CHALLENGE:
				if(playerChoice == 1){
					facebookManager.SendChallenge_NotificationCompletion(sendingChallenge_Account, sendingChallenge_Game, sendingChallenge_Score,sendingChallenge_win);
				}
				break;
			case CallBackStates.CHANGELEVEL:
				// Indices 0 to 2 pick the other three environments in the same order
				// LoadEnvironmentDialog lists them; from College, 0 is Street, 1 is HighSchool and
				// 2 is Professional. Keep both lists in step.
				switch(currentEnvironment){
				case Environment.Street:
					if(playerChoice == 0){
						LoadEnvironment(Environment.HighSchool);
					} else if(playerChoice == 1){
						LoadEnvironment(Environment.College);
					} else if(playerChoice == 2){
						LoadEnvironment(Environment.Professional);
					}
					break;
				case Environment.HighSchool :
					if(playerChoice == 0){
						LoadEnvironment(Environment.Street);
					} else if(playerChoice == 1){
						LoadEnvironment(Environment.College);
					} else if(playerChoice == 2){
						LoadEnvironment(Environment.Professional);
					}
					break;
				case Environment.College:
					if(playerChoice == 0){
						LoadEnvironment(Environment.Street);
					} else if(playerChoice == 1){
						LoadEnvironment(Environment.HighSchool);
					} else if(playerChoice == 2){
						LoadEnvironment(Environment.Professional);
					}
					break;
				case Environment.Professional:
					if(playerChoice == 0){
						LoadEnvironment(Environment.Street);
					} else if(playerChoice == 1){
						LoadEnvironment(Environment.HighSchool);
					} else if(playerChoice == 2){
						LoadEnvironment(Environment.College);
					}
					break;
				}
				break;
		}
	}
	/// <summary>
	/// While true, OnApplicationPause skips its game mode switch.
	/// </summary>
	public bool isMakingPurchase;
	private void OnApplicationPause(bool paused){
		if(!isMakingPurchase){
			switch(currentGameMode){
				case GameMode.ENVIRONMENT:

					if(!paused){
					}
					break;
				case GameMode.MINIGAME:
					if(!paused){
					}
					break;
			}
		}
	}

	public static void OpenHelp (){
		OpenWebpage("http://www.game.example/faq");

	}

	public static void OpenWebpage(string url){
		Application.OpenURL(url);
	}

	/// <summary>
	/// Stores the manager in the static slot for its type with a cast, does per-type setup, and
	/// then marks the type's flag; SERVER stores nothing but still sets its flag.
	/// </summary>
	public static void RegisterManager(ManagerType mType, Object manager){
		if(instance == null){
			instance = (Manager_Game) FindObjectOfType(typeof(Manager_Game));
		}
		switch(mType){
		case ManagerType.MISSIONS:
			mManager = (Manager_Mission) manager;
			break;
		
		case ManagerType.UI:
			uiManager = (Manager_UI) manager;
			// Every UI element is switched off when the UI manager registers.
			Manager_UI.DeactivateAllUIElements(false);
			break;
		
		case ManagerType.PLAYERS:
			pManager = (Manager_Players) manager;
			break;
		
		case ManagerType.FACEBOOK:
			facebookManager = (Manager_Facebook)manager;
			if(instance == null){
				instance = (Manager_Game) FindObjectOfType(typeof(Manager_Game));
			}
			// In a standalone scene the Facebook manager keeps its own parent; otherwise it moves
			// under parent_NetLayer, which this persistent object keeps across loads.
			if(string.IsNullOrEmpty(instance.standaloneGameScene)){
				facebookManager.gameObject.transform.parent = instance.parent_NetLayer.transform;
			}
			break;

		case ManagerType.SERVER:
			break;

		case ManagerType.FRIEND:
			friendManager = (Manager_Friends)manager;
			// The friend and IAP managers' own instance fields keep the first registered object,
			// while this class's slot takes the latest.
			if(Manager_Friends.instance==null){
				Manager_Friends.instance = friendManager;
			}
			break;

		case ManagerType.IAP:
			iapManager = (Manager_IAP)manager;
			if(Manager_IAP.instance==null){
				Manager_IAP.instance = iapManager;
			}
			iapManager.gameObject.transform.parent = instance.parent_NetLayer.transform;
			break;

		case ManagerType.CHAT:
			cManager = (Manager_Chat)manager;
			break;

		case ManagerType.CHALLANGE:
			challengeManager = (Manager_Challenges)manager;
			break;
		case ManagerType.TROPHY:
			tManager = (Manager_Trophy)manager;
			break;
		}
		// Allocated here too, because a manager can register before Start has run.
		if(managerInits == null){
			managerInits = new bool[System.Enum.GetValues(typeof(ManagerType)).Length];
		}
		managerInits[(int) mType] = true;
	}

	/// <summary>
	/// Returns managers only for these five types; any other type gives null even when registered.
	/// </summary>
	public static object RetrieveManager(ManagerType mType){
		switch(mType){
		case ManagerType.MISSIONS:
			return mManager;
		case ManagerType.UI:
			return uiManager;
		case ManagerType.PLAYERS:
			return pManager;
		case ManagerType.FACEBOOK:
			return facebookManager;
		case ManagerType.FRIEND:
			return friendManager;
		default:
			return null;
		}
	}

	public static void DisableChallengeCheck(){
		challengeManager.ServerCheck(false);
	}

	public static void EnableChallengeCheck(){
		challengeManager.ServerCheck(true);
	}
	#region Loading Screen functions

	/// <summary>
	/// Turns the pending game mode into the real scene load; for example LoadEnvironment(College)
	/// sets ENVIRONMENT and College, and this loads the "College" scene.
	/// </summary>
	public static void OnLoadingScreen(LoadingScreen loadScreen){
		switch(currentGameMode){
		case GameMode.MINIGAME:
			FSUtility.LoadLevel(minigame);
			break;
		case GameMode.ENVIRONMENT:
			FSUtility.LoadLevel(GetLevelName(currentEnvironment));
			break;
		case GameMode.TROPHYROOM:
			FSUtility.LoadLevel("TrophyRoom");
			break;
		case GameMode.VIEWINTRO:
			FSUtility.LoadLevel("VideoScene");
			break;
		// Going to the main menu clears every init flag and destroys this object and the
		// interface, so a fresh Manager_Game must register its managers again.
		case GameMode.MAINMENU:
			FSUtility.LoadLevel("MainMenu");
			initialized = false;
			for(int i=0;i<managerInits.Length;i++){
				managerInits[i] = false;
			}
			Destroy(instance.gameObject);
			Destroy(uiManager.gameObject);
			break;
		}
	}
	public static void OnVideoSceneLoaded(VideoPlayer player){
		player.PlayMovie();
	}

	/// <summary>
	/// With no live instance the game goes back through the loading scene in STARTUP mode;
	/// otherwise it moves straight on to Street.
	/// </summary>
	public static void OnVideoFinished(){
		hasPlayedIntro = true;
		if(instance == null){
			currentGameMode = GameMode.STARTUP; 
			FSUtility.LoadLevel("Loading");
		}else{
			LoadEnvironment(Environment.Street);
		}
	}

	VideoPlayer videoPlayer;
	/// <summary>
	/// Runs after every scene load because this object persists; level index 1 returns before any
	/// setup.
	/// </summary>
	void OnLevelWasLoaded(int level){
		if(level == 1){
			return;
		}
		switch(currentGameMode){
		case GameMode.ENVIRONMENT:
			// Order matters: the save is loaded before the builder, players and missions get
			// OnEnvironmentLoad, and it is saved again after the seen flag is set.
			firstLoad = false;
			FSUtility.curLevel = (int)currentEnvironment;
			Physics.gravity = defaultGravity;
			// Found again on each load because the camera belongs to the newly loaded scene.
			gameCamera = (GameCam) FindObjectOfType(typeof(GameCam));
			SetUpBlendPoints();
			builder.enabled = true;
			picker.enabled = true;
			builder.GetComponent<builderCam>().enabled = true;
			FSSave.Load();
			builder.OnEnvironmentLoad();
			pManager.OnEnvironmentLoad();
			mManager.OnEnvironmentLoad();
			// Only now is the environment seen, after its first-visit setup has run; for Street
			// this also stops the intro from playing at the next start.
			FSSave.Data.levelFirstSeen[(int)currentEnvironment] = true;
			FSSave.Save();
			courtManager = (CourtPlayerManager) FindObjectOfType(typeof(CourtPlayerManager));
			// A standalone court shows its players even when its manager is not set to on start.
			if(courtManager!=null && (courtManager.onStart || standaloneCourt)){
				courtManager.SetPlayersDisplayed(FSSave.GetCoach().numPlayerSlots);
			}

			// A UI element set saved by Manager_UI is restored if one exists; otherwise the
			// UI_Environment defaults are shown.
			if(Manager_UI.lastElementSet != null && Manager_UI.lastElementSet.Length>0){
				Manager_UI.RestoreLastUIElementSet();
			}else{
				Manager_UI.EnableUIElement(UI_Environment);
			}
			break;
		case GameMode.TROPHYROOM:
			tManager.SetupTrophyRoom();
			break;
		case GameMode.MINIGAME:
			// If more than one Minigame is enabled, the last one found becomes currentMiniGame.
			Minigame[] games = (Minigame[])FindObjectsOfType (typeof(Minigame));
			for(int i = 0; i<games.Length; i++){
				if(games[i].enabled){
					currentMiniGame = games[i];
				}
			}
			Manager_UI.EnableUIElement(UI_Element.UI_ElementTypes.MINIGAME_OPTIONS);
			break;
		}
	}

	/// <summary>
	/// Turns off building, picking and the builder camera, records MINIGAME mode and the scene
	/// name, and hands that name to the minigame UI element; it starts no scene load itself.
	/// </summary>
	public static void loadMinigame(string minigameName){
		picker.enabled = false;
		builder.enabled = false;
		builder.GetComponent<builderCam>().enabled = false;
		Manager_UI.DeactivateAllUIElements();
		currentGameMode = GameMode.MINIGAME;
		minigame = minigameName;

		Manager_UI.EnableWorldScroll(true);
		((MenuWorld)(Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0])).State = MenuWorld.subMenus.subNone;

		Manager_UI.DeactivateAllUIElements();

		Physics.gravity = defaultGravity;
		((MinigameUI)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MINIGAME_UI)[0]).minigameScene = minigameName;
		((MinigameUI)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MINIGAME_UI)[0]).DisplayUIElement(true);
	}
	#endregion
	/* Loading Screen functions: END */
	/* ======================================= */

	#region Level Loading Functions


	public static void LoadEnvironment(Environment newEnv)	{
		// Only records the target and loads the loading scene; OnLoadingScreen and
		// OnLevelWasLoaded finish the switch. Passing the current environment reloads it, as
		// OnMinigameComplete does.
		currentGameMode = GameMode.ENVIRONMENT;
		currentEnvironment = newEnv;
		FSUtility.LoadLevel("Loading");
	}

	/// <summary>
	/// Each case lists the three other environments in a fixed order that OnCallback's CHANGELEVEL
	/// branch relies on; for Tutorial no dialog is shown but the state is still set.
	/// </summary>
	public void LoadEnvironmentDialog(){
		switch(currentEnvironment){
		case Environment.Street:
			uiManager.DisplayDialog( string.Empty, "Which environment would you like to go to?", null, "HighSchool", "College", "Professional", "Cancel", this);
			break;
		case Environment.HighSchool:
			Debug.Log("Manager_Game: LoadEnvironmentDialog");
			uiManager.DisplayDialog( string.Empty, "Which environment would you like to go to?", null, "Street", "College", "Professional", "Cancel", this);
			break;
		case Environment.College:
			uiManager.DisplayDialog( string.Empty, "Which environment would you like to go to?", null, "Street", "HighSchool", "Professional", "Cancel", this);
			break;
		case Environment.Professional:
			uiManager.DisplayDialog( string.Empty, "Which environment would you like to go to?", null, "Street", "HighSchool", "College", "Cancel", this);
			break;
		}
		callBackState = CallBackStates.CHANGELEVEL;
	}

	/// <summary>
	/// The trophy room UI is enabled before the scene load, and TROPHYROOM mode makes
	/// OnLoadingScreen load "TrophyRoom".
	/// </summary>
	public void LoadTrophyRoom(){
		currentGameMode = GameMode.TROPHYROOM;
		Manager_UI.DeactivateAllUIElements();
		Manager_UI.EnableUIElement(UI_Element.UI_ElementTypes.TROPHY_ROOM_UI);
		Application.LoadLevel("Loading");
	}

	/// <summary>
	/// MAINMENU mode sends the loading scene down the teardown path that clears the init flags and
	/// destroys this object.
	/// </summary>
	public void LoadMainMenu(){
		currentGameMode = GameMode.MAINMENU;
		Application.LoadLevel("Loading");
	}

	public void LoadTrophyDialog(){
		uiManager.DisplayDialog( DialogBox.Actor.WALLY,"Do you want to visit the Trophy Room?", "YES", "NO", this);
		callBackState = CallBackStates.GOTO_TROPHYROOM;
	}

	public void LoadMainMenuDialog(){
		uiManager.DisplayDialog( DialogBox.Actor.WALLY,"Are you sure you want to return to the main menu?", "YES", "NO", this);
		callBackState = CallBackStates.RETURNTOMAINMENU;
	}

	/// <summary>
	/// Both reload prompts use RETURNTOMAINMENU, so an index 0 reply takes the main menu path.
	/// </summary>
	public void LoadMainMenuWarning(){
		uiManager.DisplayDialog( DialogBox.Actor.WALLY,"The save file has been updated on another device. You must reload the game", "RELOAD", this);
		callBackState = CallBackStates.RETURNTOMAINMENU;
	}

	public void LoadMainMenu_LostConnectivity(){
		uiManager.DisplayDialog( DialogBox.Actor.WALLY,"Unable to update from server. You must reload the game", "RELOAD", this);
		callBackState = CallBackStates.RETURNTOMAINMENU;
	}
	#endregion
	/* Level Loading Functions: END */
	/* ======================================= */
	public bool IsDialogOpened;

	#region "Challenge Minigame Functions"

	/// <summary>
	/// For challenge modes it first fills the sendingChallenge fields, then either records a new
	/// challenge or settles the received one, resets the mode to NORMAL, logs analytics, sends a
	/// minigame mission event, and applies rewards to the player and coach before saving.
	/// </summary>
	private void MinigameEndGame(Minigame minigame){
		currentMiniGame = minigame;
		if(minigameMode == MinigameMode.RECEIVING_CHALLENGE || minigameMode == MinigameMode.SENDING_CHALLENGE ){
			if(challengeID != null && challengeID.facebookId != null){
				sendingChallenge_Account = challengeID.facebookId;
			}else if(challengeID != null){
				string[] urlParts = challengeID.pictureUrl.Split(new char[]{'/'});
				for(int i=0;i<urlParts.Length;i++){
					Debug.Log(i + ": " + urlParts[i]);
				}
				sendingChallenge_Account = urlParts[3];
			}
			sendingChallenge_Game = CurrentMiniGame.minigameType.ToString();
			sendingChallenge_Score = currentMiniGame.GetScore();
		}
		if(minigameMode == MinigameMode.SENDING_CHALLENGE ){
			Debug.Log("Manager_Game: Challenge Account - " + sendingChallenge_Account);
			callBackState = CallBackStates.SEND_CHALLENGE;
			uiManager.DisplayDialog( "CHALLENGE SENT", "You have a sent a challenge to " + challengeName + " to play " + currentMiniGame.minigameType.ToString().Replace("_"," ") + " and beat your score of " + currentMiniGame.GetScore()  + ".", string.Empty, "OK", "SHARE", this);
			challengeManager.NewChallenge (challengeID, CurrentMiniGame.minigameType.ToString (), currentMiniGame.GetScore ());
			mManager.SendMissionEvent(Mission.MissionType.CHALLENGE, currentMiniGame.minigameType.ToString());
		}else if (minigameMode == MinigameMode.RECEIVING_CHALLENGE) {
			// Reaching the target counts as a win: with a target of 20, a score of 20 completes
			// the challenge and 19 fails it.
			if (currentMiniGame.GetScore () >= currentChallenge.score_target) {
				callBackState = CallBackStates.COMPLETE_CHALLENGE;
				sendingChallenge_win=true;
				uiManager.DisplayDialog( "CHALLENGE COMPLETED", "You have completed the challenge to get " + currentChallenge.score_target.ToString() + " or more in " + currentMiniGame.minigameType.ToString().Replace("_"," ") + "! You scored " + currentMiniGame.GetScore().ToString() + ".", string.Empty, "OK", "SHARE", this);
			} else {
				callBackState = CallBackStates.COMPLETE_CHALLENGE;
				sendingChallenge_win=false;
				uiManager.DisplayDialog( "CHALLENGE FAILED", "You have failed the challenge to get " + currentChallenge.score_target.ToString() + " or more in " + currentMiniGame.minigameType.ToString().Replace("_"," ") + ". You scored " + currentMiniGame.GetScore().ToString() + ".", string.Empty, "OK", "SHARE", this);
			}
			challengeManager.CompleteChallenge (currentChallenge, CurrentMiniGame.GetScore ());
		}
		// Reset before the analytics and rewards below, so the next minigame starts as a normal
		// game unless a challenge mode is set again.
		minigameMode = MinigameMode.NORMAL;
		GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, minigame.minigameType.ToString(), "Score", minigame.GetScore());
		GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, minigame.minigameType.ToString(), "Time Taken", (int)(minigame.GetAnalyticGameTime()));
		GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, minigame.minigameType.ToString(), "Completed Minigame", 1);
		// The mission event carries the scene name, the score and the type name, in that order.
		System.Collections.ArrayList eventData = new System.Collections.ArrayList();
		eventData.Add (Manager_Game.minigame);
		eventData.Add (currentMiniGame.GetScore ());
		eventData.Add (CurrentMiniGame.minigameType.ToString ());
		mManager.SendMissionEvent (Mission.MissionType.MINIGAME, eventData.ToArray ());
		Minigame.MinigameReward rewards = minigame.GetRewards();
		// Rewards are applied only when the minigame returns some; the stat boosts go to the
		// current player only if one is set, while cash and coins always go to the coach before
		// saving.
		if(rewards != null){
			GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, minigame.minigameType.ToString(), "Cash Reward", rewards.Reward_cash);
			GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, minigame.minigameType.ToString(), "Coin Reward", rewards.Reward_coin);
			GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, minigame.minigameType.ToString(), "Stat Boost: Ball Handling", rewards.statIncrease_ballhandling);
			GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, minigame.minigameType.ToString(), "Stat Boost: Blocking", rewards.statIncrease_blocking);
			GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, minigame.minigameType.ToString(), "Stat Boost: Rebounding", rewards.statIncrease_rebounding);
			GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, minigame.minigameType.ToString(), "Stat Boost: Shooting", rewards.statIncrease_shooting);
			if(minigame_currentPlayer != null){
				minigame_currentPlayer.ballHandling += rewards.statIncrease_ballhandling;
				minigame_currentPlayer.blocking += rewards.statIncrease_blocking;
				minigame_currentPlayer.rebounding += rewards.statIncrease_rebounding;
				minigame_currentPlayer.shooting += rewards.statIncrease_shooting;

			}
			FSSave.GetCoach().CollectCash(rewards.Reward_cash);
			FSSave.GetCoach().CollectCoins(rewards.Reward_coin);

			FSSave.Save();
		}
	}
	public void OnMinigameComplete(Minigame minigame){
		MinigameEndGame(minigame);
		LoadEnvironment(currentEnvironment);
		minigame_currentPlayer = null;
		currentMiniGame = null;
	}

	/// <summary>
	/// Restart runs the same end-of-game step as completion, so challenges, mission events and
	/// rewards are handled each time, but no environment is loaded and the player reference is
	/// kept.
	/// </summary>
	public void OnMinigameRestart(Minigame minigame){
		MinigameEndGame(minigame);
	}

	/// <summary>
	/// Returns the first list entry with the same minigameType; a null or destroyed game, or no
	/// match, gives null.
	/// </summary>
	public Minigame GetMinigameReference(Minigame game){
		if(game){
			for(int i=0;i<minigameList.Length;i++){
				if(minigameList[i].minigameType == game.minigameType){
					return minigameList[i];
				}
			}
		}
		return null;
	}
	#endregion

	#region Camera Functions

	public static GameCam gameCamera;
	public static BlendPoint cameraLocation_Court;

	/// <summary>
	/// If several locations are tagged COURT the last one found wins; if none is found the court
	/// blend point keeps its previous value.
	/// </summary>
	public static void SetUpBlendPoints(){
		Location_World[] blendPoints = (Location_World[])FindObjectsOfType(typeof(Location_World));
		foreach(Location_World point in blendPoints){
			if(point.locationTag.Equals("COURT")){
				cameraLocation_Court = point.blendPoint;
			}
		}
	}

	/// <summary>
	/// All blends here use a fixed half-second duration and enable world scrolling first.
	/// </summary>
	public static void Camera_BlendtoCourt(){
		Manager_UI.EnableWorldScroll(true);
		gameCamera.BlendToPoint(cameraLocation_Court,.5f);
	}

	public static void Camera_BlendtoPoint(Vector3 point, Vector3 forward, Recieves_Callback caller){
		Manager_UI.EnableWorldScroll(true);
		gameCamera.BlendToPosition(point, forward, .5f, caller);

	}

	/// <summary>
	/// Delegates to the overload below, using the camera's current forward direction.
	/// </summary>
	public static void Camera_BlendtoPoint(Vector3 point, float time){
		Manager_UI.EnableWorldScroll(true);
		Camera_BlendtoPoint(point, gameCamera.transform.forward, .5f);
	}

	public static void Camera_BlendtoPoint(Vector3 point, Vector3 forward, float time){
		Manager_UI.EnableWorldScroll(true);
		gameCamera.BlendToPosition(point, forward, .5f);
	}

	#endregion

	public static void ReportError(string errorMessage){

	}
	
	public Manager_Game (){}
}
