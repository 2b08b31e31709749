/*
 * Builds a court scene out of bare GameObjects, drives it through the same button clicks, message
 * sends and key presses the game's UI uses, and then checks labels, save data and mission
 * progress. The constructor loads the save and makes an inactive Prefabs parent for templates.
 * Wire, Built, Button, Grid and Drop fill each menu's public fields with child objects. Court then
 * assembles the managers and menus, runs one frame and replays an environment load. Each test
 * first seeds FSSave with players and missions, then calls Court, optionally with extra setup such
 * as SimScene or EditorScene, and finally clicks through a flow. Most tests end by asserting that
 * EngineHost.Errors is empty.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Roster, recruiting, the court and the sim game, in a court scene as CoreGameplay, GUI and
/// Missions hold it, driven by the messages of its buttons and colliders.
/// </summary>
public class RosterTests : GameTest
{
	/// <summary>
	/// Handles to the objects that Court, SimScene and EditorScene create. xUnit makes a new
	/// instance for each test, so every test fills these anew.
	/// </summary>
	Manager_Game game;
	GameCam gameCam;
	Transform prefabs;
	GameObject ball;
	Manager_Mission missions;
	Mission_Recruit recruits;
	MenuWorld world;
	DialogBox dialog;
	StatStrip strip;
	Card card;
	MenuCourt court;
	MenuRoster roster;
	SimManager sim;
	MenuSim simMenu;
	MenuCourtEditor editMenu;
	CourtPartConfirm confirm;

	public RosterTests()
	{
		// Loads the save first, so that NewPlayer, AddMission and the other FSSave calls in a test
		// work on loaded data.
		FSSave.Load();
		// Templates live under an inactive object, as prefabs outside the scene.
		prefabs = new GameObject("Prefabs").transform;
		// Components on objects under this inactive parent get no Awake or Start while they sit
		// here, so templates stay inert until a grid clones them.
		prefabs.gameObject.SetActive(false);
	}

	// ---------------------------------------------------------------- scene

	static UILabel L(Component parent, string name = "label") { return Child<UILabel>(parent, name); }

	/// <summary>
	/// Used for buttons held as GameObject fields, such as teamPracticeButton or confirmButton,
	/// rather than as components.
	/// </summary>
	static void ClickButton(GameObject button) { Click(button.GetComponent<UISendMessageOnClick>()); }

	/// <summary>
	/// Gives each unset public object, camera, slider, label, sprite or message-button field of c a new
	/// child of that name, as the scene's own objects; the fields a job relies on are set by hand.
	/// </summary>
	static T Wire<T>(T c) where T : Component
	{
		// Only public instance fields are filled; non-public fields are never touched.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type t = f.FieldType;
			// Skipping fields that are already set keeps the objects assigned by hand in Built's
			// callback or by the caller. Wire only fills what is left.
			if (f.GetValue(c) != null) continue;
			// Each GameObject field gets an empty child named after the field, for example
			// "clickArrow".
			if (t == typeof(GameObject)) f.SetValue(c, Obj(c, f.Name));
			else if (t == typeof(Camera) || t == typeof(UISlider) || t == typeof(UILabel) || typeof(UISprite).IsAssignableFrom(t) || typeof(UISend).IsAssignableFrom(t))
				f.SetValue(c, Obj(c, f.Name).AddComponent(t));
		}
		// Returns the same component, so calls like Wire(Child<...>(...)) can be chained inline.
		return c;
	}

	/// <summary>A scene object, wired before its Awake.</summary>
	static T Built<T>(string name, Action<T> set = null) where T : Component
	{
		// The callback runs before Wire, so its hand-made objects are in place and Wire skips
		// them. Wire then adds children only for the fields that are still empty.
		return Inactive<T>(null, name, c => { if (set != null) set(c); Wire(c); });
	}

	/// <summary>
	/// Makes a button that sends function to target on click. It also adds a child label, which the
	/// tests later read through GetComponentInChildren&lt;UILabel&gt;, for example to see "BEGIN
	/// GAME".
	/// </summary>
	static UISendMessageOnClick Button(Component parent, string name, Component target, string function)
	{
		UISendMessageOnClick b = Child<UISendMessageOnClick>(parent, name);
		b.target = target.gameObject;
		b.functionName = function;
		L(b);
		return b;
	}

	/// <summary>
	/// Unlike Button, this leaves target unset. The court tags in EditorScene set it themselves
	/// after the call.
	/// </summary>
	static UISendIntMessageOnClick IntButton(Component parent, string name, string function)
	{
		UISendIntMessageOnClick b = Child<UISendIntMessageOnClick>(parent, name);
		b.functionName = function;
		return b;
	}

	/// <summary>
	/// topLeft stays at the camera's origin and bottomRight sits 300 units along x, so the viewport
	/// spans 300 units in width.
	/// </summary>
	static Camera ScrollCamera(Component parent, string name)
	{
		Camera cam = Child<Camera>(parent, name);
		UIViewport view = cam.gameObject.AddComponent<UIViewport>();
		view.topLeft = Obj(cam, "topLeft").transform;
		view.bottomRight = Obj(cam, "bottomRight").transform;
		view.bottomRight.localPosition = new Vector3(300, 0, 0);
		cam.gameObject.AddComponent<UIDraggableCamera>();
		return cam;
	}

	/// <summary>
	/// Each grid instance is placed under an "items" child, 100 units apart along x.
	/// </summary>
	static GridInstantiater Grid(Component parent, Component prefab)
	{
		GridInstantiater grid = Child<GridInstantiater>(parent, "grid");
		grid.prefab = prefab.gameObject;
		grid.parentTrans = Obj(grid, "items").transform;
		grid.normalOffset = new Vector3(100, 0, 0);
		return grid;
	}

	/// <summary>
	/// The dropdown offers five rows, "option 0" to "option 4", and reports the pick by calling
	/// function on the parent's transform. No grouped dropdowns are set, so opening it closes no
	/// other dropdown.
	/// </summary>
	DropDown Drop(Component parent, string name, string function)
	{
		DropDown d = Child<DropDown>(parent, name);
		d.dropDownLabel = L(d);
		d.options = Enumerable.Range(0, 5).Select(i => "option " + i).ToArray();
		d.bgPanel = Child<UIFilledSprite>(d, "bg");
		d.callbackTarget = parent.transform;
		d.callbackFunction = function;
		d.groupedDropDowns = new DropDown[0];
		// The row template sits under the inactive Prefabs parent and carries a label, so each
		// cloned row can show its option text.
		UISendIntMessageOnClick row = Child<UISendIntMessageOnClick>(prefabs, name + "Row");
		row.gameObject.AddComponent<UILabel>();
		d.grid = Grid(d, row);
		return d;
	}

	/// <summary>Opens a dropdown and clicks its row i.</summary>
	static void Pick(DropDown d, int i)
	{
		// The grid rows are only clicked after ToggleExpand. GridInstances[i] is the i-th row in
		// the order the grid made them.
		Send(d, "ToggleExpand");
		Click(d.grid.GridInstances[i].GetComponent<UISendIntMessageOnClick>());
	}

	/// <summary>
	/// The mission is a child of the Missions manager and starts active. Its unlock and
	/// make-visible lists are empty, so completing it opens nothing else.
	/// </summary>
	T AddMission<T>(string name, int id, Action<T> set = null) where T : Mission
	{
		T m = Child<T>(missions, name);
		m.missionID = id;
		m.isActive = true;
		m.unlock_Mission = m.makeVisible_Mission = new Mission[0];
		m.unlock_Buidling = m.makeVisible_Building = new Building[0];
		if (set != null) set(m);
		return m;
	}

	/// <summary>
	/// playerID and fNameIndex share one generated id, and all four stats start at stat. A negative
	/// level marks a player not yet recruited, which the card shows as a street walk-on. The
	/// training end time sits an hour ahead, so an injured or training player made here stays so
	/// until a test moves that time back.
	/// </summary>
	static FSPlayer NewPlayer(int level, int stat, int state = 0)
	{
		FSPlayer p = new FSPlayer();
		p.playerID = p.fNameIndex = FSSave.GeneratePlayerID();
		p.teamLevel = level;
		p.ballHandling = p.shooting = p.rebounding = p.blocking = stat;
		p.playerState = state;
		p.trainingCompleteTime = DateTime.Now.AddHours(1);
		FSSave.NewPlayer(p);
		return p;
	}

	/// <summary>
	/// The court scene: Manager_Game (its Start, which loads the GUI and Missions scenes, does not
	/// run; the test sets what it would find), the main camera, the builder and the picker, the
	/// mission and player managers, the GUI menus, extra (a job's own objects), and Manager_UI,
	/// which registers the menus at its Start. Then what an environment load does: the level, the
	/// camera and court manager, the managers' OnEnvironmentLoad, and the panel and stat strip shown.
	/// (The world menu itself is not shown: that needs the minigame, challenge and friend menus.)
	/// </summary>
	void Court(Action extra = null)
	{
		// Disabled so that Manager_Game.Start, which would load the GUI and Missions scenes, never
		// runs.
		game = Make<Manager_Game>("Game");
		game.enabled = false;
		GameObject main = new GameObject("Main Camera");
		// The tag lets Camera.main find this camera.
		main.tag = "MainCamera";
		main.AddComponent<Camera>();
		main.AddComponent<UICamera>();
		gameCam = main.AddComponent<GameCam>();
		GameObject b = new GameObject("Builder");
		// Builder is a static field and is filled by hand. Disabling it keeps its own update from
		// running during the tests.
		Manager_Game.builder = b.AddComponent<Builder>();
		Manager_Game.builder.enabled = false;
		Manager_Game.builder.availableBuildings = new GameObject[0];
		b.AddComponent<builderCam>();
		game.Picker = Make<AIPicker>("Picker");
		missions = Make<Manager_Mission>("Missions");
		// The three mission lists start empty. Missions are added as children of this manager
		// through AddMission.
		missions.activeMissions = missions.visibleMissions = missions.currentEnvironmentMissions = new Mission[0];
		// Recruits count toward this mission's progress. A threshold of 99 keeps it from
		// completing during a test.
		recruits = AddMission<Mission_Recruit>("recruits", 1, m => m.threshold = 99);
		Manager_Players players = Make<Manager_Players>("Players");
		// These are paired by index: a 10-minute practice pays 2 points and a 30-minute one pays
		// 5. The practise test's "30 (5 POINTS)" on dialog button 1 comes from index 1.
		players.practiceDurations = new[] { 10, 30 };
		players.practiceRewards = new[] { 2, 5 };
		ball = Obj(prefabs, "Ball");
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<MeshRenderer>();
		// Each thrown ball destroys itself after 3 s. The shooting test runs 3.5 s to see the ball
		// gone.
		ball.AddComponent<killTimer>().lifeSpan = 3f;

		Make<BackgroundPanel>("Background").gameObject.AddComponent<BoxCollider>();
		world = Built<MenuWorld>("World");
		Built<MenuFriends>("Friends");
		Make<MissionComplete>("MissionComplete");
		dialog = Built<DialogBox>("Dialog", d => {
			// Five dialog buttons, each with its own child label, which PressDialog and the label
			// assertions index from 0.
			d.buttons = Enumerable.Range(0, 5).Select(i => Child<UISendIntMessageOnClick>(d, "button").gameObject).ToArray();
			d.buttonLabels = d.buttons.Select(button => L(button.transform)).ToArray();
		});
		// Three value labels. The retire test reads values[1] as the coin total.
		strip = Built<StatStrip>("StatStrip", s => s.values = new[] { L(s).gameObject, L(s).gameObject, L(s).gameObject });
		card = Built<Card>("Card");
		court = Built<MenuCourt>("Court", c => {
			c.card = card;
			c.clickArrow = Obj(c, "arrow");
			// The click arrow carries a WorldToScreenSpace child so that it can follow a point on
			// the court.
			Child<WorldToScreenSpace>(c.clickArrow.transform, "follow");
		});
		roster = Built<MenuRoster>("Roster", BuildRoster);
		// extra runs before Manager_UI is made, so its objects already exist when Manager_UI
		// registers the menus at its Start.
		if (extra != null) extra();
		Make<Manager_UI>("UI");
		// This one frame runs Awake and Start for everything above. The assertion below catches
		// setup errors before the test's own steps.
		Frames(1);
		Assert.Empty(EngineHost.Errors);

		// The level index comes from currentEnvironment, which the theory test sets before calling
		// Court.
		FSUtility.curLevel = (int)Manager_Game.currentEnvironment;
		Manager_Game.gameCamera = gameCam;
		// FindObjectOfType returns null when no extra setup made a CourtPlayerManager, so most
		// tests run without one.
		Manager_Game.courtManager = (CourtPlayerManager)UnityEngine.Object.FindObjectOfType(typeof(CourtPlayerManager));
		Manager_Game.pManager.OnEnvironmentLoad();
		Manager_Game.mManager.OnEnvironmentLoad();
		// Shows the background panel and the stat strip, as an environment load does, and a frame
		// lets them settle.
		Manager_UI.EnableUIElement(new[] { UI_Element.UI_ElementTypes.BACKGROUND_PANEL, UI_Element.UI_ElementTypes.STAT_STRIP });
		Frames(1);
	}

	void BuildRoster(MenuRoster r)
	{
		// The roster object is its own panel, so the assertions on roster.gameObject.activeSelf
		// follow the panel.
		r.rosterPanel = r.gameObject;
		r.cam = Child<Camera>(r, "cam");
		r.teamPracticeButton = Button(r, "team", r, "TeamPracticePressed").gameObject;
		r.filterDropdown = Drop(r, "filter", "OnFilterSelect");
		r.sortDropdown = Drop(r, "sort", "OnSortSelect");
		r.statTooltip = Obj(r, "tooltip");
		r.statTooltip.AddComponent<FollowCursor>().uiCamera = r.cam;
		// The loop is inclusive of OVERALL_STAT, so the bars array has one bar for each stat plus
		// the overall bar, and bars[OVERALL_STAT] exists.
		for (int i = 0; i <= PlayData.OVERALL_STAT; i++) {
			PlayerStatBar bar = Child<PlayerStatBar>(r.statTooltip.transform, "bar" + i);
			bar.statIndex = i;
			bar.statLabel = L(bar);
			bar.statFillSprite = Child<UIFilledSprite>(bar, "fill");
		}
		r.transferLabel = L(r.statTooltip.transform, "transferLabel");
		r.transferButton = Button(r.statTooltip.transform, "transfer", r, "TransferClicked").gameObject;

		PlayerPart p = Child<PlayerPart>(prefabs, "PlayerPart");
		p.practiceButtonMessage = IntButton(p, "practice", "PressedPanelButton");
		p.practiceButton = p.practiceButtonMessage.gameObject;
		// The collider is what the injury test checks: the roster disables it while a player is
		// injured, so the button takes no clicks.
		p.practiceButton.AddComponent<BoxCollider>();
		p.practiceButtonLabel = L(p.practiceButtonMessage);
		p.viewStatsButton = IntButton(p, "view", "ViewStatsPressed").gameObject;
		// The PlayerPart template is wired only after its buttons are set by hand, so Wire fills
		// just the remaining labels and sprites.
		r.grid = Grid(r, Wire(p));
	}

	PlayerPart[] Parts() { return roster.grid.GridInstances.Select(g => g.GetComponent<PlayerPart>()).ToArray(); }

	/// <summary>
	/// Throws if the player has no part in the grid, for example when he is filtered out.
	/// </summary>
	PlayerPart Part(FSPlayer p) { return Parts().First(part => part.player.playerID == p.playerID); }

	static void ViewStats(PlayerPart part) { Click(part.viewStatsButton.GetComponent<UISendIntMessageOnClick>()); }

	void PressDialog(int button) { Click(dialog.buttons[button].GetComponent<UISendIntMessageOnClick>()); }

	void OpenCourt() { world.PressedCourt(); }

	void OpenRoster() { world.PressedRoster(); }

	/// <summary>
	/// Reads the written save rather than the live object, and returns null once a player is gone,
	/// as after retiring.
	/// </summary>
	static FSPlayer Saved(FSPlayer p) { return SavedData().players.Cast<FSPlayer>().FirstOrDefault(s => s.playerID == p.playerID); }

	static AnimationClip Clip(Animation anim, string name, string eventName = null)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = 1f;
		// The event fires halfway through the one-second clip. The jump shot uses it to call
		// ShootBall, and the dunk uses it to call EndDunk.
		if (eventName != null) clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = eventName });
		anim.AddClip(clip, name);
		return clip;
	}

	/// <summary>A court player's body: controller, clips (the shot's event throws), meshes, highlights, hand.</summary>
	CourtAI CourtBody(Transform parent, string name)
	{
		// With a null parent the body is a root object, as a placed court player is. Otherwise it
		// becomes a child, as a prefab under Prefabs is.
		CourtAI ai = parent == null ? new GameObject(name).AddComponent<CourtAI>() : Child<CourtAI>(parent, name);
		ai.gameObject.AddComponent<CharacterController>();
		Animation anim = ai.gameObject.AddComponent<Animation>();
		PlayerSetup setup = ai.gameObject.AddComponent<PlayerSetup>();
		setup.idleAnim = Clip(anim, "idle");
		setup.runAnim = Clip(anim, "run");
		setup.runningDribbleAnim = Clip(anim, "runDribble");
		setup.standingDribbleAnim = Clip(anim, "dribble");
		setup.jumpShotAnim = Clip(anim, "jumpShot", "ShootBall");
		setup.jumpShotPause = Clip(anim, "jumpShotPause");
		setup.dunkAnims = new[] { Clip(anim, "Kid_DunkA_Editted", "EndDunk") };
		// Seven body meshes. PlayerSetup shows the one at the index GetMesh returns, which the
		// court test checks for each player.
		setup.rSel.renderers = Enumerable.Range(0, 7).Select(i => (Renderer)Child<MeshRenderer>(ai, "mesh" + i)).ToArray();
		ai.highlight = Child<MeshRenderer>(ai, "highlight").gameObject;
		ai.highlightUnrecruited = Child<MeshRenderer>(ai, "unrecruited").gameObject;
		ai.ballBRP = Obj(ai, "hand");
		ai.ballIdlePoint = Obj(ai, "hip");
		// The player shoots clones of the ball template made in Court.
		ai.ball = ball;
		ai.moveTime = 0.5f;
		return ai;
	}

	/// <summary>A court player placed on the court, with the spots CourtPlayerManager gives.</summary>
	CourtAI CourtPlayer(FSPlayer p)
	{
		CourtAI ai = CourtBody(null, "CourtPlayer");
		ai.MyPlayer = p;
		ai.basket = new GameObject("basket");
		// The basket sits 3 up and 10 along z from the origin.
		ai.basket.transform.position = new Vector3(0, 3, 10);
		ai.centerCourt = new GameObject("center");
		ai.acquireFacing = new GameObject("facing");
		ai.sprintSpots = new[] { new GameObject("spotA"), new GameObject("spotB") };
		// Spot B is 4 units along x. The shooting test keeps only this spot, so a player who has
		// moved cannot still be at the origin.
		ai.sprintSpots[1].transform.position = new Vector3(4, 0, 0);
		return ai;
	}

	// ---------------------------------------------------------------- 1-3: recruiting and the court

	[Fact]
	public void RecruitCourtPlayer_CardAcquireSavesAndSendsEvents_AndRecruitMissionTakesOver()
	{
		// Levels -1 and -2 are both unrecruited, so the card offers Acquire for each.
		FSPlayer walkOn = NewPlayer(-1, 12);
		FSPlayer missionRecruit = NewPlayer(-2, 14);
		// The saved mission 2 is active, and its progress holds the second recruit's id.
		FSSave.AddMission(new FSMission { missionID = 2, active = true, progress = new object[] { missionRecruit.playerID } });
		CourtAI a = null, b = null;
		Court(() => {
			Obj(AddMission<Mission_Dummy>("recruit a friend", 2), "behavior").AddComponent<MissionBehavior_RegisterRecruitMission>();
			a = CourtPlayer(walkOn);
			b = CourtPlayer(missionRecruit);
		});
		OpenCourt();
		Frames(1);

		// Clicking a court player swaps the court menu for his card. Level -1 shows the rank
		// "STREET".
		Click(a);
		Assert.True(card.gameObject.activeSelf);
		Assert.False(court.gameObject.activeSelf);
		Assert.Equal(walkOn.GetName(), card.nameLabel.text);
		Assert.Equal("STREET", card.rankLabel.text);
		Assert.True(card.acquireButton.gameObject.activeSelf);
		Click(card.acquireButton);
		Assert.False(card.gameObject.activeSelf);
		Assert.True(court.gameObject.activeSelf);
		// Acquire saves the player at level 0 and adds one to the recruit mission's progress.
		Assert.Equal(0, Saved(walkOn).teamLevel);
		Assert.Equal(1, (int)recruits.MyData.progress[0]);

		Frames(1);
		Click(b);
		Click(card.acquireButton);
		Assert.Equal(0, Saved(missionRecruit).teamLevel);
		Assert.Equal(2, (int)recruits.MyData.progress[0]);
		// After the second acquire, the recruit count is 2 and the picker is enabled again, so the
		// court takes clicks.
		Assert.True(game.Picker.enabled);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void EnterCourtFromWorldMap_ShowsOwnedPlayersAndRecruits()
	{
		// The owned player is at street level 0. The college player is at level 2 and must not
		// appear on the street court.
		FSPlayer owned = NewPlayer(0, 20);
		FSPlayer college = NewPlayer(2, 60);
		CourtPlayerManager cpm = null;
		Court(() => {
			cpm = Make<CourtPlayerManager>("CourtPlayers");
			cpm.maxPlayers = 10;
			GameObject body = CourtBody(prefabs, "PlayerPrefab").gameObject;
			// All three prefab slots share one body, so any race the spawn code picks yields the
			// same setup.
			cpm.playerPrefabs = new[] { body, body, body };
			cpm.playerSpawnPoints = Enumerable.Range(0, 3).Select(i => Obj(cpm, "spawn").transform).ToArray();
			cpm.baskets = new[] { Obj(cpm, "basketA"), Obj(cpm, "basketB") };
			cpm.dunkSpotsA = cpm.dunkSpotsB = cpm.dunkSpotsC = cpm.idleSpots = new GameObject[0];
			cpm.sprintSpots = Enumerable.Range(0, 9).Select(i => Obj(cpm, "sprint")).ToArray();
			cpm.centerCourt = Obj(cpm, "center");
			cpm.acquireFacing = Obj(cpm, "facing");
		});
		courtSelector lot = Make<courtSelector>("Court lot");
		lot.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		lot.gameObject.AddComponent<LotHighlightColorShift>();
		Frames(1);

		Click(lot);
		Frames(1);
		Assert.True(court.gameObject.activeSelf);
		Assert.True(game.Picker.enabled);
		CourtAI[] shown = cpm.PlayerInstances.Select(g => g.GetComponent<CourtAI>()).ToArray();
		// Three players are shown: the owned player plus two generated recruits. Together with the
		// college player, the save then holds four, as asserted below.
		Assert.Equal(3, shown.Length);
		Assert.Contains(shown, ai => ai.MyPlayer == owned && ai.highlight.activeSelf && !ai.highlightUnrecruited.activeSelf);
		Assert.DoesNotContain(shown, ai => ai.MyPlayer == college);
		Assert.Equal(2, shown.Count(ai => ai.MyPlayer.teamLevel < 0 && ai.highlightUnrecruited.activeSelf));
		Assert.All(shown, ai => Assert.True(ai.GetComponent<PlayerSetup>().rSel.renderers[ai.MyPlayer.GetMesh()].enabled));
		Assert.Equal(4, FSSave.GetPlayers().Count);
		// Generated recruits roll only races that GetMesh maps; their third variant logs.
		Assert.All(EngineHost.Errors, e => Assert.Contains("No mesh for", e));
		// Forty generated players each roll a race in the range 0 to 3 inclusive.
		Assert.All(Enumerable.Range(0, 40).Select(i => { FSPlayer g = new FSPlayer(); g.GenerateNew(); return g.race; }), r => Assert.InRange(r, 0, 3));
		// a cap below the slots keeps the owned player on the court before the recruits
		cpm.maxPlayers = 2;
		cpm.ResetPlayers();
		// With a cap of 2, one recruit drops out and the owned player stays.
		Assert.Equal(2, cpm.PlayerInstances.Count);
		Assert.Contains(cpm.PlayerInstances, g => g.GetComponent<CourtAI>().MyPlayer == owned);
	}

	[Fact]
	public void CourtPlayersPlayOnTheirOwn_ShootingBallsOfTheSelectedBall()
	{
		FSPlayer p = NewPlayer(0, 20);
		// Bank 0's BALLS entry names the red ball, so every ball thrown must use the red part's
		// material.
		FSSave.GetPartBank(0)["BALLS"] = "ball_red";
		Material red = new Material(Shader.Find("Diffuse"));
		CourtAI ai = null;
		Court(() => {
			Built<CourtEditor>("CourtEditor", e => {
				e.backboards = e.benches = e.court_lines = e.grounds = e.fences = e.fountains = e.hoops = e.lights = e.nets = e.scoreboards = e.water = new EditorPart[0];
				e.balls = new[] { "ball_plain", "ball_red" }.Select(id => {
					EditorPart part = new GameObject(id).AddComponent<EditorPart>();
					part.partID = id;
					part.category = CourtEditor.PartCategory.BALLS;
					part.gameObject.AddComponent<MeshRenderer>().material = id == "ball_red" ? red : new Material(Shader.Find("Diffuse"));
					return part;
				}).ToArray();
			});
			ai = CourtPlayer(p);
			// With one sprint spot, shotChance 1 and dunkChance 0, the player shoots instead of
			// dunking.
			ai.sprintSpots = new[] { ai.sprintSpots[1] };
			ai.shotChance = 1f;
			ai.dunkChance = 0f;
		});

		Rigidbody thrown = null;
		// Steps of 0.05 s up to 600 times, so up to 30 s. The loop stops at the first active
		// Rigidbody whose collider is enabled, which is taken as the thrown ball.
		// FindObjectsOfType skips the inactive template under Prefabs.
		for (int i = 0; i < 600 && thrown == null; i++) {
			EngineHost.Step(0.05f);
			thrown = ((Rigidbody[])UnityEngine.Object.FindObjectsOfType(typeof(Rigidbody))).FirstOrDefault(r => r.GetComponent<Collider>().enabled);
		}
		Assert.NotNull(thrown);
		Assert.Same(red, thrown.GetComponent<Renderer>().material);
		Assert.True(thrown.velocity.magnitude > 0f);
		// Runs 3.5 s, longer than the killTimer's 3 s lifespan.
		EngineHost.Run(3.5f, 0.05f);
		// Uses == null because Unity's overloaded equality treats a destroyed object as null,
		// which Assert.Null would not see.
		Assert.True(thrown == null);
		Assert.NotEqual(Vector3.zero, ai.transform.position);
		Assert.Empty(EngineHost.Errors);
	}

	// ---------------------------------------------------------------- 4-9: the roster

	[Fact]
	public void ViewRoster_FilterSortStatBarsAndTooltip()
	{
		// Stats of 20, 40, 20 and 20 average to an overall of 25. That puts this player between
		// high (30) and low (10) in the default sort.
		FSPlayer street = NewPlayer(0, 20);
		street.shooting = 40;
		FSPlayer high = NewPlayer(1, 30);
		FSPlayer low = NewPlayer(1, 10);
		// The unrecruited player (level -1) never appears on the roster.
		NewPlayer(-1, 50);
		Court();

		OpenRoster();
		Assert.Equal("ROSTER", roster.menuTitle.text);
		PlayerPart top = Parts()[0];
		Assert.Equal(new[] { high.playerID, street.playerID, low.playerID }, Parts().Select(p => p.player.playerID));
		Assert.Equal(new[] { high.GetName(), "HIGH SCHOOL", "OVERALL STATS 30", "PRACTICE" }, new[] { top.nameLabel, top.rankLabel, top.statLabel, top.practiceButtonLabel }.Select(l => l.text));
		Assert.Equal("player/highschool" + high.race, top.playerPortrait.spriteName);
		// The overall of 30 fills the bar to 0.3, which is the stat out of 100.
		Assert.Equal(0.3f, top.statFillSprite.fillAmount, 3);

		// Filter row 1 is HIGH SCHOOL, and its label counts the two level-1 players.
		Pick(roster.filterDropdown, 1);
		Assert.Equal("HIGH SCHOOL (2)", roster.filterDropdown.dropDownLabel.text);
		Assert.Equal(new[] { high.playerID, low.playerID }, Parts().Select(p => p.player.playerID));
		// Row 4 brings back all three players. Sorting by shooting then orders them 40, 30, 10.
		Pick(roster.filterDropdown, 4);
		Pick(roster.sortDropdown, PlayData.SHOOTING_STAT);
		Assert.Equal(new[] { street.playerID, high.playerID, low.playerID }, Parts().Select(p => p.player.playerID));
		Assert.Equal("SHOOTING 40", Parts()[0].statLabel.text);

		ViewStats(Parts()[0]);
		Assert.True(roster.statTooltip.activeSelf);
		PlayerStatBar[] bars = roster.statTooltip.GetComponentsInChildren<PlayerStatBar>();
		Assert.Equal("SHOOTING 40", bars[PlayData.SHOOTING_STAT].statLabel.text);
		// The overall bar shows the average (20 + 40 + 20 + 20) / 4 = 25.
		Assert.Equal("OVERALL STATS 25", bars[PlayData.OVERALL_STAT].statLabel.text);
		// No level beyond the first is reached in this test, so the tooltip explains why no
		// transfer is possible.
		Assert.Equal("UNLOCK THE NEXT LEVEL TO TRANSFER", roster.transferLabel.text);
		// A second ViewStats on the same part, a couple of frames later, closes the tooltip again.
		Frames(2);
		ViewStats(Parts()[0]);
		Assert.False(roster.statTooltip.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PractiseOnePlayer_ChosenAttributeAndDuration_GainSavedWhenTimeIsUp()
	{
		FSPlayer p = NewPlayer(0, 10);
		// Durations are offered once the first practice mission is done.
		FSSave.AddMission(new FSMission { missionID = 3, completed = true, progress = new object[] { 1 } });
		Mission_Practice counted = null;
		Court(() => {
			// Id 3 matches the completed mission saved above, so this mission reads as done.
			AddMission<Mission_Practice>("first practice", 3, m => m.threshold = 1);
			// This mission counts completed practices. A threshold of 99 keeps it open, so its
			// progress can be read.
			counted = AddMission<Mission_Practice>("practices", 4, m => m.threshold = 99);
		});
		OpenRoster();

		Click(Part(p).practiceButtonMessage);
		Assert.Equal("Which attribute do you want to train?", dialog.textLabel.text);
		// Dialog button indexes follow the trainingAttributes enum. The next dialog lists the
		// durations.
		PressDialog((int)FSPlayer.trainingAttributes.SHOOTING);
		Assert.Equal("30 (5 POINTS)", dialog.buttonLabels[1].text);
		PressDialog(1);
		Assert.Equal("CANCEL", Part(p).practiceButtonLabel.text);
		Assert.Equal((int)FSPlayer.playerStates.TRAINING, Saved(p).playerState);
		// The 30-minute duration is chosen, so the end time lands 29 to 30 minutes from now.
		Assert.InRange((p.trainingCompleteTime - DateTime.Now).TotalMinutes, 29, 30);

		Frames(2);
		// While time remains, two frames apply no gain.
		Assert.Equal(10, p.shooting);
		// Moving the end time into the past makes the next frame finish the practice: shooting
		// goes from 10 to 15, and the counted mission gains one.
		p.trainingCompleteTime = DateTime.Now.AddSeconds(-1);
		Frames(1);
		Assert.Equal(15, Saved(p).shooting);
		Assert.Equal((int)FSPlayer.playerStates.NORMAL, Saved(p).playerState);
		Assert.Equal(p.GetName() + " has completed practicing! And leveled up SHOOTING by 5", dialog.textLabel.text);
		Assert.Equal("PRACTICE", Part(p).practiceButtonLabel.text);
		Assert.Equal(1, (int)counted.MyData.progress[0]);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TeamPractice_StartsEveryAvailablePlayer_ThenOnePracticeIsCancelled()
	{
		FSPlayer a = NewPlayer(0, 10), b = NewPlayer(0, 12);
		// An injured player must be skipped by team practice.
		FSPlayer hurt = NewPlayer(0, 14, (int)FSPlayer.playerStates.INJURED);
		Court();
		OpenRoster();

		ClickButton(roster.teamPracticeButton);
		Assert.Equal("Which attribute do you want the team to train?", dialog.textLabel.text);
		// The attribute is picked first, then the duration with button 0.
		PressDialog((int)FSPlayer.trainingAttributes.BLOCKING);
		PressDialog(0);
		// The saved states read 3 (team practice) for the two available players and 2 (injured)
		// for the hurt one, left unchanged.
		Assert.Equal(new[] { 3, 3, 2 }, new[] { a, b, hurt }.Select(p => Saved(p).playerState));
		Assert.Equal("CANCEL", Part(a).practiceButtonLabel.text);
		Assert.Equal("INJURED", Part(hurt).practiceButtonLabel.text);

		// Clicking CANCEL on a practising player asks for confirmation, and button 0 confirms it.
		Click(Part(a).practiceButtonMessage);
		Assert.Equal("Do you want to cancel practice? (All progress will be lost)", dialog.textLabel.text);
		PressDialog(0);
		Assert.Equal((int)FSPlayer.playerStates.NORMAL, Saved(a).playerState);
		// A cancelled practice grants nothing, so blocking stays at 10. The other player keeps
		// practising.
		Assert.Equal(10, Saved(a).blocking);
		Assert.Equal((int)FSPlayer.playerStates.TEAM_PRACTICE, Saved(b).playerState);
		Assert.Equal("PRACTICE", Part(a).practiceButtonLabel.text);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void InjuryFromTheCheat_BlocksPractice_AndThePlayerRecovers()
	{
		// The account id is set to match the cheater's single entry, so the key chord is honoured.
		FSSave.Data.account.facebookId = "tester";
		Court(() => Make<CHEATER>("Cheater").theChosenOnes = new[] { "tester" });
		// Recruited this session: saved after the environment's load, as Acquire saves him.
		FSPlayer p = NewPlayer(0, 10);
		// The four keys are held together for one frame and then released.
		KeyCode[] chord = { KeyCode.I, KeyCode.N, KeyCode.J, KeyCode.U };
		foreach (KeyCode k in chord) EngineHost.SetKey(k, true);
		Frames(1);
		foreach (KeyCode k in chord) EngineHost.SetKey(k, false);
		Assert.Equal((int)FSPlayer.playerStates.INJURED, Saved(p).playerState);

		OpenRoster();
		Assert.Equal("INJURED", Part(p).practiceButtonLabel.text);
		Assert.False(Part(p).practiceButton.GetComponent<Collider>().enabled);
		ClickButton(roster.teamPracticeButton);
		// With the only player injured, team practice finds nobody and says so. Button 0 closes
		// the dialog.
		Assert.Equal("Sorry, but you don't have any players available to practice right now.", dialog.textLabel.text);
		PressDialog(0);

		// Recovery uses the same end time as training. Once it passes, the player is normal again
		// and his button takes clicks.
		p.trainingCompleteTime = DateTime.Now.AddSeconds(-1);
		Frames(1);
		Assert.Equal((int)FSPlayer.playerStates.NORMAL, Saved(p).playerState);
		Assert.Equal(p.GetName() + " has recovered from his injury and is ready to get back on the court", dialog.textLabel.text);
		Assert.Equal("PRACTICE", Part(p).practiceButtonLabel.text);
		Assert.True(Part(p).practiceButton.GetComponent<Collider>().enabled);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MovePlayerUpALevel_TransferFromTheStatsTooltip()
	{
		// Level 1 counts as reached, so street players may move up to it.
		FSSave.SetLevelReached(1);
		// All stats at 25 meet the transfer rule, so the tooltip shows the button instead of the
		// label.
		FSPlayer p = NewPlayer(0, 25);
		Mission_Transfer transfers = null;
		Court(() => transfers = AddMission<Mission_Transfer>("transfers", 5, m => m.threshold = 99));
		OpenRoster();

		ViewStats(Part(p));
		Assert.True(roster.transferButton.activeInHierarchy);
		Assert.False(roster.transferLabel.gameObject.activeSelf);
		ClickButton(roster.transferButton);
		// The transfer raises the saved level to 1, renames the rank, closes the tooltip and
		// counts once for the transfer mission.
		Assert.Equal(1, Saved(p).teamLevel);
		Assert.Equal("HIGH SCHOOL", Part(p).rankLabel.text);
		Assert.False(roster.statTooltip.activeSelf);
		Assert.Equal(1, (int)transfers.MyData.progress[0]);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AdvancementRule_TransferOnlyAtTheLevelsAverageBelowTheLevelReached()
	{
		FSSave.SetLevelReached(1);
		// An average of 25 is enough. oneShort averages (25 + 24 + 25 + 25) / 4 = 24.75 and is one
		// point short.
		FSPlayer ready = NewPlayer(0, 25);
		FSPlayer oneShort = NewPlayer(0, 25);
		oneShort.shooting = 24;
		// This player is already at the reached level, so he has no next level to move to.
		FSPlayer top = NewPlayer(1, 60);
		Court();
		OpenRoster();
		// Each check opens the tooltip and then closes it again, so the next call starts closed.
		Func<FSPlayer, string> tip = p => {
			ViewStats(Part(p));
			string shown = roster.transferButton.activeInHierarchy ? "TRANSFER" : roster.transferLabel.text;
			ViewStats(Part(p));
			return shown;
		};

		Assert.Equal("TRANSFER", tip(ready));
		Assert.Equal("1 MORE POINTS TO TRANSFER", tip(oneShort));
		Assert.Equal("UNLOCK THE NEXT LEVEL TO TRANSFER", tip(top));
		// Adds max - 1 level-1 players; with top already there, the level-1 roster reaches its max
		// and counts as full.
		for (int i = 0; i < (int)MenuRoster.GetMaxForLevel(1) - 1; i++) NewPlayer(1, 10);
		Assert.Equal("THE ROSTER FOR THE NEXT LEVEL IS FULL", tip(oneShort));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void RetirePlayer_RemovesHimAndPaysTheGift()
	{
		// One player is retired and the other remains, so the save ends with a single player.
		FSPlayer old = NewPlayer(3, 90);
		NewPlayer(0, 10);
		Court();

		// No button calls it in the game; this is the call a retire button would make.
		Manager_Game.pManager.RetirePlayer(old);
		Assert.Equal(old.GetName() + " has been retired. He left a gift of 10,000 coins in appreciation for all the help we've given him", dialog.textLabel.text);
		FSData saved = SavedData();
		Assert.Single(saved.players);
		Assert.Null(Saved(old));
		// The save holds the coins at once. The strip's coin label, values[1], is read only after
		// 2.2 s of frames.
		Assert.Equal(10000, saved.coach.coins);
		EngineHost.Run(2.2f, 0.05f);
		Assert.Equal("10000", strip.values[1].GetComponent<UILabel>().text);
		Assert.Empty(EngineHost.Errors);
	}

	// ---------------------------------------------------------------- 10-12: the sim game

	static Play NewPlay(string name, Play.PlayType type, bool offensive, int cost, float adv)
	{
		// A play is owned exactly when it is free, so only cost-0 plays start unlocked.
		return new Play { displayName = name, tipText = name, playType = type, offensive = offensive, cost = cost, owned = cost == 0, advPlayerBonus = adv };
	}

	static Transform At(float x, float z)
	{
		Transform t = new GameObject("spot").transform;
		t.position = new Vector3(x, 0, z);
		return t;
	}

	/// <summary>
	/// The court's sim: its manager with three court players a side (off the court until a game,
	/// each with a tip-off spot and a path up the court), the playbook, the sim menu, and the
	/// sim's minigame that a finished game hands to Manager_Game.
	/// </summary>
	void SimScene()
	{
		CourtPlayerManager cpm = Make<CourtPlayerManager>("CourtPlayers");
		sim = Make<SimManager>("SimManager");
		Make<DummySimGame>("SimGame");
		// Each side gets three inactive court players, one tip-off spot per player at z = 1, and a
		// two-point path at z = 5 and 8. The sim test checks that players start at z = 1, are past
		// 7 after a quarter, and are back at 1 for the next.
		foreach (SimManager.SimTeam side in new[] { sim.TeamA, sim.TeamB }) {
			side.courtPlayers = Enumerable.Range(0, 3).Select(i => CourtPlayer(new FSPlayer())).ToArray();
			side.tipSpots = Enumerable.Range(0, 3).Select(i => At(i, 1)).ToArray();
			side.paths = Enumerable.Range(0, 3).Select(i => new GameObject("path").AddComponent<SimPlayPath>()).ToArray();
			for (int i = 0; i < 3; i++) {
				side.courtPlayers[i].gameObject.SetActive(false);
				side.paths[i].points = new[] { At(i, 5), At(i, 8) };
			}
		}
		Playbook book = Make<Playbook>("Playbook");
		// In each list only the first play is free. Its 0.25 bonus is shown as "+25%"; the other
		// two cost 50 (offence) or 80 (defence).
		book.PlayListOffense.AddRange(new[] {
			NewPlay("Run", Play.PlayType.AGGRO, true, 0, 0.25f), NewPlay("Post", Play.PlayType.CONTROL, true, 50, 0.05f), NewPlay("Pick", Play.PlayType.TECH, true, 50, 0.05f) });
		book.PlayListDefense.AddRange(new[] {
			NewPlay("Press", Play.PlayType.AGGRO, false, 0, 0.25f), NewPlay("Zone", Play.PlayType.CONTROL, false, 80, 0.05f), NewPlay("Trap", Play.PlayType.TECH, false, 80, 0.05f) });

		// Both grids clone this play item. Wire adds its labels and lock object, then a toggle and
		// a drag component are added.
		EditorItemPlay item = Wire(Child<EditorItemPlay>(prefabs, "PlayItem"));
		item.gameObject.AddComponent<ToggleButton>();
		item.gameObject.AddComponent<UIDragCamera>();

		simMenu = Built<MenuSim>("SimMenu", s => {
			s.offensePanel = Obj(s, "offense");
			s.defensePanel = Obj(s, "defense");
			s.tCamOffense = ScrollCamera(s, "offenseCam");
			s.tCamDefense = ScrollCamera(s, "defenseCam");
			s.gridOffense = Grid(s.offensePanel.transform, item);
			s.gridDefense = Grid(s.defensePanel.transform, item);
			s.confirmButton = Button(s, "confirm", s, "PlaysConfirmed").gameObject;
			s.offOutcomePanel = Outcome(s, true);
			s.defOutcomePanel = Outcome(s, false);
			Transform results = Obj(s, "results").transform;
			s.resultsPanel = results.gameObject;
			s.teamAStats = Wire(Child<ResultsScreen>(results, "teamA"));
			s.teamBStats = Wire(Child<ResultsScreen>(results, "teamB"));
			Button(results, "next", s, "NextQuarter");
			StatsEarnedPanel earned = Child<StatsEarnedPanel>(s, "stats");
			// Eight stat labels and five name labels. The sim test reads the first four stats and
			// the third name.
			earned.statsLabels = Enumerable.Range(0, 8).Select(i => L(earned, "stat")).ToArray();
			earned.playerNameLabels = Enumerable.Range(0, 5).Select(i => L(earned, "name")).ToArray();
			Button(earned, "done", s, "PressedNextStats");
			s.statsPanel = earned.gameObject;
			// The menu is given the court player manager made at the top of SimScene.
			s.courtPlayers = cpm;
		});
	}

	static SimOutcomePanel Outcome(Component parent, bool offense)
	{
		SimOutcomePanel o = Wire(Child<SimOutcomePanel>(parent, "outcome"));
		o.offense = offense;
		return o;
	}

	static EditorItemPlay Item(GridInstantiater grid, int i) { return grid.GridInstances[i].GetComponent<EditorItemPlay>(); }

	/// <summary>The court's sim button, the team picked on the roster, and BEGIN GAME.</summary>
	void StartSim(FSPlayer[] team)
	{
		// The sim button opens the roster in pick mode. Each player's practice button adds him,
		// and the team button, now BEGIN GAME, starts the game.
		OpenCourt();
		Send(court, "PressedSim");
		foreach (FSPlayer p in team) Click(Part(p).practiceButtonMessage);
		ClickButton(roster.teamPracticeButton);
		Frames(1);
	}

	/// <summary>Both plays clicked and confirmed, then the quarter's 4 seconds of play.</summary>
	void PlayQuarter(int offense, int defense)
	{
		// Only picks and confirms the plays. No time passes until RunQuarter.
		Click(Item(simMenu.gridOffense, offense));
		Click(Item(simMenu.gridDefense, defense));
		ClickButton(simMenu.confirmButton);
	}

	/// <summary>
	/// A little more than the 4 s of a quarter, in 0.05 s steps.
	/// </summary>
	void RunQuarter() { EngineHost.Run(4.1f, 0.05f); }

	void NextQuarter() { ClickButton(simMenu.resultsPanel.transform.Find("next").gameObject); }

	[Theory]
	[InlineData(Manager_Game.Environment.Street, 3)]
	public void PickSimTeam_TeamSizeGate_AndAPickedPlayerIsTakenOutNotAddedTwice(Manager_Game.Environment level, int size)
	{
		Manager_Game.currentEnvironment = level;
		// One player short of the team size, so the first press of the sim button is refused.
		FSPlayer[] team = Enumerable.Range(0, size - 1).Select(i => NewPlayer((int)level, 20)).ToArray();
		Court(SimScene);
		OpenCourt();

		Send(court, "PressedSim");
		Assert.Equal("Sorry, but you don't have enough players available for the game. Transfer players by playing more mini games", dialog.textLabel.text);
		// The refusal leaves the roster closed. Button 0 dismisses the dialog.
		Assert.False(roster.gameObject.activeSelf);
		PressDialog(0);

		team = team.Concat(new[] { NewPlayer((int)level, 20) }).ToArray();
		FSPlayer hurt = NewPlayer((int)level, 20, (int)FSPlayer.playerStates.INJURED);
		// Neither the injured player nor the one a level up can play. The roster lists the team
		// plus the injured player, size + 1, but not the other one.
		NewPlayer((int)level + 1, 20);
		Send(court, "PressedSim");
		Assert.True(roster.gameObject.activeSelf);
		Assert.Equal("CHOOSE PLAYERS FOR THE SIMULATION GAME", roster.menuTitle.text);
		Assert.Equal(size + 1, Parts().Length);
		// BEGIN GAME stays hidden until a full team is picked.
		Assert.False(roster.teamPracticeButton.activeSelf);

		Click(Part(team[0]).practiceButtonMessage);
		Click(Part(team[1]).practiceButtonMessage);
		Click(Part(hurt).practiceButtonMessage);
		Assert.Equal("REMOVE", Part(team[1]).practiceButtonLabel.text);
		Assert.Equal("INJURED", Part(hurt).practiceButtonLabel.text);
		// A second click on a picked player takes him out, and his label goes back to ADD instead
		// of adding him twice.
		Click(Part(team[0]).practiceButtonMessage);
		Click(Part(team[1]).practiceButtonMessage);
		Assert.Equal("ADD", Part(team[0]).practiceButtonLabel.text);
		Assert.Equal("ADD", Part(team[1]).practiceButtonLabel.text);

		foreach (FSPlayer p in team) Click(Part(p).practiceButtonMessage);
		Assert.True(roster.teamPracticeButton.activeSelf);
		Assert.Equal("BEGIN GAME", roster.teamPracticeButton.GetComponentInChildren<UILabel>().text);
		Assert.Equal(team.Select(p => p.playerID).OrderBy(i => i), court.GetMiniGamePlayers().Select(p => p.playerID).OrderBy(i => i));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PlaySimGame_FourQuarters_OutcomesResultsAndStatGrowth_ThenBackToTheCourt()
	{
		FSPlayer[] team = { NewPlayer(0, 20), NewPlayer(0, 20), NewPlayer(0, 20) };
		// Played as a challenge to a friend (the challenge server stand-in on 127.0.0.1), with a
		// mission that counts sim games.
		using ChallengeServer server = new ChallengeServer();
		// The challenge server runs locally for this test, and its start result becomes the URL
		// used for challenges.
		Manager_Game.URL_challengeServer = server.Start();
		// The friend who is challenged; the account's own node is set just below.
		FSAccount ann = new FSAccount { facebookId = "200001", xmppNode = "200001", name = "Ann Lee" };
		FSSave.Data.account.xmppNode = "100001";
		FSSave.Data.account.friends = new[] { ann };
		Mission_Minigame_Play sims = null;
		Court(() => {
			SimScene();
			Make<Manager_Challenges>("Challenges");
			// This mission counts sim games with a threshold of 2, so one game leaves it open at
			// 1.
			sims = AddMission<Mission_Minigame_Play>("sim games", 8, m => { m.minigameTypes = new[] { Minigame.MinigameType.SIMULATION_GAME }; m.minigamePlayThresholds = new[] { 2 }; });
		});
		// Sending-challenge mode makes the end of the game send a challenge to ChallengeID.
		game.minigameMode = Manager_Game.MinigameMode.SENDING_CHALLENGE;
		game.ChallengeID = ann;
		StartSim(team);
		Assert.True(simMenu.gameObject.activeSelf);
		Assert.True(sim.runningSim);
		Assert.False(court.gameObject.activeSelf);
		Assert.Equal("AGGRESSIVE", Item(simMenu.gridOffense, 0).typeLabel.text);
		Assert.Equal("+25%", Item(simMenu.gridOffense, 0).advBonusPlayer.text);
		Assert.False(Item(simMenu.gridOffense, 0).lockObject.activeSelf);
		Assert.True(Item(simMenu.gridOffense, 1).lockObject.activeSelf);
		CourtAI[] ours = sim.TeamA.courtPlayers;
		Assert.Equal(team, ours.Select(ai => ai.MyPlayer));
		// Both sides start active, in the sim, and on their tip-off spots at z = 1.
		Assert.All(ours.Concat(sim.TeamB.courtPlayers), ai => Assert.True(ai.gameObject.activeSelf && ai.InSim && ai.transform.position.z == 1f));
		Assert.Equal(20, sim.TeamB.courtPlayers[0].MyPlayer.shooting);

		// The AI runs its lists in order (AGGRO, CONTROL, TECH, AGGRO); you run AGGRO both ways.
		PlayQuarter(0, 0);
		Assert.Equal("YOUR OFFENSE IS EVEN WITH THE OPPONENT'S DEFENSE.", simMenu.offOutcomePanel.outcomeTitle.text);
		Assert.Equal("YOUR DEFENSE IS EVEN WITH THE OPPONENT'S OFFENSE.", simMenu.defOutcomePanel.outcomeTitle.text);
		Assert.False(simMenu.resultsPanel.activeSelf);
		RunQuarter();
		// One quarter of play carries our players along their paths past z = 7.
		Assert.All(ours, ai => Assert.True(ai.transform.position.z > 7f));
		Assert.Equal("QUARTER 1 RESULTS", simMenu.resultsPanelTitle.text);
		Assert.Equal(new[] { "8", "44", "8" }, new[] { simMenu.teamAStats.scoreLabel, simMenu.teamAStats.fgLabel, simMenu.teamBStats.scoreLabel }.Select(l => l.text));
		NextQuarter();
		// Next quarter puts every player back on his tip-off spot.
		Assert.All(ours, ai => Assert.Equal(1f, ai.transform.position.z));

		PlayQuarter(0, 0);
		// In the second quarter the AI runs CONTROL, which our AGGRO beats. In the third it runs
		// TECH, which beats our AGGRO.
		Assert.Equal("YOUR OFFENSE HAS THE ADVANTAGE!", simMenu.offOutcomePanel.outcomeTitle.text);
		Assert.Equal("+25%", simMenu.offOutcomePanel.playerBonus.text);
		Assert.Equal("YOUR DEFENSE HAS THE UPPER HAND!", simMenu.defOutcomePanel.outcomeTitle.text);
		RunQuarter();
		NextQuarter();
		PlayQuarter(0, 0);
		Assert.Equal("THE OPPONENT'S DEFENSE HAS THE UPPER HAND!", simMenu.offOutcomePanel.outcomeTitle.text);
		Assert.Equal("THE OPPONENT'S OFFENSE HAS THE ADVANTAGE!", simMenu.defOutcomePanel.outcomeTitle.text);
		RunQuarter();
		NextQuarter();
		PlayQuarter(0, 0);
		RunQuarter();
		Assert.Equal("FINAL SCORE", simMenu.resultsPanelTitle.text);
		Assert.Equal("37", simMenu.teamAStats.scoreLabel.text);
		Assert.Equal("28", simMenu.teamBStats.scoreLabel.text);
		Assert.True(simMenu.winnerTag.activeSelf);
		Assert.False(simMenu.loserTag.activeSelf);

		NextQuarter();
		StatsEarnedPanel earned = simMenu.statsPanel.GetComponent<StatsEarnedPanel>();
		Assert.True(simMenu.statsPanel.activeSelf);
		// Each player gains +2, +2, +3 and +2, so every stat of 20 is saved as 22, 22, 23 and 22.
		Assert.Equal(new[] { "+2 BALL HANDLING", "+2 SHOOTING", "+3 REBOUNDING", "+2 BLOCKING" }, earned.statsLabels.Take(4).Select(l => l.text));
		Assert.Equal(team[2].GetName(), earned.playerNameLabels[2].text);
		Assert.Equal(1, SavedData().simGamesPlayed);
		Assert.All(team, p => Assert.Equal(new[] { 22, 22, 23, 22 }, new[] { Saved(p).ballHandling, Saved(p).shooting, Saved(p).rebounding, Saved(p).blocking }));

		// Done ends the sim, hides the players, returns to the court with the picker on, shows the
		// sent-challenge dialog and counts one sim game.
		ClickButton(simMenu.statsPanel.transform.Find("done").gameObject);
		Assert.False(simMenu.gameObject.activeSelf);
		Assert.False(sim.runningSim);
		Assert.All(ours, ai => Assert.False(ai.gameObject.activeSelf));
		Assert.True(court.gameObject.activeSelf);
		Assert.True(game.Picker.enabled);
		Assert.Equal("CHALLENGE SENT", dialog.titleLabel.text);
		Assert.Equal(1, (int)sims.MyData.progress[0]);
		// Polls for up to 10 s, sleeping 5 ms each time, until the challenge is recorded as sent
		// to the local server.
		Until(() => { System.Threading.Thread.Sleep(5); return Manager_Challenges.challenges_sent.Count > 0; }, 10f);
		Assert.Equal("SIMULATION_GAME", Manager_Challenges.challenges_sent.Values.Single().challenge_Name);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void BuyPlay_WithCoins_OnlyThatPlayBecomesOwned()
	{
		FSPlayer[] team = { NewPlayer(0, 20), NewPlayer(0, 20), NewPlayer(0, 20) };
		// 100 coins cover the 50-coin offence play but not the 80-coin defence play once 50 are
		// spent.
		FSSave.GetCoach().coins = 100;
		Court(SimScene);
		StartSim(team);

		Click(Item(simMenu.gridOffense, 1));
		Assert.Equal("would you like to purchase this play for 50 coins?", dialog.textLabel.text);
		PressDialog(0);
		FSData saved = SavedData();
		Assert.Equal(50, saved.coach.coins);
		// Play 1 is recorded as bit 1 of playsUnlocked, and nothing else is set.
		Assert.Equal(1 << 1, saved.playsUnlocked);
		Assert.False(Item(simMenu.gridOffense, 1).lockObject.activeSelf);
		Click(Item(simMenu.gridDefense, 1));
		// 50 coins left against a cost of 80, so the second purchase is refused.
		Assert.Equal("Sorry, but you don't have enough coins for this play.", dialog.textLabel.text);
		PressDialog(0);

		// The next quarter's lists read ownership from the save again: defence play 1 stays locked.
		PlayQuarter(1, 0);
		RunQuarter();
		NextQuarter();
		// Only the bought play reads as owned after the lists are rebuilt. The defence play still
		// shows its lock and price.
		Assert.True(Item(simMenu.gridOffense, 1).buttonPlay.owned);
		Assert.False(Item(simMenu.gridDefense, 1).buttonPlay.owned);
		Assert.True(Item(simMenu.gridDefense, 1).lockObject.activeSelf);
		Assert.True(Item(simMenu.gridDefense, 1).coins.enabled);
		Assert.Empty(EngineHost.Errors);
	}

	// ---------------------------------------------------------------- 13: the court editor

	/// <summary>The court's part banks, with court floors A (free), B (40 coins), C (30 cash) and D (60 coins).</summary>
	static CourtEditor Editor()
	{
		return Built<CourtEditor>("CourtEditor", e => {
			e.backboards = e.benches = e.court_lines = e.fences = e.fountains = e.hoops = e.lights = e.nets = e.scoreboards = e.water = e.balls = new EditorPart[0];
			// Each spec is name:cost:currency. Currency 0 is coins and 1 is cash, so C is the only
			// part bought with cash.
			e.grounds = new[] { "a:0:0", "b:40:0", "c:30:1", "d:60:0" }.Select(spec => {
				string[] f = spec.Split(':');
				EditorPart part = new GameObject("court_" + f[0]).AddComponent<EditorPart>();
				part.gameObject.AddComponent<MeshRenderer>();
				// The ID becomes "court_" plus the letter, which is the ID the save and the
				// missions use.
				part.partID = part.name;
				part.partName = f[0].ToUpper();
				part.partCost = int.Parse(f[1]);
				part.partCurrency = int.Parse(f[2]);
				part.category = CourtEditor.PartCategory.COURT;
				return part;
			}).ToArray();
		});
	}

	void EditorScene()
	{
		Editor();
		// The item template's button is set by hand before Wire fills the rest.
		EditorItem item = Child<EditorItem>(prefabs, "PartItem");
		item.button = IntButton(item, "button", "PressedPanelButton").gameObject;
		Wire(item);

		editMenu = Built<MenuCourtEditor>("CourtEditorMenu", m => {
			m.tCam = ScrollCamera(m, "tcam");
			m.grid = Grid(m, item);
			// The confirm panel gets a "buy" button that sends BuyConfirm to the menu. Buy finds
			// it by that name.
			confirm = Wire(Child<CourtPartConfirm>(m, "confirm"));
			Button(confirm, "buy", m, "BuyConfirm");
			m.confirmationMenu = confirm.gameObject;
			// One set of category tags per level; each set here has only the courts tag.
			m.partTags = Enumerable.Range(0, 4).Select(level => {
				GameObject tags = Obj(m, "tags");
				UISendIntMessageOnClick tag = IntButton(tags.transform, "courts", "PressedEditorPart");
				tag.target = m.gameObject;
				tag.valueToSend = (int)CourtEditor.PartCategory.COURT;
				tag.gameObject.AddComponent<ToggleButton>();
				tag.gameObject.AddComponent<BoxCollider>();
				Child<UISprite>(tag, "sprite");
				return tags;
			}).ToArray();
		});
	}

	/// <summary>The court's edit button, then the message the camera sends when its blend ends.</summary>
	void OpenPartEditor()
	{
		OpenCourt();
		// Pressing edit starts a camera blend whose completion message should be ShowPartTags. The
		// test sends that message itself instead of running the blend.
		Send(court, "PressedEdit");
		Assert.Equal("ShowPartTags", gameCam.completionMessage);
		gameCam.completionTarget.SendMessage(gameCam.completionMessage);
	}

	void ClickCourtsTag() { Click(editMenu.partTags[0].GetComponentInChildren<UISendIntMessageOnClick>()); }

	EditorItem[] Items() { return editMenu.grid.GridInstances.Select(g => g.GetComponent<EditorItem>()).ToArray(); }

	void ChoosePart(int i) { Click(Items()[i].button.GetComponent<UISendIntMessageOnClick>()); }

	void Buy() { ClickButton(confirm.transform.Find("buy").gameObject); }

	/// <summary>
	/// A part counts as shown when its renderer is enabled.
	/// </summary>
	static bool Shown(CourtEditor editor, string partID) { return editor.grounds.First(p => p.partID == partID).GetComponent<Renderer>().enabled; }

	[Fact]
	public void EditCourt_BuyAndEquipPartsWithCoinsAndCash_SavedPartsShownWhenTheCourtLoads()
	{
		// 50 coins and 100 cash. Buying B (40 coins) and C (30 cash) leaves 10 coins and 70 cash.
		FSSave.GetCoach().coins = 50;
		FSSave.GetCoach().cash = 100;
		Mission_CourtBuild build = null;
		Mission_CourtBuild_Specific buyB = null;
		Court(() => {
			EditorScene();
			// Counts court parts bought, with a threshold of 5, so two purchases leave it open at
			// 2.
			build = AddMission<Mission_CourtBuild>("court parts", 6, m => { m.types = new[] { CourtEditor.PartCategory.COURT }; m.threshold = new[] { 5 }; });
			buyB = AddMission<Mission_CourtBuild_Specific>("buy court B", 7, m => m.partID = "court_b");
		});
		CourtEditor editor = (CourtEditor)UnityEngine.Object.FindObjectOfType(typeof(CourtEditor));
		// The free floor A is on display before anything is bought.
		Assert.True(Shown(editor, "court_a"));
		Assert.False(Shown(editor, "court_b"));

		OpenPartEditor();
		// Only the first level's tag set is active, and its courts tag starts highlighted.
		Assert.True(editMenu.partTags[0].activeSelf);
		Assert.False(editMenu.partTags[1].activeSelf);
		Assert.True(editMenu.partTags[0].GetComponentInChildren<ToggleButton>().highlightOn);
		ClickCourtsTag();
		Assert.Equal("COURT UPGRADE: COURTS", editMenu.subMenuLabel.text);
		Assert.Equal(new[] { "OWNED", "40", "30", "60" }, Items().Select(i => i.costLabel.text));
		// the category's parts are seen now, under the names its "new" tag reads, and saved
		Assert.Equal(new[] { "courtstreetA", "courtstreetB", "courtstreetC", "courtstreetD" }, SavedData().seenParts.Cast<string>());

		// Choosing a part previews it on the court before the purchase.
		ChoosePart(1);
		Assert.Equal("DO YOU WANT TO BUY B COURT?", confirm.confirmLabel.text);
		Assert.True(Shown(editor, "court_b"));
		Buy();
		Assert.False(confirm.gameObject.activeSelf);
		Assert.Equal("OWNED", Items()[1].costLabel.text);
		// After the first purchase the build mission counts 1, and the mission for buying B
		// completes.
		Assert.Equal(1, (int)build.MyData.progress[0]);
		Assert.True(buyB.isComplete);
		ChoosePart(2);
		Buy();
		FSData saved = SavedData();
		Assert.Equal(new[] { 10, 70 }, new[] { saved.coach.coins, saved.coach.cash });
		Assert.Equal(new[] { "court_b", "court_c" }, saved.courtParts.Cast<string>());
		// The part bought last is equipped, so C is shown and B is hidden again.
		Assert.Equal("court_c", saved.streetBank["COURT"]);
		Assert.True(Shown(editor, "court_c"));
		Assert.False(Shown(editor, "court_b"));
		// Rebuilding the tags refreshes the cost labels to show B and C as owned.
		editMenu.RebuildTags();
		Assert.Equal(new[] { "OWNED", "OWNED", "OWNED", "60" }, Items().Select(i => i.costLabel.text));
		Assert.Empty(EngineHost.Errors);

		// Reloading the save and building a fresh editor shows only the equipped C floor.
		FSSave.Load();
		CourtEditor loaded = Editor();
		Assert.Equal(new[] { false, false, true, false }, loaded.grounds.Select(p => p.GetComponent<Renderer>().enabled));
	}

	[Fact]
	public void CourtEditor_ACoinPartIsNotPaidForWithCash()
	{
		// D costs 60 coins. 10 coins fall short, and the 100 cash does not count for a coin part.
		FSSave.GetCoach().coins = 10;
		FSSave.GetCoach().cash = 100;
		Court(EditorScene);
		OpenPartEditor();
		ClickCourtsTag();

		ChoosePart(3);
		Assert.Equal("YOU DON'T HAVE ENOUGH COINS FOR THIS ITEM.", confirm.confirmLabel.text);
		// Buying anyway is refused in the dialog. Cash stays at 100, D is not owned, and A stays
		// equipped.
		Buy();
		Assert.Equal("Sorry, but you don't have enough coins to buy this part.", dialog.textLabel.text);
		Assert.Equal(100, FSSave.GetCoach().cash);
		Assert.False(FSSave.DoesOwnPart("court_d"));
		Assert.Equal("court_a", FSSave.GetPartBank(0)["COURT"]);
		Assert.Empty(EngineHost.Errors);
	}
}
