using UnityEngine;

/// <summary>
/// The scenes of the start path, registered with the engine stand-in: each builds the objects the
/// scene holds, with the fields the game's code reads on that path. Street's scene is "HighSchool"
/// (Manager_Game.GetLevelName).
/// </summary>
public static class Scenes
{
	/// <summary>Seconds the intro movie of VideoScene runs.</summary>
	public const float IntroLength = 1f;

	/// <summary>
	/// The order is the build order: Manager_Game ignores level index 1, the Loading scene.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene("MainMenu", MainMenuScene);
		EngineHost.RegisterScene("Loading", Loading);
		EngineHost.RegisterScene("CoreGameplay", CoreGameplay);
		EngineHost.RegisterScene("GUI", Gui);
		EngineHost.RegisterScene("Missions", Missions);
		EngineHost.RegisterScene("VideoScene", VideoScene);
		EngineHost.RegisterScene("HighSchool", Environment);
	}

	/// <summary>
	/// The main menu: version and title labels, the login panel with its button, the logged-in
	/// panel and the START button (disabled until the save is downloaded), the social manager and
	/// the challenge manager.
	/// </summary>
	public static void MainMenuScene()
	{
		MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		menu.versionNumber = Add<UILabel>(menu, "Version");
		menu.titleLabels = new UILabel[] { Add<UILabel>(menu, "Title") };
		menu.mainMenu = Add<Transform>(menu, "Menu").gameObject;
		menu.loginPanel = Add<Transform>(menu.mainMenu, "LoginPanel").gameObject;
		menu.facebook_login = Button(menu.loginPanel, "Login", menu, "LoginPressed");
		menu.facebook_loggingIn = Add<Transform>(menu.loginPanel, "LoggingIn").gameObject;
		menu.facebook_logout = Button(menu.mainMenu, "Logout", menu, "LogoutPressed");
		menu.facebook_startingGame = Add<Transform>(menu.mainMenu, "StartingGame").gameObject;
		menu.facebookInfo_Name = Add<UILabel>(menu.mainMenu, "PlayerName");
		menu.standaloneOptions = Add<Transform>(menu.mainMenu, "StandaloneOptions").gameObject;
		menu.startbutton = Button(menu.mainMenu, "Start", menu, "LoadCoreGameplay");
		menu.startButton_Collider = menu.startbutton.GetComponent<Collider>();
		menu.startButton_Collider.enabled = false;
		menu.startButton_Label = Add<UILabel>(menu.startbutton, "Label");
		menu.startButton_Label.text = "LOADING...";
		menu.playIntroButton = Button(menu.mainMenu, "PlayIntro", menu, "ViewIntroPressed");
		menu.loadbar = Add<UIFilledSprite>(menu.mainMenu, "LoadBar").gameObject.AddComponent<LoadBarScript>();
		menu.fManager = new GameObject("Manager_Facebook").AddComponent<Manager_Facebook>();
		new GameObject("Manager_Challenges").AddComponent<Manager_Challenges>();
	}

	/// <summary>
	/// The loading screen: one label per environment, the first-load and normal layouts, each with
	/// its bar.
	/// </summary>
	public static void Loading()
	{
		LoadingScreen screen = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
		screen.loadingLabels = new GameObject[System.Enum.GetValues(typeof(Manager_Game.Environment)).Length];
		for (int i = 0; i < screen.loadingLabels.Length; i++)
			screen.loadingLabels[i] = Add<UILabel>(screen, "LoadingLabel" + i).gameObject;
		screen.firstLoadUI = Add<Transform>(screen, "FirstLoad").gameObject;
		screen.firstLoadBar = Add<UIFilledSprite>(screen.firstLoadUI, "Bar").gameObject.AddComponent<LoadBarScript>();
		screen.shiftyScreenRoot = Add<Transform>(screen.firstLoadUI, "Shifty").gameObject;
		screen.normalLoadUI = Add<Transform>(screen, "NormalLoad").gameObject;
		screen.normalLoadBar = Add<UIFilledSprite>(screen.normalLoadUI, "Bar").gameObject.AddComponent<LoadBarScript>();
	}

	/// <summary>
	/// The game scene: Manager_Game with the builder, the AI picker and the player and friend
	/// managers under it, the network layer with the social and store managers, and the chat,
	/// challenge and trophy managers.
	/// </summary>
	public static void CoreGameplay()
	{
		Manager_Game game = new GameObject("Manager_Game").AddComponent<Manager_Game>();
		game.standaloneGameScene = "";
		game.UI_Environment = new UI_Element.UI_ElementTypes[0];
		game.minigameList = new Minigame[0];
		game.parent_NetLayer = Add<Transform>(game, "NetLayer").gameObject;
		Builder builder = Add<Builder>(game, "Builder");
		builder.availableBuildings = new GameObject[0];
		builder.availablePlacements = new int[0];
		builder.gameObject.AddComponent<builderCam>();
		Add<AIPicker>(game, "AIPicker");
		Manager_Players players = Add<Manager_Players>(game, "Manager_Players");
		players.practiceDurations = new int[0];
		players.practiceRewards = new int[0];
		Add<Manager_Friends>(game, "Manager_Friends");
		Add<Manager_Facebook>(game.parent_NetLayer, "Manager_Facebook");
		Add<Manager_IAP>(game.parent_NetLayer, "Manager_IAP");
		new GameObject("Manager_Chat").AddComponent<Manager_Chat>();
		new GameObject("Manager_Challenges").AddComponent<Manager_Challenges>();
		new GameObject("Manager_Trophy").AddComponent<Manager_Trophy>();
	}

	/// <summary>
	/// The interface, loaded beside the game scene: Manager_UI with the screens as its children.
	/// The world menu holds the buttons and panels it switches; the friends strip makes its
	/// buttons from a template.
	/// </summary>
	public static void Gui()
	{
		Manager_UI ui = new GameObject("GUI").AddComponent<Manager_UI>();

		// Manager_UI hides the screens in this order; hiding the building panel switches world
		// scrolling on, which looks up the background panel's collider.
		Add<BuildingInfo>(ui, "BuildingInfo");
		Add<BackgroundPanel>(ui, "BackgroundPanel").gameObject.AddComponent<BoxCollider>();

		MenuWorld world = Add<MenuWorld>(ui, "MenuWorld");
		world.buttonPanel = Add<Transform>(world, "ButtonPanel").gameObject;
		world.buildButton = Button(world.buttonPanel, "Build", world, "PressedBuild");
		world.buildLabel = Add<UILabel>(world.buildButton, "Label");
		world.rosterButton = Button(world.buttonPanel, "Roster", world, "PressedRoster");
		world.missionsButton = Button(world.buttonPanel, "Missions", world, "PressedMissions");
		world.minigameButton = Button(world.buttonPanel, "Minigames", world, "PressedMinigames");
		world.courtButton = Button(world.buttonPanel, "Court", world, "PressedCourt");
		world.inviteButton = Add<BoxCollider>(world.buttonPanel, "Invite").gameObject;
		world.messagesButton = Button(world.buttonPanel, "Messages", world, "PressedMessages");
		world.exitCourtButton = Button(world, "ExitCourt", world, "PressedExitCourt");
		world.extendPosition = Add<Transform>(world, "Extend");
		world.hidePosition = Add<Transform>(world, "Hide");
		world.buildingPopup = Add<Transform>(world, "BuildingPopup").gameObject;
		world.messageNotifier = Add<Transform>(world, "MessageNotifier").gameObject;
		world.messageNumberIndicator = Add<Transform>(world, "MessageNumber").gameObject;
		world.messageNumberLabel = Add<UILabel>(world.messageNumberIndicator, "Label");
		world.clickArrow = Add<Transform>(world, "ClickArrow").gameObject;
		world.worldCamslider = Add<UISlider>(world, "CamSlider");
		world.buildMenuBackgroud = Add<UISprite>(world, "BuildBackground");
		world.buildMenuColors = new Color[] { Color.white, Color.white };
		world.stateColors = new UIStateColors[0];

		StatStrip strip = Add<StatStrip>(ui, "StatStrip");
		strip.values = new GameObject[] { Add<UILabel>(strip, "Fans").gameObject, Add<UILabel>(strip, "Coins").gameObject, Add<UILabel>(strip, "Cash").gameObject };
		strip.playerName = Add<UILabel>(strip, "Name");

		MenuFriends friends = Add<MenuFriends>(ui, "MenuFriends", delegate (MenuFriends f) {
			f.tCam = Add<Camera>(f, "FriendsCamera");
			UIViewport view = f.tCam.gameObject.AddComponent<UIViewport>();
			view.topLeft = Add<Transform>(f.tCam, "TopLeft");
			view.bottomRight = Add<Transform>(f.tCam, "BottomRight");
		});
		friends.grid = Add<GridInstantiater>(friends, "Grid");
		friends.grid.parentTrans = Add<Transform>(friends.grid, "Buttons");
		friends.grid.prefab = FriendButtonAt(friends.grid, "Template").gameObject;
		friends.staticFriendButton = FriendButtonAt(friends, "StaticFriendButton");
		friends.chatChallengePopup = Add<Transform>(friends, "ChatChallengePopup").gameObject;
		friends.chatChallengePopup.AddComponent<FollowCursor>();
		friends.addFriendTag = Add<Transform>(friends, "AddFriendTag").gameObject;
		friends.leftArrow = Add<Transform>(friends, "Left").gameObject;
		friends.rightArrow = Add<Transform>(friends, "Right").gameObject;

		MenuMinigames minigames = Add<MenuMinigames>(ui, "MenuMinigames", delegate (MenuMinigames m) { m.tCam = Add<Camera>(m, "Camera"); });
		minigames.grid = Add<GridInstantiater>(minigames, "Grid");
		minigames.menuTitle = Add<UILabel>(minigames, "Title");
		minigames.excludeFromChallenges = new Minigame.MinigameType[0];

		MenuChallenge_Select challenges = Add<MenuChallenge_Select>(ui, "MenuChallengeSelect");
		challenges.gridManager = Add<UIGrid>(challenges, "Grid");

		MenuCourt court = Add<MenuCourt>(ui, "MenuCourt");
		court.clickArrow = Add<Transform>(court, "ClickArrow").gameObject;

		Add<MissionComplete>(ui, "MissionComplete");

		DialogBox dialog = Add<DialogBox>(ui, "DialogBox");
		dialog.titleLabel = Add<UILabel>(dialog, "Title");
		dialog.textLabel = Add<UILabel>(dialog, "Text");
		dialog.actorSprite = Add<UISprite>(dialog, "Actor");
		dialog.iconSprite = Add<UISprite>(dialog, "Icon");
		dialog.buttons = new GameObject[5];
		dialog.buttonLabels = new UILabel[5];
		for (int i = 0; i < 5; i++) {
			dialog.buttons[i] = Add<UISendIntMessageOnClick>(dialog, "Button" + i).gameObject;
			dialog.buttons[i].AddComponent<BoxCollider>();
			dialog.buttonLabels[i] = Add<UILabel>(dialog.buttons[i], "Label");
		}
	}

	/// <summary>The missions: their manager; this path holds no mission objects.</summary>
	public static void Missions()
	{
		Manager_Mission missions = new GameObject("Manager_Mission").AddComponent<Manager_Mission>();
		missions.activeMissions = new Mission[0];
	}

	/// <summary>The intro: the game's own video player, with a short movie.</summary>
	public static void VideoScene()
	{
		new GameObject("VideoPlayer").AddComponent<VideoPlayer>().movieLength = IntroLength;
	}

	/// <summary>
	/// An environment: its main camera, which the game camera moves. Street's scene "HighSchool"
	/// holds no placements or pre-placed buildings on this path.
	/// </summary>
	public static void Environment()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<GameCam>();
	}

	/// <summary>A friend button: name, picture, challenge buttons; a click sends its friend's index.</summary>
	static FriendButton FriendButtonAt(Component parent, string name)
	{
		FriendButton button = Add<FriendButton>(parent, name, delegate (FriendButton b) {
			b.friendName = Add<UILabel>(b, "Name");
			b.friendPicture = Add<UITexture>(b, "Picture");
		});
		button.button_SendChallenge = Button(button.gameObject, "SendChallenge", null, "OnChallengePressed");
		button.button_BlockChallenge = Add<Transform>(button, "BlockChallenge").gameObject;
		button.gameObject.AddComponent<BoxCollider>();
		button.gameObject.AddComponent<UISendIntMessageOnClick>().functionName = "OnFriendClicked";
		return button;
	}

	/// <summary>A button: a collider, and the message its click sends to the target.</summary>
	static GameObject Button(GameObject parent, string name, Component target, string message)
	{
		GameObject button = Add<BoxCollider>(parent, name).gameObject;
		UISendMessageOnClick click = button.AddComponent<UISendMessageOnClick>();
		click.target = target != null ? target.gameObject : null;
		click.functionName = message;
		return button;
	}

	static GameObject Button(Component parent, string name, Component target, string message)
	{
		return Button(parent.gameObject, name, target, message);
	}

	static T Add<T>(Component parent, string name) where T : Component
	{
		return Add<T>(parent.gameObject, name);
	}

	/// <summary>A child object with one component (a Transform is the object's own).</summary>
	static T Add<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}

	/// <summary>A child whose fields are set before its Awake (its object starts inactive).</summary>
	static T Add<T>(Component parent, string name, System.Action<T> set) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.SetActive(false);
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}
}
