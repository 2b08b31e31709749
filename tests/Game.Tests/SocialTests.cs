/*
 * Drives the game's social features end to end: friends list, challenges, chat, the phone, the
 * level map and the standalone challenge menu. Each test writes a save holding the player and two
 * friends, builds the managers and GUI in code, and then works the menus through clicks and sent
 * messages. A local challenge server answers HTTP form posts, and Ask talks to it directly as
 * another device would. Staged objects stay inactive until Activate, so their fields are set
 * before they wake, and prefabs sit under an inactive holder that survives scene loads. Until
 * steps frames until a condition holds, because server answers arrive on other threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Friends, challenges, chat, the phone and the map (issue 11). The world is the game's start-up with
/// the managers and GUI its scenes hold, the chat stand-in and the challenge server stand-in on
/// 127.0.0.1; the friends' devices talk to those servers directly.
/// </summary>
public class SocialTests : GameTest
{
	const string Me = "100001", Ann = "200001", Bob = "200002";

	/// <summary>A minigame scene's game, whose score the test sets.</summary>
	public class PlayedGame : Minigame
	{
		/// <summary>
		/// GetScore returns this; the scene callbacks copy gameScore into it when a game scene
		/// loads.
		/// </summary>
		public int score;
		/// <summary>
		/// Defaults to the main game's only listed game; the standalone build switches it to
		/// THREE_POINT_SHOOTOUT so it matches that menu's challenge game.
		/// </summary>
		public MinigameType type = MinigameType.BALL_PUMP;
		public override MinigameType minigameType { get { return type; } }
		public override string statBoostCatagory { get { return "Ball Handling"; } }
		/// <summary>
		/// Only flips the state to PLAYING; PlayStandaloneGame later ends the game by setting
		/// POSTGAME directly.
		/// </summary>
		public override void StartMinigame() { MiniGameState = miniGameStates.PLAYING; }
		public override int GetScore() { return score; }
		/// <summary>
		/// The win flag is fixed, so the challenge tests change only the target score against a
		/// played score of 30.
		/// </summary>
		public override bool GetWin() { return true; }
		public override void OnCallback() { }
		public override void OnCallback(int playerChoice) { }
	}

	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own server, started in the
	/// constructor and disposed in Dispose.
	/// </summary>
	readonly ChallengeServer server = new ChallengeServer();
	/// <summary>
	/// Inactive objects made by Staged, waiting for Activate to wake them all together.
	/// </summary>
	readonly List<GameObject> staged = new List<GameObject>();
	/// <summary>
	/// Created on first use by Prefab; null until then.
	/// </summary>
	Transform prefabs;
	/// <summary>
	/// gameScore is read at scene-load time by the game scene callbacks, so it must be set before
	/// the game scene loads. loadingLoads counts loads of the "Loading" scene: 1 after StartGame, 2
	/// after travelling to another level.
	/// </summary>
	int gameScore = 30, loadingLoads;

	/// <summary>
	/// References to the built managers, menus and missions, kept so the tests can assert on their
	/// labels and state.
	/// </summary>
	Manager_Game game;
	DialogBox dialog;
	MenuWorld world;
	MenuFriends friends;
	MenuMinigames minigames;
	MenuChallenge popup;
	MenuChallenge_Select select;
	MinigameUI minigameUI;
	MenuPhoneMessages phone;
	MenuLevelSelect map;
	MenuChat chat;
	Mission_Social invite, talk;
	Mission_Challenge challengeMission;

	public SocialTests()
	{
		// The URL is static and is set here, before any manager is created, so every manager that
		// reads it points at this test's server.
		Manager_Game.URL_challengeServer = server.Start();
	}

	public override void Dispose()
	{
		// The server is stopped before the base class tears down the engine host.
		server.Dispose();
		base.Dispose();
	}

	// ---- helpers ----

	static FSAccount Account(string id, string name)
	{
		// firstName is the first space-separated word, so "Ann Lee" gives "Ann"; the picture URL
		// is built from "/" + id.
		return new FSAccount { facebookId = id, xmppNode = id, name = name, firstName = name.Split(' ')[0],
			pictureUrl = Facebook_EasyFB.getProfilePictureURL("/" + id, "square") };
	}

	/// <summary>The player's save: the account, two friends, the street seen, level 2 reached.</summary>
	static void WriteSave(Action<FSData> change = null)
	{
		// The shared defaults are applied first and the change runs last, so a test can add
		// challenges or override any default.
		WriteSaveFile(data => {
			data.account = Account(Me, "Local Player");
			data.account.friends = new FSAccount[] { Account(Ann, "Ann Lee"), Account(Bob, "Bob Ray") };
			// Level 0 is marked as seen and levels up to 2 are reached, so the map test expects
			// sign 3 to be locked and sign 2 to be open.
			data.levelFirstSeen[0] = true;
			data.levelReached = 2;
			if (change != null) change(data);
		});
	}

	/// <summary>A request of a friend's device (or of an earlier session) to the challenge server.</summary>
	string Ask(params string[] fields)
	{
		// Fields come as name, value pairs: ("request", "send") becomes request=send. An odd count
		// would index past the end.
		List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
		for (int i = 0; i < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
		// Blocks on the post and on the body read, and returns the body text; the tests treat "0"
		// as an empty answer.
		using (HttpClient client = new HttpClient())
			return client.PostAsync(Manager_Game.URL_challengeServer, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	string SendOnServer(string from, string to, string game, int score)
	{
		// "send" answers "1" when it succeeds. The id is then read from the first comma field of
		// the first ';'-separated record of this challenger, so the result is this challenge's id
		// only when it is listed first.
		Assert.Equal("1", Ask("request", "send", "challengerId", from, "challengeeId", to, "game", game, "targetScore", score.ToString()));
		return Ask("request", "pollallme", "challengerId", from).Split(';')[0].Split(',')[0];
	}

	/// <summary>Steps frames of 0.1 s (HTTP answers come on other threads) until done, at most 10 s.</summary>
	static void Until(Func<bool> done, string what)
	{
		// The limit is wall-clock time, while each step advances game time by 0.1 s.
		Stopwatch watch = Stopwatch.StartNew();
		while (!done()) {
			// The failure text includes the engine's logged errors, which usually explain why the
			// condition never came true.
			if (watch.Elapsed > TimeSpan.FromSeconds(10)) throw new Xunit.Sdk.XunitException("timed out waiting for " + what + "\n" + string.Join("\n", EngineHost.Errors));
			// The one-millisecond sleep gives the HTTP callback threads a chance to run between
			// frames.
			EngineHost.Step(0.1f);
			Thread.Sleep(1);
		}
	}

	static GameObject Node(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		// Deactivated before it gets a parent, so components added later do not wake until it is
		// activated.
		if (!active) go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	static T Comp<T>(Transform parent, string name) where T : Component
	{
		// Adds the component on a new child of parent (or at the root when parent is null) and
		// fills its empty fields through Wire.
		return Wire(Node(name, parent).AddComponent<T>());
	}

	/// <summary>
	/// The script as a scene holds it: unset arrays are empty, unset object, transform and widget
	/// fields point at children of its own (a texture with its material).
	/// </summary>
	static T Wire<T>(T c) where T : Component
	{
		// Only public instance fields are filled, and any field that already holds a value is
		// skipped, so values set earlier are kept.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type t = f.FieldType;
			if (f.GetValue(c) != null) continue;
			// An array field becomes an empty array of its element type, so code that loops over
			// it sees zero items rather than null.
			if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
			else if (t == typeof(GameObject)) f.SetValue(c, Node(f.Name, c.transform));
			else if (t == typeof(Transform)) f.SetValue(c, Node(f.Name, c.transform).transform);
			else if (typeof(UIWidget).IsAssignableFrom(t)) {
				// The widget goes on a child named after the field; a UITexture also gets a new
				// material built from a null shader.
				Component w = Node(f.Name, c.transform).AddComponent(t);
				if (w is UITexture) ((UITexture)w).material = new Material((Shader)null);
				f.SetValue(c, w);
			}
		}
		return c;
	}

	static GameObject Button<T>(Transform parent, string name, string function, GameObject target = null) where T : UISend
	{
		// target may stay null, and Wire has already created any child objects the button's own
		// fields need.
		T b = Comp<T>(parent, name);
		b.target = target;
		// Both casts go through object because T is generic; any UISend other than the int sender
		// is cast to UISendMessageOnClick and fails if it is neither.
		if (b is UISendIntMessageOnClick) ((UISendIntMessageOnClick)(object)b).functionName = function;
		else ((UISendMessageOnClick)(object)b).functionName = function;
		return b.gameObject;
	}

	/// <summary>A script on a new object that wakes (Awake) only at Activate, once its fields are set.</summary>
	T Staged<T>(string name, Transform parent) where T : Component
	{
		// The object is created inactive and has no parent unless one is given, and it is recorded
		// for Activate.
		GameObject go = Node(name, parent, false);
		staged.Add(go);
		// Wire fills the fields now, so they are already set when Awake runs at Activate.
		return Wire(go.AddComponent<T>());
	}

	void Activate()
	{
		// Objects wake in the order they were staged, so in StartGame Manager_Game wakes before
		// the GUI menus. Clearing the list lets later Staged calls start a new batch.
		foreach (GameObject go in staged) go.SetActive(true);
		staged.Clear();
	}

	/// <summary>A prefab: active, but under an inactive holder, as an asset is out of the scene.</summary>
	T Prefab<T>(string name) where T : Component
	{
		// The holder is inactive, so its children never run, and DontDestroyOnLoad keeps it across
		// scene loads; the children are active, so clones made from them are active.
		if (prefabs == null) {
			prefabs = Node("Prefabs", null, false).transform;
			UnityEngine.Object.DontDestroyOnLoad(prefabs.gameObject);
		}
		return Comp<T>(prefabs, name);
	}

	GameObject FriendButtonPrefab(string sendFunction)
	{
		// The send button calls sendFunction: OnFriendClicked in the main game and
		// SendChallengePressed in the standalone menu.
		FriendButton b = Prefab<FriendButton>("FriendButton");
		b.button_SendChallenge = Button<UISendIntMessageOnClick>(b.transform, "Send", sendFunction);
		Comp<UIDragPanelContents>(b.transform, "Drag");
		return b.gameObject;
	}

	Manager_Game GameManager(string standaloneScene)
	{
		// Staged, so the standalone scene and the minigame list are set before the manager's
		// Awake. An empty scene name is used for the main game.
		game = Staged<Manager_Game>("Manager_Game", null);
		game.standaloneGameScene = standaloneScene;
		// The manager lists one game, the BallPumpGame prefab, which the games menu shows as "BALL
		// PUMP".
		game.minigameList = new Minigame[] { Prefab<PlayedGame>("BallPumpGame") };
		// Builder and AIPicker are created as children of the manager.
		Comp<Builder>(game.transform, "Builder").gameObject.AddComponent<builderCam>();
		Comp<AIPicker>(game.transform, "Picker");
		return game;
	}

	// ---- the main game: start-up, GUI and managers ----

	void StartGame()
	{
		// Scene callbacks run when FSUtility loads a scene of that name; "Loading" only counts, so
		// StartGame does the environment's work by hand.
		EngineHost.RegisterScene("GUI", delegate { });
		EngineHost.RegisterScene("Loading", delegate { loadingLoads++; });
		EngineHost.RegisterScene("Missions", delegate { });
		// The score is copied from gameScore when the scene loads, not when this line runs.
		EngineHost.RegisterScene("BallPump", delegate { Make<PlayedGame>("Game").score = gameScore; });
		// Reads the file WriteSave wrote, before any manager wakes and reads FSSave.Data.
		FSSave.Load();
		// UI_Environment is set while the manager is still inactive; after start-up these two
		// elements are enabled.
		GameManager("").UI_Environment = new UI_Element.UI_ElementTypes[] { UI_Element.UI_ElementTypes.BACKGROUND_PANEL, UI_Element.UI_ElementTypes.MENU_WORLD };
		GameObject gui = new GameObject("GUI");
		BuildGui(gui.transform);

		// Missions are added through Comp, so they are active at once; their contacts MAYOR, MOGUL
		// and COACH group them on the phone.
		Transform missions = Comp<Manager_Mission>(null, "Manager_Mission").transform;
		invite = MissionOf<Mission_Social>(missions, 101, "Invite friends", Mission.missionCatagories.MAYOR);
		talk = MissionOf<Mission_Social>(missions, 102, "Talk smack", Mission.missionCatagories.MOGUL);
		// The invite mission keeps its default action, which the friends test shows counting
		// invites; this one counts chats.
		talk.type = Mission_Social.SocialAction.CHAT;
		challengeMission = MissionOf<Mission_Challenge>(missions, 103, "Challenge friends", Mission.missionCatagories.COACH);
		// With a threshold of 3 the phone shows "0 OF 3 INVITES SENT" for the invite mission.
		invite.threshold = talk.threshold = challengeMission.threshold = 3;
		// Any game played in challenge mode moves the challenge mission on, which is how sending a
		// BALL PUMP score counts it.
		challengeMission.anyMinigame = true;

		Make<Manager_Facebook>("Manager_Facebook");
		Make<Manager_Challenges>("Manager_Challenges");
		Make<Manager_Chat>("Manager_Chat");
		Make<Manager_Players>("Manager_Players");
		Make<Manager_Friends>("Manager_Friends");
		Make<Manager_IAP>("Manager_IAP");
		Make<Manager_Trophy>("Manager_Trophy");
		// Wakes Manager_Game and the whole GUI that BuildGui staged, after the plain managers
		// above were made.
		Activate();
		gui.AddComponent<Manager_UI>();

		// Start-up: every manager registers, chat connects, and the game loads the street.
		Until(() => Application.loadedLevelName == "Loading", "the environment load");
		// The environment scene's part: the level's missions and its interface.
		Manager_Game.mManager.OnEnvironmentLoad();
		// Done after OnEnvironmentLoad, and one frame is then stepped so the world menu and
		// background are shown before the test acts.
		Manager_UI.EnableUIElement(game.UI_Environment);
		Frames(1);
	}

	static T MissionOf<T>(Transform parent, int id, string title, Mission.missionCatagories contact) where T : Mission
	{
		// The game object is named after the title, and each mission is set to the street
		// environment, active and visible.
		T m = Comp<T>(parent, title);
		m.missionID = id;
		m.missionTitle = title;
		m.catagory = contact;
		m.environment = Mission.environments.STREET;
		m.isActive = m.isVisible = true;
		return m;
	}

	void BuildGui(Transform gui)
	{
		// Used by the friends popup's FollowCursor below.
		Camera uiCam = Comp<Camera>(gui, "UICamera");
		dialog = Staged<DialogBox>("Dialog", gui);
		// Five buttons, each calling PressedButton and each carrying a label; the tests press
		// button 0 to close a dialog and button 1 to share.
		dialog.buttons = new GameObject[5];
		dialog.buttonLabels = new UILabel[5];
		for (int i = 0; i < 5; i++) {
			dialog.buttons[i] = Button<UISendIntMessageOnClick>(dialog.transform, "Button" + i, "PressedButton");
			dialog.buttonLabels[i] = Comp<UILabel>(dialog.buttons[i].transform, "Label");
		}
		// The background panel gets a child collider.
		Comp<BoxCollider>(Staged<BackgroundPanel>("Background", gui).transform, "Collider");
		Staged<BuildingInfo>("BuildingInfo", gui);
		// MenuCourt's clickArrow, filled by Wire, gets a child that carries WorldToScreenSpace.
		Node("Follow", Staged<MenuCourt>("Court", gui).clickArrow.transform).AddComponent<WorldToScreenSpace>();
		world = Staged<MenuWorld>("World", gui);
		world.worldCamslider = Node("Slider", world.transform).AddComponent<UISlider>();
		// Two colors; the standalone court test expects the build menu background to be the second
		// one, green.
		world.buildMenuColors = new Color[] { Color.white, Color.green };

		GameObject friendPrefab = FriendButtonPrefab("OnFriendClicked");
		// The row itself also sends OnFriendClicked, so clicking a friend row opens the chat and
		// challenge popup.
		friendPrefab.AddComponent<UISendIntMessageOnClick>().functionName = "OnFriendClicked";
		friends = Staged<MenuFriends>("Friends", gui);
		friends.tCam = Comp<Camera>(friends.transform, "FriendsCam");
		UIViewport view = Wire(friends.tCam.gameObject.AddComponent<UIViewport>());
		// The viewport's bottom-right corner is set to x = 900.
		view.bottomRight.localPosition = new Vector3(900, 0, 0);
		friends.grid = Comp<GridInstantiater>(friends.transform, "Grid");
		friends.grid.prefab = friendPrefab;
		// Each grid instance is offset 100 units along x from the one before.
		friends.grid.normalOffset = new Vector3(100, 0, 0);
		// The player's own fixed button, apart from the grid of friends.
		friends.staticFriendButton = Comp<FriendButton>(friends.transform, "Me");
		friends.chatChallengePopup.AddComponent<FollowCursor>().uiCamera = uiCam;
		// Both popup buttons send to the friends menu; the tests find them by the names "Chat" and
		// "Challenge".
		Button<UISendMessageOnClick>(friends.chatChallengePopup.transform, "Chat", "OnChatPressed", friends.gameObject);
		Button<UISendMessageOnClick>(friends.chatChallengePopup.transform, "Challenge", "OnChallengePressed", friends.gameObject);

		MinigamePanel panel = Prefab<MinigamePanel>("MinigamePanel");
		// Play and Unlock each call their own function on the panel.
		panel.playButton = Button<UISendIntMessageOnClick>(panel.transform, "Play", "PressedPanelButton");
		panel.unlockButton = Button<UISendIntMessageOnClick>(panel.transform, "Unlock", "PressedUnlock");
		minigames = Staged<MenuMinigames>("Minigames", gui);
		minigames.tCam = Comp<Camera>(minigames.transform, "ListCam");
		minigames.grid = Comp<GridInstantiater>(minigames.transform, "Grid");
		// The games menu builds its list from this panel prefab, one panel per listed game.
		minigames.grid.prefab = panel.gameObject;

		popup = Staged<MenuChallenge>("ChallengePopup", gui);
		popup.cam = Comp<Camera>(popup.transform, "Cam");

		MenuChallenge_SelectPanel row = Prefab<MenuChallenge_SelectPanel>("ChallengeRow");
		// Both buttons send to the row itself; rows are later found under the grid by the friend's
		// name.
		Button<UISendMessageOnClick>(row.transform, "SendButton", "SendChallenge", row.gameObject);
		Button<UISendMessageOnClick>(row.transform, "PlayButton", "DoChallenge", row.gameObject);
		select = Staged<MenuChallenge_Select>("ChallengeSelect", gui);
		select.challengePanelPrefab = row.gameObject;
		select.gridManager = Comp<UIGrid>(select.transform, "Grid");

		minigameUI = Staged<MinigameUI>("MinigameUI", gui);
		minigameUI.mainWheelSprites = new UIFilledSprite[] { Comp<UIFilledSprite>(minigameUI.transform, "Wheel") };
		// The loading text is filled by Wire and gets a rotating component.
		minigameUI.loadingText.gameObject.AddComponent<rotateAxis>();
		minigameUI.loadingFG = Comp<LoadBarScript>(minigameUI.transform, "Bar");
		minigameUI.endPanel = Comp<MinigameEndUI>(minigameUI.transform, "End");
		minigameUI.stats = Comp<StatStrip>(minigameUI.transform, "Stats");
		minigameUI.stats.values = new GameObject[3];
		for (int i = 0; i < 3; i++) minigameUI.stats.values[i] = Comp<UILabel>(minigameUI.stats.transform, "Value" + i).gameObject;
		minigameUI.sequenceWidgets = new UIWidget[] { Comp<UILabel>(minigameUI.transform, "Sequence") };
		// Shortened so the overlay is ready within a few 0.1 s steps.
		minigameUI.startupDuration = 0.5f;

		PhoneMessage message = Prefab<PhoneMessage>("PhoneMessage");
		// A message row is clickable as a whole and sends OnMessageClicked; rows are dragged
		// through the camera.
		message.gameObject.AddComponent<UISendIntMessageOnClick>().functionName = "OnMessageClicked";
		message.gameObject.AddComponent<UIDragCamera>();
		phone = Staged<MenuPhoneMessages>("Phone", gui);
		phone.animObject = Comp<Animation>(phone.transform, "Anim");
		phone.rotateVector = new Vector3(0, 0, 90);
		// Short animation so the phone opens within the 30 frames the phone tests step.
		phone.animTime = 0.2f;
		phone.tCam = Comp<Camera>(phone.transform, "PhoneCam");
		phone.tCam.gameObject.AddComponent<UIDraggableCamera>();
		// The grid hangs under messageObject, which Wire created.
		phone.grid = Comp<GridInstantiater>(phone.messageObject.transform, "Grid");
		phone.grid.prefab = message.gameObject;
		phone.contactLabels = new UILabel[5];
		// Five contact labels; the phone test expects missions on indexes 0 to 3 and challenges on
		// 4.
		for (int i = 0; i < 5; i++) phone.contactLabels[i] = Comp<UILabel>(phone.contactButtons.transform, "Contact" + i);

		map = Staged<MenuLevelSelect>("Map", gui);
		map.buttons = new LevelButton[4];
		for (int i = 0; i < 4; i++) {
			map.buttons[i] = Comp<LevelButton>(map.mapObject.transform, "Sign" + i);
			// Sign i stands for level i, so 3 is the first level past levelReached = 2.
			map.buttons[i].level = i;
		}

		chat = Staged<MenuChat>("Chat", gui);
		chat.input = Comp<UIInput>(chat.transform, "Input");
		// Key events go to the chat menu, which is how Enter sends the typed line.
		chat.input.eventReceiver = chat.gameObject;
		chat.textList = Comp<UITextList>(chat.transform, "Lines");
	}

	// ---- jobs ----

	[Fact]
	public void FriendsList_ShowsFriendsAndAddSlots_InvitesChatsChallengesOncePerFriend()
	{
		// Sent before start-up, so the sent-challenges poll finds it and Bob counts as already
		// challenged.
		string toBob = SendOnServer(Me, Bob, "BALL_PUMP", 40);
		WriteSave();
		StartGame();

		// Nine slots: the two friends, then add-friend slots (index -1) that name no friend.
		GameObject[] slots = friends.grid.GridInstances;
		// Nine slots in all, of which only the first two are friends.
		Assert.Equal(9, slots.Length);
		FriendButton annButton = slots[0].GetComponent<FriendButton>();
		// The name label shows the first name in capitals.
		Assert.Equal("ANN", annButton.friendName.text);
		Assert.Equal("Bob Ray", slots[1].name);
		// The picture URL built by Facebook_EasyFB for the account starts with https.
		Assert.StartsWith("https:", FSSave.Data.account.friends[0].pictureUrl);
		FriendButton add = slots[5].GetComponent<FriendButton>();
		Assert.Equal(-1, add.index);
		// An add slot has its name label hidden.
		Assert.False(add.friendName.gameObject.activeSelf);

		// An add slot invites through Facebook (mission SOCIAL INVITE) and opens the popup.
		Click(add);
		// Clicking an add slot sends one Facebook invite and moves the invite mission to 1 of 3.
		Assert.Single(Facebook_EasyFB.Invites);
		Assert.Equal(1, (int)invite.MyData.progress[0]);
		Assert.True(friends.chatChallengePopup.activeSelf);
		// It names no friend, so its popup's challenge button challenges no one.
		Click(friends.chatChallengePopup.transform.Find("Challenge"));
		// The challenge button of an add slot leaves the games menu closed.
		Assert.False(minigames.gameObject.activeSelf);

		// Chat is not there yet: the popup's chat button says so (mission SOCIAL CHAT).
		Click(annButton);
		// Chat is not available from this popup: it shows a dialog and still counts for the chat
		// mission.
		Click(friends.chatChallengePopup.transform.Find("Chat"));
		Assert.Equal("Coming Soon! Talking smack with Friends is part of the game!", dialog.textLabel.text);
		Assert.Equal(1, (int)talk.MyData.progress[0]);
		Click(dialog.buttons[0].transform);

		// Challenge: the games menu opens in challenge mode for Ann...
		Click(friends.chatChallengePopup.transform.Find("Challenge"));
		// The games menu opens in challenge mode, with the clicked friend's account object held as
		// ChallengeID.
		Assert.True(minigames.gameObject.activeSelf);
		Assert.Equal("CHOOSE THE CHALLENGE GAME", minigames.menuTitle.text);
		Assert.Same(FSSave.Data.account.friends[0], game.ChallengeID);
		Send(minigames, "PressedCancel");

		// ...but not for Bob, who still has one of ours open.
		Until(() => Manager_Challenges.challenges_sent.ContainsKey(toBob), "the sent challenges poll");
		// Waits until the poll has registered the challenge to Bob, or the one-challenge rule
		// would not apply yet.
		Click(slots[1].transform);
		Click(friends.chatChallengePopup.transform.Find("Challenge"));
		// With one challenge to Bob still open, a second one is refused and the games menu stays
		// closed.
		Assert.Equal("Sorry, you can only have one active challenge with another user. Please select someone else", dialog.textLabel.text);
		Assert.False(minigames.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>Plays the loaded minigame scene from the overlay's start button to its exit button.</summary>
	void PlayLoadedGame()
	{
		// The scene callback creates the game, but the test waits until Manager_Game has picked it
		// up as CurrentMiniGame.
		Until(() => Application.loadedLevelName == "BallPump" && game.CurrentMiniGame != null, "the game scene");
		Send(minigameUI, "OnStartPress");
		// Two frames between start and exit let the game run; the exit returns to the street
		// through the Loading scene.
		Frames(2);
		Send(minigameUI, "OnExitPressed");
		Until(() => Application.loadedLevelName == "Loading", "the return to the street");
	}

	[Fact]
	public void SendChallenge_GamePlayedInChallengeMode_ReachesTheServer()
	{
		WriteSave();
		StartGame();
		// Friend row 0 is Ann, so the challenge goes to her.
		Click(friends.grid.GridInstances[0].transform);
		Click(friends.chatChallengePopup.transform.Find("Challenge"));

		// The games menu lists the game; playing it in challenge mode sends the score to Ann.
		GameObject panel = minigames.grid.GridInstances[0];
		// The panel name is the game type with its underscore made a space.
		Assert.Equal("BALL PUMP", panel.GetComponent<MinigamePanel>().nameLabel.text);
		gameScore = 30;
		Click(panel.GetComponent<MinigamePanel>().playButton.transform);
		// Pressing Play from a challenge opened this way puts the manager in sending mode before
		// the scene loads.
		Assert.Equal(Manager_Game.MinigameMode.SENDING_CHALLENGE, game.minigameMode);
		PlayLoadedGame();

		Assert.Equal("CHALLENGE SENT", dialog.titleLabel.text);
		Assert.Equal("You have a sent a challenge to ANN to play BALL PUMP and beat your score of 30.", dialog.textLabel.text);
		// The sent challenge counts once for the challenge mission, since it accepts any game.
		Assert.Equal(1, (int)challengeMission.MyData.progress[0]);
		// pollnewme answers "0" until the new challenge reaches the server; then its fields are
		// id, challenger, challengee, game, score.
		Until(() => Ask("request", "pollnewme", "challengerId", Me) != "0", "the challenge on the server");
		string[] sent = Ask("request", "pollnewme", "challengerId", Me).Split(',');
		Assert.Equal(new[] { Me, Ann, "BALL_PUMP", "30" }, new[] { sent[1], sent[2], sent[3], sent[4] });
		Until(() => Manager_Challenges.challenges_sent.ContainsKey(sent[0]), "the sent challenge");
		// Loaded from disk again, to show the sent challenge was written to the save file and not
		// only kept in memory.
		FSSave.Load();
		Assert.Equal(sent[0], ((FSChallenge)Assert.Single(FSSave.Data.challenges)).getID());

		// SHARE tells Ann on Facebook.
		Click(dialog.buttons[1].transform);
		// The notification is recorded as the friend's id, a colon, and the text.
		Assert.Equal(Ann + ": Local Player has challenged you to beat a score of 30 in BALL PUMP!", Assert.Single(Facebook_EasyFB.Notifications));
		Assert.Empty(EngineHost.Errors);
	}

	[Theory]
	[InlineData(20, "CHALLENGE COMPLETED")]
	[InlineData(40, "CHALLENGE FAILED")]
	public void ReceivedChallenge_PolledAcceptedAndPlayed_CompletionSent(int target, string outcome)
	{
		// A target of 20 is beaten by the played 30 and a target of 40 is not, which picks the
		// dialog title expected in each case.
		string id = SendOnServer(Ann, Me, "BALL_PUMP", target);
		WriteSave();
		StartGame();

		// The poll finds Ann's challenge and asks the player.
		Until(() => popup.gameObject.activeSelf, "the challenge popup");
		// The start-up poll finds the challenge, stores it in the save and opens the accept popup.
		Assert.Equal("Ann Lee has challenged you in BALL PUMP with a score of " + target + ". Do you accept the challenge?", popup.mainText.text);
		Assert.Equal(id, ((FSChallenge)Assert.Single(FSSave.Data.challenges)).getID());

		gameScore = 30;
		Send(popup, "PressedYes");
		// Accepting switches to receiving mode before the game scene loads.
		Assert.Equal(Manager_Game.MinigameMode.RECEIVING_CHALLENGE, game.minigameMode);
		PlayLoadedGame();

		Assert.Equal(outcome, dialog.titleLabel.text);
		Assert.EndsWith("You scored 30.", dialog.textLabel.text);
		Until(() => Ask("request", "pollcompletedme", "challengerId", Ann) != "0", "the completion on the server");
		string[] done = Ask("request", "pollcompletedme", "challengerId", Ann).Split(',');
		// In the completion record, field 0 is the id, field 6 the player's score and field 7 is
		// "1".
		Assert.Equal(new[] { id, "30", "1" }, new[] { done[0], done[6], done[7] });
		// The next poll no longer lists it, so it leaves the save.
		Until(() => FSSave.Data.challenges.Count == 0 && Manager_Challenges.challenges_recieved.Count == 0, "the completed challenge to go");
		// The share button sends one notification in either outcome.
		Click(dialog.buttons[1].transform);
		Assert.Single(Facebook_EasyFB.Notifications);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void SentChallengeResult_ShownThenMarkedSeenAndRemoved()
	{
		string id = SendOnServer(Me, Bob, "BALL_PUMP", 30);
		// Bob has already completed the challenge on the server with 50 before the game starts.
		Assert.Equal("1", Ask("request", "completed", "id", id, "completedScore", "50"));
		WriteSave(data => data.challenges.Add(new FSChallenge(id, Me, Bob, "BALL_PUMP", 30, DateTime.UtcNow)));
		StartGame();
		// The saved challenge is known as sent at once after start-up, before any poll answers.
		Assert.True(Manager_Challenges.challenges_sent.ContainsKey(id));

		Until(() => dialog.gameObject.activeSelf, "the result dialog");
		// The dialog names the friend and both scores: his 50 and the player's target of 30.
		Assert.Equal("Bob Ray has met your challenge in BALL PUMP with a score of 50. You scored 30.", dialog.textLabel.text);
		// Once the result is shown, it is marked seen on the server, after which pollcompletedme
		// answers "0".
		Until(() => Ask("request", "pollcompletedme", "challengerId", Me) == "0", "the seen mark");
		Until(() => FSSave.Data.challenges.Count == 0 && Manager_Challenges.challenges_sent.Count == 0, "the challenge to go");
		FSSave.Load();
		Assert.Empty(FSSave.Data.challenges);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ChallengeList_PerFriend_SendsOrPlaysTheReceivedOne()
	{
		string fromAnn = SendOnServer(Ann, Me, "BALL_PUMP", 20);
		SendOnServer(Me, Bob, "BALL_PUMP", 30);
		WriteSave();
		StartGame();
		// ServerChecked means the start-up polls have answered, so both challenges are known
		// before the list opens.
		Until(() => Manager_Challenges.ServerChecked, "the challenge polls");

		Send(world, "PressedChallenges");
		MenuChallenge_SelectPanel annRow = select.gridManager.transform.Find("Ann Lee").GetComponent<MenuChallenge_SelectPanel>();
		MenuChallenge_SelectPanel bobRow = select.gridManager.transform.Find("Bob Ray").GetComponent<MenuChallenge_SelectPanel>();
		// Ann's row has neither overlay; Bob's row has both, since he already holds a challenge
		// from the player.
		Assert.False(annRow.recieveOverlay.enabled);
		Assert.False(annRow.sendOverlay.enabled);
		Assert.True(bobRow.recieveOverlay.enabled);
		Assert.True(bobRow.sendOverlay.enabled);

		// Send: the games menu in challenge mode, for Ann.
		Click(annRow.transform.Find("SendButton"));
		// The list's send button opens the same challenge-mode games menu as the friends popup.
		Assert.Equal("CHOOSE THE CHALLENGE GAME", minigames.menuTitle.text);
		Assert.Equal("Ann Lee", game.ChallengeName);
		Send(minigames, "PressedCancel");

		// Play: Bob sent nothing; Ann's challenge starts its game.
		Click(bobRow.transform.Find("PlayButton"));
		// Playing from a friend who sent nothing opens a dialog and starts no game.
		Assert.Equal("You have not recieved any challenges from this player", dialog.textLabel.text);
		Click(dialog.buttons[0].transform);
		Click(annRow.transform.Find("PlayButton"));
		Assert.Equal(Manager_Game.MinigameMode.RECEIVING_CHALLENGE, game.minigameMode);
		// Ann's row plays her challenge: the game is set to receiving mode with that challenge as
		// current.
		Assert.Equal(fromAnn, game.currentChallenge.ID);
		Until(() => Application.loadedLevelName == "BallPump", "the game scene");
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ChallengeList_CancelThroughItsMaster_ClosesAndTellsTheWorldMenu()
	{
		WriteSave();
		StartGame();
		Send(world, "PressedChallenges");
		// Opening the list puts the world menu in its challenge sub-menu state.
		Assert.Equal(MenuWorld.subMenus.subChallenge, world.State);

		// Whatever holds the list as a UI element (its master, a dialog it opened) cancels it so.
		UI_Element list = Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_CHALLENGE_SELECT)[0];
		// Cancelling through the UI element lookup closes the list and also returns the world menu
		// to subNone.
		list.PressedCancel();
		Assert.False(select.gameObject.activeSelf);
		Assert.Equal(MenuWorld.subMenus.subNone, world.State);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Chat_WithAFriend_BothWaysWithHistory()
	{
		WriteSave();
		StartGame();
		// Ann's phone is a second chat client on the local server, which the test reads from.
		XmppClient annPhone = XmppServer.Connect(Ann + "@localhost/phone", "secret");
		// A message from an id that is no friend; only Ann's "hi" is expected in her history
		// below.
		XmppServer.Connect("300001@localhost/web", "x").Send(Me + "@localhost", "buy coins!");
		annPhone.Send(Me + "@localhost", "hi");
		Frames(1);

		// Nothing in the game opens the chat window (the friends popup says "Coming Soon"), so the
		// host opens it as its button would: the history comes from the chat manager.
		chat.Setup(FSSave.Data.account.friends[0], string.Empty);
		// Setup with a friend account opens the window and loads that friend's history.
		Assert.True(chat.gameObject.activeSelf);
		Assert.Equal("Ann Lee", chat.playerName.text);
		Assert.Equal(new[] { "Ann Lee - hi" }, chat.textList.lines);

		// The player types and presses Enter; Ann's phone gets it from the player's chat id.
		chat.input.text = "hello";
		// The input must be selected for Enter to send; the key is held for one frame and then
		// released.
		chat.input.selected = true;
		EngineHost.SetKey(KeyCode.Return, true);
		Frames(1);
		EngineHost.SetKey(KeyCode.Return, false);
		XmppMessage got;
		Assert.True(annPhone.Receive(out got));
		Assert.Equal(Me + "@localhost/game", got.from);
		Assert.Equal("hello", got.body);
		// After sending, the input is empty and Ann's client sees the message from the player's
		// "game" resource.
		Assert.Equal("", chat.input.text);

		// Ann's answer shows in the open window; Bob's only goes to his log.
		annPhone.Send(Me + "@localhost", "yo");
		// Bob's message arrives while Ann's window is open.
		XmppServer.Connect(Bob + "@localhost/phone", "x").Send(Me + "@localhost", "hey");
		Frames(1);
		// Live lines in the open window are color-tagged, while the history lines loaded by Setup
		// use "name - text".
		Assert.Equal(new[] { "Ann Lee - hi", "[FFFFFF]You: hello[-]", "[FFF000]Ann Lee: yo[-]" }, chat.textList.lines);

		Send(chat, "PressedCancel");
		chat.Setup(FSSave.Data.account.friends[0], string.Empty);
		// Reopened, the window rebuilds the whole history in the plain format, including the
		// player's own line.
		Assert.Equal(new[] { "Ann Lee - hi", "You - hello", "Ann Lee - yo" }, chat.textList.lines);
		Assert.Equal("hey", Manager_Game.cManager.GetChatLog(FSSave.Data.account.friends[1]).entries[0].message);
		// Closed, the window opens again for another friend.
		Send(chat, "PressedCancel");
		// Opening for Bob after closing shows his name.
		chat.Setup(FSSave.Data.account.friends[1], string.Empty);
		Assert.True(chat.gameObject.activeSelf);
		Assert.Equal("Bob Ray", chat.playerName.text);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Phone_MissionsByContact_ReceivedChallengeRowStartsItsGame()
	{
		string fromAnn = SendOnServer(Ann, Me, "BALL_PUMP", 20);
		WriteSave();
		StartGame();
		// Waits until the poll has stored Ann's challenge as received, so the phone's challenge
		// contact counts it.
		Until(() => Manager_Challenges.challenges_recieved.ContainsKey(fromAnn), "the received challenge");

		Send(world, "PressedMessages");
		// Thirty frames let the phone's open animation finish.
		Frames(30);
		Assert.Equal(new[] { "0 AVAILABLE MISSIONS", "1 AVAILABLE MISSIONS", "1 AVAILABLE MISSIONS", "1 AVAILABLE MISSIONS", "1 AVAILABLE CHALLENGES" },
			Array.ConvertAll(phone.contactLabels, l => l.text));

		// The mayor's messages: the invite mission, open to play.
		Send(phone, "ContactPressed", 2);
		// Contact 2 is the mayor; its only mission is the invite, shown with progress and no lock.
		PhoneMessage row = phone.grid.GridInstances[0].GetComponent<PhoneMessage>();
		Assert.Equal("Mayor", phone.messageHeader.text);
		Assert.Equal("Invite friends", row.messageLabel.text);
		Assert.Equal("0 OF 3 INVITES SENT", row.progressLabel.text);
		Assert.False(row.lockSymbol.enabled);
		Send(phone, "OnBackPressed");

		// The challenges: Ann's row, its bubble, and the bubble starts the game.
		Send(phone, "ContactPressed", 4);
		// Contact 4 lists received challenges: one row per challenge, headed by the sender's name
		// and carrying the challenge id.
		row = phone.grid.GridInstances[0].GetComponent<PhoneMessage>();
		Assert.Equal("Ann Lee's CHALLENGE", row.messageLabel.text);
		Assert.Equal(fromAnn, row.missionIDLabel.text);
		Click(row);
		// Clicking the row shows a bubble with the target and the game.
		Assert.Equal("Score 20 or more in BALL PUMP.", phone.messageBubbleLabel.text);
		Send(phone, "OnBubblePressed");
		// The bubble starts Ann's challenge in receiving mode with her account as ChallengeID.
		Assert.Equal(Manager_Game.MinigameMode.RECEIVING_CHALLENGE, game.minigameMode);
		Assert.Same(FSSave.Data.account.friends[0], game.ChallengeID);
		Until(() => Application.loadedLevelName == "BallPump", "the game scene");
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PhoneMap_TravelsToReachedLevelsOnly()
	{
		WriteSave();
		StartGame();
		Send(world, "PressedMapButton");
		Frames(30);
		// After 30 frames the map is open: sign 0 marks the current street, sign 2 is open and
		// sign 3 is locked.
		Assert.True(map.mapObject.activeSelf);
		Assert.True(map.buttons[0].youAreHere.activeSelf);
		Assert.False(map.buttons[2].lockedSprite.activeSelf);
		Assert.True(map.buttons[3].lockedSprite.activeSelf);

		Send(map, "OnSignPressed", 3);
		Assert.Equal("Sorry, but you haven't unlocked that level yet.", dialog.textLabel.text);
		// The locked sign opens a dialog and loads nothing, so the Loading count stays at 1 from
		// start-up.
		Assert.Equal(1, loadingLoads);
		Click(dialog.buttons[0].transform);

		Send(map, "OnSignPressed", 2);
		// An open sign closes the map, turns scrolling back on and loads the level through the
		// Loading scene.
		Assert.False(map.gameObject.activeSelf);
		Assert.True(Manager_UI.ScrollingEnabled);
		Until(() => loadingLoads == 2, "the college load");
		Assert.Equal(Manager_Game.Environment.College, Manager_Game.currentEnvironment);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void WorldMapBuilding_ZoomsInAndOutWithTheRightButton_ThenEntersItsLevel()
	{
		WriteSave();
		StartGame();
		// A main camera at height 200 gives the zoom a start point to return to.
		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 200, 0);
		camera.AddComponent<Camera>();
		camera.AddComponent<GameCam>();
		camera.AddComponent<BlendPointController>();
		LevelSelector college = Make<LevelSelector>("College");
		college.levelNumber = 2;
		college.environment = Manager_Game.Environment.College;
		college.blendTime = 1f;
		// The building's close view sits at (50, 20, 50), the point the camera should reach when
		// zoomed in.
		Comp<EditorCam>(college.transform, "CloseView").transform.position = new Vector3(50, 20, 50);
		Frames(2);

		Click(college);
		// The first click zooms in and hides the world menu; 1.5 s covers the blend time of 1 s.
		Assert.True(Building.anyZoomed);
		Assert.False(world.gameObject.activeSelf);
		EngineHost.Run(1.5f);
		Assert.True(Vector3.Distance(new Vector3(50, 20, 50), camera.transform.position) < 0.5f);

		// The right button zooms back out to the world.
		EngineHost.SetMouseButton(1, true);
		// The right mouse button is held for one frame, then the camera gets another 1.5 s to
		// blend back out.
		Frames(1);
		EngineHost.SetMouseButton(1, false);
		EngineHost.Run(1.5f);
		Assert.True(Vector3.Distance(new Vector3(0, 200, 0), camera.transform.position) < 0.5f);
		Assert.True(world.gameObject.activeSelf);

		// Zoom in again, then a second click enters the level.
		Click(college);
		// A click on a zoomed building enters its level, which loads the college and ends the
		// zoom.
		Assert.False(world.gameObject.activeSelf);
		Click(college);
		Until(() => loadingLoads == 2, "the college load");
		Assert.Equal(Manager_Game.Environment.College, Manager_Game.currentEnvironment);
		Assert.False(Building.anyZoomed);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void StandaloneCourt_Start_LoadsTheSaveAndShowsTheCourtMenu()
	{
		WriteSave();
		StartGame();
		// Coins collected in memory only; the court scene reloads the save, so the count is back
		// to 0.
		FSSave.Data.coach.CollectCoins(500);
		EngineHost.RegisterScene("Court_Street", delegate {
			GameObject court = new GameObject("Court");
			court.AddComponent<StandaloneCourt>();
			court.AddComponent<AIPicker>();
		});
		// Loaded like any scene, so the registered callback builds the court with StandaloneCourt
		// on it.
		FSUtility.LoadLevel("Court_Street");
		Until(() => Application.loadedLevelName == "Court_Street", "the court scene");
		Frames(1);

		Assert.True(game.standaloneCourt);
		Assert.Equal(0, FSSave.GetCoach().GetCoins());
		// On the court, scrolling is off and the world menu shows the court's edit and exit
		// controls.
		Assert.False(Manager_UI.ScrollingEnabled);
		Assert.Equal("EDIT COURT", world.buildLabel.text);
		Assert.True(world.exitCourtButton.activeSelf);
		Assert.Equal(Color.green, world.buildMenuBackgroud.color);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void SavedChallenges_AreBackAfterARestart_WithoutTheServer()
	{
		// With the server stopped, every poll fails, so what the game knows can only come from the
		// save.
		server.Stop();
		WriteSave(data => {
			data.challenges.Add(new FSChallenge("7", Ann, Me, "BALL_PUMP", 20, DateTime.UtcNow));
			data.challenges.Add(new FSChallenge("8", Me, Bob, "BALL_PUMP", 30, DateTime.UtcNow));
			((FSChallenge)data.challenges[1]).SetMiscInfo("8", Bob, true, 35, false);
		});
		StartGame();
		// The sent challenge comes back from the save already completed.
		Assert.True(Manager_Challenges.challenges_sent["8"].completed);
		// Loading the save again refreshes what is in memory.
		Manager_Challenges.instance.LoadChallengesFromSaveFile();

		// Loading again keeps both maps: 7 as received from Ann and 8 as sent to Bob.
		Assert.Equal("Ann Lee", Manager_Challenges.challenges_recieved["7"].getChallengerAccount().name);
		Assert.Equal(Bob, Manager_Challenges.challenges_sent["8"].challengee_ID);
		Assert.Single(Manager_Challenges.FindChallengesBySender(Me));
		FriendButton bobButton = friends.grid.GridInstances[1].GetComponent<FriendButton>();
		// Bob's friend row shows the block button instead of send, since a challenge to him is
		// open.
		Assert.True(bobButton.button_BlockChallenge.activeSelf);
		Assert.False(bobButton.button_SendChallenge.activeSelf);
		Send(world, "PressedChallenges");
		// The list rows agree: no received overlay for Ann, a send overlay for Bob.
		Assert.False(select.gridManager.transform.Find("Ann Lee").GetComponent<MenuChallenge_SelectPanel>().recieveOverlay.enabled);
		Assert.True(select.gridManager.transform.Find("Bob Ray").GetComponent<MenuChallenge_SelectPanel>().sendOverlay.enabled);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- the standalone build: the main menu's challenge menu, the game's end panels ----

	GameObject mainMenu;
	/// <summary>
	/// The standalone build's menu, game-over UI and played game, set up by StartStandaloneMenu and
	/// BuildStandaloneGame.
	/// </summary>
	MenuChallenge_Standalone standaloneMenu;
	StandaloneMinigameUI endUI;
	PlayedGame played;

	void StartStandaloneMenu()
	{
		// The game scene builds its game and end UI only when it loads, so the score is read at
		// that point.
		EngineHost.RegisterScene("CoreGameplay_Standalone", BuildStandaloneGame);
		// The manager names the standalone main menu scene as its own.
		GameManager("MainMenu_Standalone");
		Make<SceneData>("SceneData");

		MainMenu menu = Staged<MainMenu>("MainMenu", null);
		menu.coreGameplayScene = "CoreGameplay_Standalone";
		Comp<LoadBarScript>(menu.loadingPopup.transform, "Bar");
		mainMenu = menu.mainMenu;
		// The challenge menu component goes on the main menu's challengeMenu object and is wired
		// like the others.
		standaloneMenu = Wire(menu.challengeMenu.AddComponent<MenuChallenge_Standalone>());
		standaloneMenu.mainMenu = menu;
		// Only this game is offered in the standalone menu, so received challenges of other games
		// are not listed.
		standaloneMenu.challengeGame = Minigame.MinigameType.THREE_POINT_SHOOTOUT;
		standaloneMenu.sendChallengeGrid = Comp<UIGrid>(menu.challengeMenu.transform, "Friends");
		// Friend rows send SendChallengePressed to start a challenge to that friend.
		standaloneMenu.sendChallengePanel_Prefab = FriendButtonPrefab("SendChallengePressed");
		standaloneMenu.activeChallengeGrid = Comp<UIGrid>(menu.challengeMenu.transform, "Received");
		ChallengePanel_Standalone row = Prefab<ChallengePanel_Standalone>("ReceivedRow");
		// Accept sends AcceptChallengePressed to the row itself.
		row.button_Accept = Button<UISendMessageOnClick>(row.transform, "Accept", "AcceptChallengePressed", row.gameObject);
		Comp<UIDragPanelContents>(row.transform, "Drag");
		standaloneMenu.activeChallengePanel_Prefab = row.gameObject;
		// The main menu and its challenge menu wake before the challenge manager exists.
		Activate();
		// The menu loads the save before the challenge manager reads it.
		Make<Manager_Challenges>("Manager_Challenges");

		// The menu is opened only after the polls have answered, so its rows match the server.
		Until(() => Manager_Challenges.ServerChecked, "the challenge polls");
		Send(menu, "ChallengePressed");
		Frames(2);
	}

	void BuildStandaloneGame()
	{
		// Made when the game scene loads; it takes gameScore at that moment.
		played = Make<PlayedGame>("ThreePointGame");
		played.type = Minigame.MinigameType.THREE_POINT_SHOOTOUT;
		played.score = gameScore;
		endUI = Staged<StandaloneMinigameUI>("GameUI", null);
		endUI.currentGame = played;
		endUI.endPanels = new GameObject[5];
		// Each end panel is named after its enum value, so an enum cast to int indexes its panel.
		for (int i = 0; i < 5; i++) endUI.endPanels[i] = Node(((StandaloneMinigameUI.EndPanels)i).ToString(), endUI.transform);
		Activate();
	}

	/// <summary>The game scene loads, the game is played to its end, and the end panel's next button is pressed.</summary>
	void PlayStandaloneGame(Manager_Game.MinigameMode mode)
	{
		// Checks the mode set by the menu, starts the game, ends it a frame later and expects the
		// MAIN end panel before pressing next.
		Until(() => Application.loadedLevelName == "CoreGameplay_Standalone", "the game scene");
		Frames(1);
		Assert.Equal(mode, game.minigameMode);
		played.StartMinigame();
		Frames(1);
		played.MiniGameState = Minigame.miniGameStates.POSTGAME;
		Frames(1);
		Assert.True(endUI.endPanels[(int)StandaloneMinigameUI.EndPanels.MAIN].activeSelf);
		Send(endUI, "PressedCancel");
	}

	[Fact]
	public void StandaloneChallengeMenu_SendsToAFriend_AfterTheGame()
	{
		// Ann met an earlier challenge of ours; it is marked seen, so she can be challenged again.
		string earlier = SendOnServer(Me, Ann, "THREE_POINT_SHOOTOUT", 20);
		// Ann completes the earlier challenge with 25 before start-up.
		Assert.Equal("1", Ask("request", "completed", "id", earlier, "completedScore", "25"));
		WriteSave(data => data.challenges.Add(new FSChallenge(earlier, Me, Ann, "THREE_POINT_SHOOTOUT", 20, DateTime.UtcNow)));
		StartStandaloneMenu();
		// The menu marks the completed challenge seen, after which Ann is free to be challenged
		// again.
		Until(() => Ask("request", "pollcompletedme", "challengerId", Me) == "0", "the seen mark");
		// Opening the challenge menu hides the main menu.
		Assert.False(mainMenu.activeSelf);
		FriendButton annRow = standaloneMenu.sendChallengePanels[0];
		Assert.Equal("ANN", annRow.friendName.text);
		Assert.True(annRow.button_SendChallenge.activeSelf);
		Assert.False(annRow.button_BlockChallenge.activeSelf);
		// No received challenges, so the empty notice is shown.
		Assert.True(standaloneMenu.emptyChallenges.activeSelf);

		gameScore = 30;
		Click(annRow.button_SendChallenge.transform);
		PlayStandaloneGame(Manager_Game.MinigameMode.SENDING_CHALLENGE);

		// After the game, the challenge-sent panel shows Ann's full name and the score of 30.
		Assert.True(endUI.endPanels[(int)StandaloneMinigameUI.EndPanels.CHALLENGE_SENT].activeSelf);
		Assert.Equal("YOUR SCORE HAS BEEN SENT TO ANN LEE", endUI.challengeSent_NameLabel.text);
		Assert.Equal("30", endUI.challengeSent_ScoreLabel.text);
		// The sent challenge is known once its record shows up on the server with Ann, the game
		// and the score.
		Until(() => Manager_Challenges.challenges_sent.Count == 1, "the sent challenge");
		string[] sent = Ask("request", "pollnewme", "challengerId", Me).Split(',');
		Assert.Equal(new[] { Ann, "THREE_POINT_SHOOTOUT", "30" }, new[] { sent[2], sent[3], sent[4] });
		Assert.Empty(EngineHost.Errors);
	}

	[Theory]
	[InlineData(20, "YOU WIN!")]
	[InlineData(40, "YOU LOSE!")]
	public void StandaloneChallengeMenu_AcceptedChallenge_IsCompletedAfterTheGame(int target, string outcome)
	{
		string id = SendOnServer(Ann, Me, "THREE_POINT_SHOOTOUT", target);
		// A challenge in a game the menu does not offer, which is why only Ann's row is expected.
		SendOnServer(Bob, Me, "PASS_IT", 10);
		WriteSave();
		StartStandaloneMenu();
		ChallengePanel_Standalone annRow = Assert.Single(standaloneMenu.activeChallengePanels);
		Assert.Equal("Ann Lee", annRow.friendName.text);
		// Ann's row shows her full name, the target score and the game name with spaces.
		Assert.Equal(target.ToString(), annRow.scoreLabel.text);
		Assert.Equal("THREE POINT SHOOTOUT", annRow.gameNameLabel.text);
		// A row set up for a sender who is no friend is not set up; its accept button does nothing.
		ChallengePanel_Standalone stray = UnityEngine.Object.Instantiate(standaloneMenu.activeChallengePanel_Prefab).GetComponent<ChallengePanel_Standalone>();
		// The row is set up for sender 300001, who is no friend, so pressing its accept starts
		// nothing.
		stray.SetupPanel(new Challenge("99", "300001", Me, "THREE_POINT_SHOOTOUT", 5, DateTime.UtcNow), standaloneMenu);
		Click(stray.button_Accept.transform);

		gameScore = 30;
		Click(annRow.button_Accept.transform);
		// Accepting Ann's row plays the game in receiving mode.
		PlayStandaloneGame(Manager_Game.MinigameMode.RECEIVING_CHALLENGE);

		Assert.True(endUI.endPanels[(int)StandaloneMinigameUI.EndPanels.CHALLENGE_COMPLETE].activeSelf);
		Assert.Equal("ANN LEE", endUI.challengerNameLabel.text);
		Assert.Equal(target.ToString(), endUI.challengeScoreLabel.text);
		// The complete panel shows Ann's name in capitals, her target and the outcome: a played 30
		// wins against 20 and loses against 40.
		Assert.Equal(outcome, endUI.challengeOutcomeLabel.text);
		Until(() => Ask("request", "pollcompletedme", "challengerId", Ann) != "0", "the completion");
		string[] done = Ask("request", "pollcompletedme", "challengerId", Ann).Split(',');
		// The completion reaches the server with the challenge id and the played score.
		Assert.Equal(new[] { id, "30" }, new[] { done[0], done[6] });
		Assert.Empty(EngineHost.Errors);
	}
}
