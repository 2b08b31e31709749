/*
 * Drives the standalone three-point game end to end through its scene objects. Each test seeds
 * PlayerPrefs and the FSSave save data, then opens the game scene, whose objects Build creates and
 * wires. It then presses UI and game buttons by message and steps frames, asserting on label text,
 * active objects, totals and saved values. Open registers Build as the scene's loader, so every
 * load of the scene, including the reload a restart causes, replaces the shared field s with a
 * fresh Scene. Shoot and Score together make one shot: Shoot returns the thrown ball and Score
 * passes it through the current court's net trigger. Saved data must be seeded before Open, since
 * the assertions right after loading already see it.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Environment = Manager_Game.Environment;

/// <summary>
/// The standalone three-point game (issue 12): start-up from PlayerPrefs, a round, pause and restart
/// with the ad, profile and settings, the store, the daily reward and the older end screen.
/// </summary>
public class StandaloneTests : GameTest
{
	/// <summary>
	/// The name Build is registered under. Restarts reload it, and the pause test checks
	/// Application.loadedLevelName against it after a restart.
	/// </summary>
	const string GameScene = StandaloneGameManager.mainGameScene;
	/// <summary>
	/// Short court names used only to name built objects; index 0, 1 and 2 line up with the
	/// manager's high school, college and pro slots and with the courts of the three levels.
	/// </summary>
	static readonly string[] Courts = { "HS", "College", "Pro" };

	/// <summary>The objects of the game scene that the jobs touch.</summary>
	class Scene
	{
		public LevelManager levels;
		public StandaloneGameManager gm;
		public ThreePointMinigameScript game;
		public NewUI ui;
		public NewShotGauge gauge;
		public PlayerScript player;
		public PlayerSetup setup;
		/// <summary>
		/// The minigame writes the score as made/to-win (for example "01/04") into hudScore and the
		/// time into hudTime.
		/// </summary>
		public Text hudScore, hudTime;
		/// <summary>
		/// These five arrays are indexed by court (0 high school, 1 college, 2 pro); tests read
		/// activeSelf across them to see which court is in play.
		/// </summary>
		public GameObject[] roots = new GameObject[3];
		public GameObject[] spotGroups = new GameObject[3];
		public Transform[] starts = new Transform[3];
		public CourtVariants[] variants = new CourtVariants[3];
		public ThreePointNetTrigger[] nets = new ThreePointNetTrigger[3];
		/// <summary>
		/// The same prefab objects are handed to the manager, the player and the dribble manager,
		/// so tests compare them with Assert.Same and check the ball's name against the power-up
		/// id.
		/// </summary>
		public GameObject bonusPointsBall, bonusTimeBall, perfectBall, normalBall;
	}

	/// <summary>
	/// Reassigned by Build on each load of the game scene, so a reference taken before a restart,
	/// like before in the pause test, still points at the old objects.
	/// </summary>
	Scene s;

	// ---- the scene ----

	static T Inactive<T>(string name) where T : Component
	{
		// Awake and OnEnable of a component on an inactive object wait until SetActive(true), so
		// callers fill its references first and activate it last.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static Text Label(string name) { return Make<Text>(name); }

	/// <summary>
	/// Adds an empty clip under the given name to the Animation. Its length sets how long the state
	/// lasts, such as the 0.5-second jump shot.
	/// </summary>
	static AnimationClip Clip(Animation anim, string name, float length)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		anim.AddClip(clip, name);
		return clip;
	}

	/// <summary>
	/// Only the name and a 60-second length are set; the name is what lets settings assertions tell
	/// the music tracks apart.
	/// </summary>
	static AudioClip Sound(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		clip.length = 60f;
		return clip;
	}

	// A ball prefab: kept under an inactive holder, as an asset is never live in the scene.
	static GameObject Ball(GameObject prefabs, string name)
	{
		GameObject ball = Obj(prefabs, name);
		// A rack ball built by Spots has no Rigidbody, so the store test uses a Rigidbody on rack
		// ball 4 to see that a ball prefab was put in the rack.
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<ThreePointBallScript>();
		ball.AddComponent<killTimer>().lifeSpan = 2f;
		return ball;
	}

	// A group of shot spots, each with its "selectStar" and a rack of five balls.
	static GameObject[] Spots(string name, Vector3 first, int count, out BallRack firstRack)
	{
		GameObject group = new GameObject(name);
		GameObject[] spots = new GameObject[count];
		firstRack = null;
		for (int i = 0; i < count; i++) {
			// Spots are named group name plus index (ShotsHS0, ShotsHS1) and sit under the group,
			// whose object Build keeps as the court's spot group.
			spots[i] = Obj(group, name + i);
			// Spots step 3 units along x from first; two spots from (0,0,1) land at (0,0,1) and
			// (3,0,1).
			spots[i].transform.position = first + new Vector3(3f * i, 0f, 0f);
			Obj(spots[i], "selectStar").AddComponent<MeshRenderer>();
			BallRack rack = Obj(spots[i], "Rack").AddComponent<BallRack>();
			// Five rack balls per spot. The fifth, index 4, is the one the tests treat as the
			// money ball, thrown as the fifth shot from a spot.
			rack.balls = new GameObject[5];
			for (int b = 0; b < 5; b++)
				rack.balls[b] = Obj(rack.gameObject, "RackBall" + b);
			// Only the first spot's rack goes out; Build gathers one per court into the manager's
			// ballRacks.
			if (i == 0) firstRack = rack;
		}
		return spots;
	}

	static ThreePointNetTrigger Net(string court, Vector3 at)
	{
		// Built inactive so the float objects, net animation and blocking collider are set before
		// the trigger wakes. The round test expects blockShot enabled after a poor release and
		// disabled for the power-up ball.
		ThreePointNetTrigger net = Inactive<ThreePointNetTrigger>("Goal" + court);
		net.transform.position = at;
		net.scoreFloat1 = Make<UISprite>("ScoreFloat1").gameObject;
		net.scoreFloat2 = Make<UISprite>("ScoreFloat2").gameObject;
		net.timerFloat = Make<UISprite>("TimerFloat").gameObject;
		net.net = Make<Animation>("Net").gameObject;
		net.blockShot = net.gameObject.AddComponent<BoxCollider>();
		net.gameObject.SetActive(true);
		return net;
	}

	/// <summary>
	/// Fills one LevelInfo. The time limit is in seconds and shotsToWin is the made count that ends
	/// a round in a win.
	/// </summary>
	static LevelManager.LevelInfo Level(Environment court, LevelManager.GameModes mode, int time, int toWin, int points, string tutorial)
	{
		LevelManager.LevelInfo level = new LevelManager.LevelInfo();
		level.courtType = court;
		level.levelMode = mode;
		level.timeLimit = time;
		level.shotsToWin = toWin;
		// A perfect shot adds this bonus to the timer: 0.97 fill adds 5 seconds in the round test,
		// and a scored bonus-time ball adds 10.
		level.bonusTime = 5f;
		// Credited on a win; level 0's 100 is the "Points Gained: 100" of the won round.
		level.awardPoints = points;
		level.tutorial = tutorial;
		return level;
	}

	/// <summary>The standalone game scene, as its objects are wired in the editor.</summary>
	static Scene Build()
	{
		Scene s = new Scene();
		// The holder is inactive so the four ball prefabs never run as live scene objects.
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		s.normalBall = Ball(prefabs, "Balls.Normal");
		s.bonusPointsBall = Ball(prefabs, "Balls.BonusPoints");
		s.bonusTimeBall = Ball(prefabs, "Balls.BonusTime");
		s.perfectBall = Ball(prefabs, "Balls.PerfectShot");
		Make<BallManager_ThreePoint>("BallManager");
		Make<HoopStarsScript>("HoopStars");

		s.levels = Inactive<LevelManager>("LevelManager");
		// One level per court and mode. Level 0 is high school Traditional: 60 s, 4 to win, 100
		// points, tutorial "Shoot". Level 1 is college MakeAllShots: 30 s, 3 in a row. Level 2 is
		// pro SplashZone with no tutorial. LevelBest arrays hold one best per level in this order.
		s.levels.levels = new[] {
			Level(Environment.HighSchool, LevelManager.GameModes.Traditional, 60, 4, 100, "Shoot"),
			Level(Environment.College, LevelManager.GameModes.MakeAllShots, 30, 3, 200, "Streak"),
			Level(Environment.Professional, LevelManager.GameModes.SplashZone, 45, 5, 300, null),
		};
		s.levels.gameObject.SetActive(true);

		s.game = Inactive<ThreePointMinigameScript>("MinigameBase");
		// The whistle source doubles as the minigame's button sound.
		AudioSource whistle = s.game.gameObject.AddComponent<AudioSource>();
		whistle.clip = Sound("Whistle");
		s.game.buttonSound = whistle;
		s.hudScore = Label("HudScore");
		s.hudTime = Label("HudTime");
		// The scores and times go to uGUI Text labels; the UILabel arrays are empty.
		s.game.textScores = new[] { s.hudScore };
		s.game.textTimes = new[] { s.hudTime };
		s.game.labelScores = new UILabel[0];
		s.game.labelTimes = new UILabel[0];
		// The time label is the one timer object; the make-all-shots test expects it hidden in
		// that mode.
		s.game.timerObjects = new[] { s.hudTime.gameObject };
		s.game.powerupTrails = new[] { new GameObject("PowerUpTrail") };
		s.game.gameObject.SetActive(true);

		// The per-court spot arrays and splash start points are built in the loop, then handed to
		// the manager.
		GameObject[][] shootFrom = new GameObject[3][], splash = new GameObject[3][];
		Transform[] splashStarts = new Transform[3];
		BallRack[] racks = new BallRack[3];
		BallRack unused;
		// Court c sits at x = 100c, so the pro court's origin is (200,0,0). From that origin, the
		// two shot spots start at z = 1, the one splash spot at z = -1, the start point is at the
		// origin, the splash start at z = -2 and the net at (x, 3, 8).
		for (int c = 0; c < 3; c++) {
			Vector3 origin = new Vector3(100f * c, 0f, 0f);
			s.roots[c] = new GameObject("Court" + Courts[c]);
			shootFrom[c] = Spots("Shots" + Courts[c], origin + new Vector3(0f, 0f, 1f), 2, out racks[c]);
			// The parent of the first spot is the Shots group object, which the level page is
			// expected to show only for the court in play.
			s.spotGroups[c] = shootFrom[c][0].transform.parent.gameObject;
			// The splash group's first rack is not kept.
			splash[c] = Spots("Splash" + Courts[c], origin + new Vector3(0f, 0f, -1f), 1, out unused);
			s.starts[c] = new GameObject("Start" + Courts[c]).transform;
			s.starts[c].position = origin;
			splashStarts[c] = new GameObject("StartSplash" + Courts[c]).transform;
			splashStarts[c].position = origin + new Vector3(0f, 0f, -2f);
			s.variants[c] = Make<CourtVariants>("Variants" + Courts[c]);
			// Index 0 of each variant array is the default and index 1 the alternate. Tests expect
			// exactly one active: the one whose name matches the saved id, or the default when
			// none matches.
			s.variants[c].courtVariants = new[] { new GameObject("Court." + Courts[c] + ".Default"), new GameObject("Court." + Courts[c] + ".Wood") };
			s.variants[c].hoopVariants = new[] { new GameObject("Hoop." + Courts[c] + ".Default"), new GameObject("Hoop." + Courts[c] + ".Glass") };
			s.nets[c] = Net(Courts[c], origin + new Vector3(0f, 3f, 8f));
		}

		// The player object stays inactive until every component and reference below is set.
		GameObject p = new GameObject("Player");
		p.SetActive(false);
		s.player = p.AddComponent<PlayerScript>();
		p.AddComponent<CharacterController>();
		Animation anim = p.AddComponent<Animation>();
		s.setup = p.AddComponent<PlayerSetup>();
		s.setup.idleAnim = Clip(anim, "Idle", 1f);
		s.setup.runningDribbleAnim = Clip(anim, "RunDribble", 1f);
		s.setup.jumpShotAnim = Clip(anim, "JumpShot", 0.5f);
		// The ShootBall event fires 0.2 s into the 0.5-second jump shot. Shoot waits for the
		// manager's shot count to rise once the shot is thrown.
		AnimationEvent shootBall = new AnimationEvent();
		shootBall.time = 0.2f;
		shootBall.functionName = "ShootBall";
		s.setup.jumpShotAnim.AddEvent(shootBall);
		// Six look renderers. The saved Skin picks the one enabled: Skin 1 enables renderers[1]
		// alone, and buying Player.Option3 sets Skin 2.
		s.setup.rSel.renderers = new Renderer[6];
		for (int i = 0; i < 6; i++)
			s.setup.rSel.renderers[i] = Obj(p, "Look" + i).AddComponent<SkinnedMeshRenderer>();
		DribbleBallManager dribble = p.AddComponent<DribbleBallManager>();
		dribble.dribbleBall = s.normalBall;
		// The ball position and idle position both use the player's own transform.
		dribble.ballPosition = dribble.idlePosition = p.transform;
		s.player.playerSetup = s.setup;
		// Both start as the normal ball. SetupPlayerPowerUpBall, or buying a power-up in the
		// store, swaps moneyBall for that power-up's prefab.
		s.player.shotball = s.player.moneyBall = s.normalBall;
		s.player.geoSphereLocation = p.transform;
		// The player's goal starts at the high-school net.
		s.player.goal = s.nets[0].gameObject;
		p.SetActive(true);
		s.game.player = p;

		StandaloneGameManager gm = s.gm = Inactive<StandaloneGameManager>("GameManager");
		// One track per court in court order; the settings test expects track 0 on the high-school
		// level page.
		gm.musicTracks = new[] { Sound("MusicHS"), Sound("MusicCollege"), Sound("MusicPro") };
		gm.musicSource = gm.gameObject.AddComponent<AudioSource>();
		gm.musicToggle = Make<Toggle>("MusicToggle");
		gm.simpleRPGCamera = Make<PhatRobit.SimpleRpgCamera>("MainCamera");
		gm.simpleRPGCamera.target = p.transform;
		gm.mainCameraTween = gm.simpleRPGCamera.gameObject.AddComponent<HOTweenComponent>();
		gm.mainCameraTween.generatedTweeners.Add(new Holoville.HOTween.Tweener());
		gm.threePointMgr = s.game;
		gm.rootCourtHighSchool = s.roots[0];
		gm.rootCourtCollege = s.roots[1];
		gm.rootCourtPro = s.roots[2];
		gm.basketStarFX = new GameObject("BasketStarFX");
		gm.goalTriggerHighSchool = s.nets[0].gameObject;
		gm.goalTriggerCollege = s.nets[1].gameObject;
		gm.goalTriggerPro = s.nets[2].gameObject;
		gm.variantHighSchool = s.variants[0];
		gm.variantCollege = s.variants[1];
		gm.variantProfessional = s.variants[2];
		// The offsets differ per court, so a test can tell from the camera's target offset which
		// court it follows.
		gm.cameraOffsetHighSchool = new Vector3(0f, 2f, -4f);
		gm.cameraOffsetCollege = new Vector3(0f, 3f, -5f);
		gm.cameraOffsetProfessional = new Vector3(0f, 4f, -6f);
		gm.shootFromHighSchool = shootFrom[0];
		gm.shootFromCollege = shootFrom[1];
		gm.shootFromPro = shootFrom[2];
		gm.shootSplashHighSchool = splash[0];
		gm.shootSplashCollege = splash[1];
		gm.shootSplashPro = splash[2];
		gm.activeHighSchool = new[] { new GameObject("CrowdHS") };
		gm.activeCollege = new[] { new GameObject("CrowdCollege") };
		gm.activePro = new[] { new GameObject("CrowdPro") };
		gm.startPointHighSchool = s.starts[0];
		gm.startPointCollege = s.starts[1];
		gm.startPointPro = s.starts[2];
		gm.startPointHighSchoolSplash = splashStarts[0];
		gm.startPointCollegeSplash = splashStarts[1];
		gm.startPointProSplash = splashStarts[2];
		gm.player = s.player;
		gm.prefabNormalBall = s.normalBall;
		gm.prefabBonusPointsBall = s.bonusPointsBall;
		gm.prefabBonusTimeBall = s.bonusTimeBall;
		gm.prefabBonusPerfectBall = s.perfectBall;
		// One rack per court, each the first spot's rack; a bought power-up ball is expected in
		// slot 4 of every one.
		gm.ballRacks = racks;
		gm.gameObject.SetActive(true);

		NewUI ui = s.ui = Inactive<NewUI>("UI");
		ui.rootHelperPopup = new GameObject("HelperPopup");
		ui.labelHelper = Label("Helper");
		ui.rootMainMenu = new GameObject("MainMenu");
		ui.rootInGameHUD = new GameObject("HUD");
		ui.rootGameOver = new GameObject("GameOver");
		ui.rootProfile = new GameObject("Profile");
		ui.rootPause = new GameObject("Pause");
		ui.rootStore = new GameObject("Store");
		ui.rootSettings = new GameObject("Settings");
		ui.rootWelcomeTutorial = new GameObject("WelcomeTutorial");
		ui.messagePopup = new GameObject("MessagePopup");
		ui.messagePopupLabel = Label("Message");
		ui.levelPage = Make<LevelPage>("LevelPage");
		ui.levelPage.labelLevel = Label("LevelNumber");
		ui.levelPage.labelInfo = Label("LevelInfo");
		ui.labelProfileStats = Label("ProfileStats");
		ui.labelGameOverStats = Label("GameOverStats");
		ui.labelHeaderGameOver = Label("GameOverHeader");
		ui.rootShotGauge = new GameObject("ShotGauge");
		// The gauge root starts hidden. Pausing hides it and resuming shows it again.
		ui.rootShotGauge.SetActive(false);
		s.gauge = Obj(ui.rootShotGauge, "Gauge").AddComponent<NewShotGauge>();
		s.gauge.shotForeground = Make<Image>("GaugeFill");
		s.gauge.labelShotPercent = Label("GaugePercent");
		// Shoot scales its step length by this value.
		s.gauge.shotTime = 1f;
		ui.shotGauge = s.gauge;
		ui.rootDailyReward = new GameObject("DailyReward");
		// Start-up shows this root only when the save has not paid a reward today.
		ui.rootDailyReward.AddComponent<DailyReward>().labelReward = Label("Reward");
		ui.audioOnWin = Sound("Win");
		ui.audioOnLose = Sound("Lose");
		ui.gameObject.SetActive(true);
		return s;
	}

	/// <summary>Loads the game scene as the app does at launch; started: its Start methods have run too.</summary>
	void Open(bool started = true)
	{
		// Registering Build as the scene's loader means the first open and every reload after a
		// restart both rebuild the objects and reassign s.
		EngineHost.RegisterScene(GameScene, delegate { s = Build(); });
		Application.LoadLevel(GameScene);
		Frames(started ? 2 : 1);
	}

	/// <summary>PlayerPrefs as a previous session saved them; read back from the file on next use.</summary>
	void SavedPrefs(params object[] keyValues)
	{
		// Arguments go in key, value pairs. An int value uses SetInt and any other value is cast
		// to string, so a value of another type throws InvalidCastException and an odd count runs
		// past the end of the array.
		for (int i = 0; i < keyValues.Length; i += 2) {
			if (keyValues[i + 1] is int)
				PlayerPrefs.SetInt((string)keyValues[i], (int)keyValues[i + 1]);
			else
				PlayerPrefs.SetString((string)keyValues[i], (string)keyValues[i + 1]);
		}
		PlayerPrefs.Save();
		// The round tests reset the same path before reading back values the game has saved.
		EngineHost.PersistentDataPath = dataPath;
	}

	/// <summary>A save whose daily reward was already given today.</summary>
	static void RewardTakenToday()
	{
		// New save data whose last session and last reward are now, with a streak of 1. Every test
		// except the daily-reward one calls this first, so start-up pays nothing.
		FSSave.Data = new FSData();
		FSSave.Data.LastSession = FSSave.Data.LastRewardSession = DateTime.Now;
		FSSave.Data.playStreak = 1;
		FSSave.Save();
	}

	/// <summary>
	/// The LevelBest pref holds a JSON array of per-level bests as Base64 over ASCII; "[4,1,0]"
	/// means 4 on level 0 and 1 on level 1.
	/// </summary>
	static string LevelBest(string json) { return Convert.ToBase64String(Encoding.ASCII.GetBytes(json)); }

	static string SavedLevelBest()
	{
		// Reads the pref and decodes it back to JSON text for exact comparison.
		return Encoding.ASCII.GetString(Convert.FromBase64String(PlayerPrefs.GetString("LevelBest")));
	}

	// ---- playing ----

	/// <summary>The main menu's play button, then the level page's start button.</summary>
	void StartRound()
	{
		// Calls run in the order the buttons are pressed: open the level page, start the new game,
		// then start the minigame.
		Send(s.ui, "ShowLevelPage");
		Send(s.ui, "OnStartNewGame");
		Send(s.game, "StartMinigame");
	}

	/// <summary>Holds the shot gauge until it shows fill, lets go, and steps until the jump shot throws the ball.</summary>
	GameObject Shoot(float fill)
	{
		// The second argument of Until bounds how long it waits for shooting to be allowed.
		Until(() => s.gm.canShoot, 30);
		// The shot count taken before pressing is what shows the throw has happened.
		int shots = s.gm.gameShots;
		Send(s.gauge, "OnShotDown");
		while (s.gauge.getShotActiveFill < fill)
			EngineHost.Step(0.005f * s.gauge.shotTime / Time.timeScale);
		Send(s.gauge, "OnShotUp");
		// Releasing starts the jump shot; the count rises only once the ball is thrown, so
		// activeBall is the new ball after this.
		Until(() => s.gm.gameShots > shots, 30);
		return s.gm.activeBall;
	}

	/// <summary>The ball drops through the current court's net.</summary>
	void Score(GameObject ball)
	{
		// No physics runs: the current court's trigger handler is called with the ball's collider,
		// so each test chooses which shots go in.
		Send(s.gm.GetCurrentGoalTrigger().GetComponent<ThreePointNetTrigger>(), "OnTriggerEnter", ball.GetComponent<Collider>());
	}

	// ---- the jobs ----

	[Fact]
	public void StartGame_RestoresCourtStatsMusicAndLevelBests_ThenSetsUpTheLevelPageLevel()
	{
		// The save says today's reward is taken, so the daily-reward popup stays hidden.
		RewardTakenToday();
		// The saved court is college and the last level is index 1; PlayMusic 0 and the wood court
		// and glass hoop variants are restored on start-up.
		SavedPrefs("CurrentCourt", (int)Environment.College, "GamesPlayed", 7, "ShotsTaken", 30, "ShotsMade", 20,
			"PerfectShotsMade", 4, "TimePlayed", 300, "CredPoints", 150, "Fans", 4, "PlayMusic", 0,
			"LevelBest", LevelBest("[4,1,0]"), "LastLevelNum", 1,
			"VariantCourtCollege", "Court.College.Wood", "VariantHoopCollege", "Hoop.College.Glass");

		// Only the load frame runs here, so these checks see the state before the Start methods.
		Open(false);
		Assert.True(s.roots[1].activeSelf);
		Assert.False(s.roots[0].activeSelf);
		Assert.Equal(new[] { 7, 30, 20, 4, 300, 150, 4 }, new[] { s.gm.totalGamesPlayed, s.gm.totalShotsTaken, s.gm.totalShotsMade,
			s.gm.totalPerfectShotsMade, s.gm.totalTimePlayed, s.gm.streetCredPoints, s.gm.fans });
		// The toggle reads inverted: isOn true goes with PlayMusic 0 and a disabled music source.
		Assert.False(s.gm.musicSource.enabled);
		Assert.True(s.gm.musicToggle.isOn);
		// Bests come from "[4,1,0]": 4 for level 0 and 1 for level 1.
		Assert.Equal(4, s.levels.levels[0].shotsMade);
		Assert.Equal(1, s.levels.levels[1].shotsMade);
		Assert.True(s.ui.rootMainMenu.activeSelf);
		Assert.False(s.ui.rootDailyReward.activeSelf);

		// After the Start frame the high-school root is active; opening the level page then moves
		// to the court of the last level played.
		Frames(1);
		Assert.True(s.roots[0].activeSelf);
		Send(s.ui, "ShowLevelPage");

		Assert.True(s.ui.levelPage.gameObject.activeSelf);
		Assert.False(s.ui.rootMainMenu.activeSelf);
		// Level index 1 shows as the one-based LEVEL 2.
		Assert.Equal("LEVEL 2", s.ui.levelPage.labelLevel.text);
		// The text comes from level 1's shotsToWin of 3 and its saved best of 1.
		Assert.Equal("Make 3 shots in a row\nBest: 1", s.ui.levelPage.labelInfo.text);
		Assert.Equal(1, s.gm.currentLevelNum);
		Assert.Equal(LevelManager.GameModes.MakeAllShots, s.gm.currentMode);
		// The timer is loaded from level 1's 30-second limit.
		Assert.Equal(30f, s.game.getTimer);
		Assert.Equal(new[] { false, true, false }, Array.ConvertAll(s.roots, r => r.activeSelf));
		Assert.True(s.nets[1].gameObject.activeSelf);
		Assert.False(s.nets[0].gameObject.activeSelf);
		Assert.True(s.spotGroups[1].activeSelf);
		Assert.False(s.spotGroups[0].activeSelf);
		Assert.Same(s.gm.shootFromCollege, s.game.shootPoints);
		Assert.Equal(s.starts[1].position, s.player.transform.position);
		Assert.Equal(s.gm.cameraOffsetCollege, s.gm.simpleRPGCamera.targetOffset);
		// The saved Wood and Glass ids pick index 1 of the college variants.
		Assert.Equal(new[] { false, true }, Array.ConvertAll(s.variants[1].courtVariants, v => v.activeSelf));
		Assert.Equal(new[] { false, true }, Array.ConvertAll(s.variants[1].hoopVariants, v => v.activeSelf));
		Assert.Equal((int)Environment.College, PlayerPrefs.GetInt("CurrentCourt"));
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>
	/// One won round on level 0 with a perfect-shot power-up, then one won round on level 1 after a
	/// restart.
	/// </summary>
	[Fact]
	public void PlayRound_MadePerfectMissedAndPowerUpShots_WinSavesTotalsAndBest_AndPutsNextLevelIntoPlay()
	{
		RewardTakenToday();
		Open();
		// With the power-up set, SetupPlayerPowerUpBall makes the perfect-shot prefab the money
		// ball.
		Send(s.gm, "SetPowerUpActive", "Balls.PerfectShot");
		Send(s.gm, "SetupPlayerPowerUpBall");
		Assert.Same(s.perfectBall, s.player.moneyBall);
		StartRound();
		Until(() => s.gm.canShoot, 30);
		Frames(1);
		// Level 0 has the "Shoot" tutorial, so its helper popup is shown once shooting is allowed.
		Assert.True(s.ui.rootHelperPopup.activeSelf);
		Assert.StartsWith("Hold down your finger", s.ui.labelHelper.text);

		// A 0.92 release counts as a made shot but not as a perfect one.
		Score(Shoot(0.92f));
		Assert.Equal(1, s.gm.gameShotsMade);
		Frames(1);
		Assert.Equal("01/04", s.hudScore.text);

		// A 0.97 release is perfect: it adds the level's 5-second bonus and counts one perfect
		// shot.
		GameObject perfect = Shoot(0.97f);
		float timer = s.game.getTimer;
		Score(perfect);
		Assert.Equal(timer + 5f, s.game.getTimer);
		Assert.Equal(1, s.gm.gamePerfectShotsMade);

		// A 0.5 release is not scored, and the net's blocking collider is enabled for it.
		Shoot(0.5f);
		Assert.True(s.nets[0].blockShot.enabled);
		Score(Shoot(0.92f));
		Assert.Equal(3, s.gm.gameShotsMade);

		// The fifth ball at a spot is the money ball: the perfect-shot power-up goes in from a poor release.
		GameObject power = Shoot(0.5f);
		Assert.Equal("Balls.PerfectShot", power.name);
		Assert.False(s.nets[0].blockShot.enabled);
		Score(power);
		// Four made shots reach level 0's shotsToWin of 4, so the round ends.
		Assert.True(s.game.IsGameEnded());

		Until(() => s.ui.rootGameOver.activeSelf, 30);
		Assert.Equal("You Won!", s.ui.labelHeaderGameOver.text);
		// Five attempts, four made, and 100 points from level 0's award.
		Assert.Equal("Shots Attempted:   5\n\nShots Made:   4\n\nPoints Gained:   100\n\n<b>Total Points:   100</b>", s.ui.labelGameOverStats.text);
		Assert.Equal("WonLevel", UnityEngine.Analytics.Analytics.CustomEvents[0].Key);
		EngineHost.PersistentDataPath = dataPath;
		// The saved totals are 1 game, 5 shots, 4 made, 1 perfect, 60 seconds played, 100 points
		// and last level 1. The 60 equals level 0's time limit.
		Assert.Equal(new[] { 1, 5, 4, 1, 60, 100, 1 }, new[] { PlayerPrefs.GetInt("GamesPlayed"), PlayerPrefs.GetInt("ShotsTaken"),
			PlayerPrefs.GetInt("ShotsMade"), PlayerPrefs.GetInt("PerfectShotsMade"), PlayerPrefs.GetInt("TimePlayed"),
			PlayerPrefs.GetInt("CredPoints"), PlayerPrefs.GetInt("LastLevelNum") });
		// Level 0's best is now 4; the other levels stay at 0.
		Assert.Equal("[4,0,0]", SavedLevelBest());

		Send(s.ui, "ShowLevelPage");
		// After the win the level page moves to level index 1 on the college court.
		Assert.Equal(1, s.gm.currentLevelNum);
		Assert.Equal(Environment.College, s.gm.GetCurrentCourt());
		Assert.Equal("LEVEL 2", s.ui.levelPage.labelLevel.text);

		// Winning the second-to-last level puts the last one into play and unlocks it.
		Send(s.ui, "OnRestartGame");
		// The restart reloads the scene, and two frames run Build and the Start methods of the new
		// objects.
		Frames(2);
		StartRound();
		// Level 1 needs 3 in a row, so three scored 0.92 shots win it.
		for (int i = 0; i < 3; i++)
			Score(Shoot(0.92f));
		Until(() => s.ui.rootGameOver.activeSelf, 30);
		Assert.Equal("You Won!", s.ui.labelHeaderGameOver.text);
		Assert.Equal(2, PlayerPrefs.GetInt("LastLevelNum"));
		Assert.True(s.levels.IsLevelUnlocked(2));
		Send(s.ui, "ShowLevelPage");
		Assert.Equal("LEVEL 3", s.ui.levelPage.labelLevel.text);
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>
	/// The restore starts with GamesPlayed 2, so the quit game counts as the third.
	/// </summary>
	[Fact]
	public void PauseResumeQuitAndRestart_ShowTheInterstitialAdEveryThirdGame()
	{
		RewardTakenToday();
		SavedPrefs("GamesPlayed", 2);
		Open();
		StartRound();
		// The timer is only checked once the player has reached its position and 30 more frames
		// have run.
		Until(() => s.player.AtPos, 30);
		Frames(30);

		Send(s.ui, "OnInGamePause");
		Assert.True(s.ui.rootPause.activeSelf);
		Assert.False(s.ui.rootShotGauge.activeSelf);
		// Sixty paused frames leave the timer exactly where it stopped.
		float paused = s.game.getTimer;
		Frames(60);
		Assert.Equal(paused, s.game.getTimer);

		Send(s.ui, "ResumeGame");
		Assert.False(s.ui.rootPause.activeSelf);
		Assert.True(s.ui.rootShotGauge.activeSelf);
		Frames(30);
		// After resuming, the timer falls below the paused value.
		Assert.True(s.game.getTimer < paused);

		Send(s.ui, "OnQuitGame");
		Assert.True(s.game.IsGameEnded());
		Assert.True(s.ui.rootGameOver.activeSelf);
		Assert.Equal("Game Over!", s.ui.labelHeaderGameOver.text);
		// A quit still counts as a played game: 2 + 1 = 3.
		Assert.Equal(3, s.gm.totalGamesPlayed);

		Send(s.ui, "OnRestartGame");
		// The restart after the third game shows exactly one interstitial ad.
		Assert.Single(UnityEngine.Advertisements.Advertisement.Shown);
		StandaloneGameManager before = s.gm;
		Frames(2);
		// The reload built a new manager, which reads the total of 3 back from the saved prefs.
		Assert.NotSame(before, s.gm);
		Assert.Equal(GameScene, Application.loadedLevelName);
		Assert.Equal(3, s.gm.totalGamesPlayed);

		Send(s.ui, "OnQuitGame");
		Send(s.ui, "OnRestartGame");
		Frames(2);
		// The restart after the fourth game shows no new ad, so the shown count stays at one.
		Assert.Single(UnityEngine.Advertisements.Advertisement.Shown);
		Assert.Equal(4, s.gm.totalGamesPlayed);
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>
	/// Profile text, the music toggle, and the reset of tutorial flags.
	/// </summary>
	[Fact]
	public void ProfileSettingsMusicToggleAndTutorialReset()
	{
		RewardTakenToday();
		SavedPrefs("ShotsTaken", 40, "ShotsMade", 25, "TimePlayed", 125, "CredPoints", 300, "Fans", 7, "PlayMusic", 0,
			"Tutorial-Shoot", 1, "Tutorial-Streak", 1);
		Open();

		Send(s.ui, "ShowProfile");
		Assert.True(s.ui.rootProfile.activeSelf);
		Assert.False(s.ui.rootMainMenu.activeSelf);
		// TimePlayed of 125 seconds shows as 02:05.
		Assert.Equal("Total Shots Attempted:   40\nTotal Shots Made:   25\nTotal Play Time:   02:05\nLifetime Points:   300\nCurrent Fans:   7",
			s.ui.labelProfileStats.text);
		Send(s.ui, "HideProfile");
		Assert.True(s.ui.rootMainMenu.activeSelf);

		Send(s.ui, "ShowSettings");
		Assert.True(s.ui.rootSettings.activeSelf);
		Assert.True(s.gm.musicToggle.isOn);
		Assert.False(s.gm.musicSource.isPlaying);
		// Turning the toggle off saves PlayMusic 1 and enables the source.
		s.gm.musicToggle.isOn = false;
		Send(s.gm, "CheckToggleMusicState");
		Assert.Equal(1, PlayerPrefs.GetInt("PlayMusic"));
		Assert.True(s.gm.musicSource.enabled);

		Send(s.ui, "ResetTutorials");
		Assert.True(s.ui.messagePopup.activeSelf);
		Assert.Equal("Tutorials have been reset\nand will be shown again", s.ui.messagePopupLabel.text);
		// The -1 default shows the keys still exist and were set to 0, not deleted.
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial-Shoot", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial-Streak", -1));

		Send(s.ui, "BackToMenu");
		Send(s.ui, "ShowLevelPage");
		// On the high-school level page the source plays track 0, now that PlayMusic is 1.
		Assert.Same(s.gm.musicTracks[0], s.gm.musicSource.clip);
		Assert.True(s.gm.musicSource.isPlaying);

		s.gm.musicToggle.isOn = true;
		Send(s.gm, "CheckToggleMusicState");
		Assert.Equal(0, PlayerPrefs.GetInt("PlayMusic"));
		Assert.False(s.gm.musicSource.enabled);
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>
	/// lockedAtStart items show locked until owned; consumables are bought again on each press, and
	/// their owned count shows next to the cost.
	/// </summary>
	static StoreContent.SaleItem Item(string id, string display, int cost, bool lockedAtStart = false, bool consumable = false, int lockedUntilLevel = 0)
	{
		StoreContent.SaleItem item = new StoreContent.SaleItem();
		item.id = id;
		item.display = display;
		item.cost = cost;
		item.lockedAtStart = lockedAtStart;
		item.consumable = consumable;
		item.lockedUntilLevel = lockedUntilLevel;
		return item;
	}

	/// <summary>The store page under the UI's store root: one item template and the end dummy.</summary>
	Transform BuildStore(params StoreContent.SaleItem[] items)
	{
		// The list holds one item template and the DummySingleOptionEnd object. Once the store
		// opens, the list holds one entry per item, named by id in array order, with the dummy
		// last.
		GameObject list = Obj(s.ui.rootStore, "List");
		GameObject template = Obj(list, "Item");
		ItemHelper helper = template.AddComponent<ItemHelper>();
		helper.labelName = Obj(template, "Name").AddComponent<Text>();
		helper.labelCost = Obj(template, "Cost").AddComponent<Text>();
		helper.lockedIcon = Obj(template, "Locked");
		helper.selectedIcon = Obj(template, "Selected");
		Obj(list, "DummySingleOptionEnd");
		StoreContent store = Obj(s.ui.rootStore, "Content").AddComponent<StoreContent>();
		store.firstStoreItem = template.transform;
		store.items = items;
		return list.transform;
	}

	/// <summary>
	/// Find returns null when no child has that id, and GetComponent on it then throws.
	/// </summary>
	static ItemHelper Entry(Transform list, string id) { return list.Find(id).GetComponent<ItemHelper>(); }

	/// <summary>
	/// The store test starts with 300 points, skin 1, the wood high-school court, and an unknown
	/// hoop id saved.
	/// </summary>
	[Fact]
	public void Store_ShowsOwnedCountsLevelLocksAndSelections_ItemsBoughtAndSkinAndCourtVariantsChosenByTheirButtons()
	{
		RewardTakenToday();
		// ItemsOwned maps item id to owned count; the level bests give level 1 a best of 2 and
		// nothing for level 0.
		SavedPrefs("ItemsOwned", "{\"Balls.BonusTime\":2,\"Court.HS.Wood\":1}", "Skin", 1, "CredPoints", 300,
			"VariantCourtHighSchool", "Court.HS.Wood", "VariantHoopHighSchool", "Hoop.HS.Gone", "LevelBest", LevelBest("[null,2]"));
		// Called before the scene opens: the saved count of 2 plus one is 3, and that count is
		// saved.
		Assert.Equal(3, StoreContent.AddItemOwnedCount("Balls.BonusTime"));
		Open();
		// A null in the saved bests reads as 0, and missing entries also read as 0.
		Assert.Equal(new[] { 0, 2, 0 }, Array.ConvertAll(s.levels.levels, l => l.shotsMade));
		Transform list = BuildStore(
			Item("Balls.BonusTime", "Bonus Time", 50, consumable: true),
			Item("Court.HS.Wood", "Wood Floor", 200, lockedAtStart: true),
			Item("Court.College.Wood", "College Wood", 300, lockedUntilLevel: 1),
			Item("Player.Option2", "Player Two", 100, lockedAtStart: true),
			Item("Player.Option3", "Player Three", 100),
			Item("Court.Pro.Wood", "Pro Wood", 150),
			Item("Balls.PerfectShot", "Sure Shot", 250, consumable: true));

		Send(s.gm, "StoreButtonPressed");
		Assert.True(s.ui.rootStore.activeSelf);
		Assert.False(s.ui.rootMainMenu.activeSelf);
		string[] order = new string[list.childCount];
		for (int i = 0; i < order.Length; i++)
			order[i] = list.GetChild(i).name;
		Assert.Equal(new[] { "Balls.BonusTime", "Court.HS.Wood", "Court.College.Wood", "Player.Option2", "Player.Option3", "Court.Pro.Wood", "Balls.PerfectShot", "DummySingleOptionEnd" }, order);

		ItemHelper balls = Entry(list, "Balls.BonusTime"), floor = Entry(list, "Court.HS.Wood"), college = Entry(list, "Court.College.Wood");
		ItemHelper skin = Entry(list, "Player.Option2"), skin3 = Entry(list, "Player.Option3"), pro = Entry(list, "Court.Pro.Wood");
		ItemHelper[] entries = { balls, floor, college, skin, skin3, pro };
		Assert.Equal("Bonus Time", balls.labelName.text);
		// A consumable shows its cost and owned count: "50  (x3)".
		Assert.Equal("50  (x3)", balls.labelCost.text);
		// An owned item that is not consumable shows OWNED instead of a cost.
		Assert.Equal("OWNED", floor.labelCost.text);
		Assert.Equal("300", college.labelCost.text);
		Assert.Equal("100", skin3.labelCost.text);
		// The level-locked college floor and the unowned lockedAtStart skin show locked. The
		// high-school wood floor is lockedAtStart too, but it is owned.
		Assert.Equal(new[] { false, false, true, true, false, false }, Array.ConvertAll(entries, h => h.lockedIcon.activeSelf));
		// Selected are the saved high-school wood court and Player.Option2, which matches Skin 1.
		Assert.Equal(new[] { false, true, false, true, false, false }, Array.ConvertAll(entries, h => h.selectedIcon.activeSelf));

		// The saved court variant shows; an unknown hoop id shows the default hoop.
		Assert.Equal(new[] { false, true }, Array.ConvertAll(s.variants[0].courtVariants, v => v.activeSelf));
		Assert.Equal(new[] { true, false }, Array.ConvertAll(s.variants[0].hoopVariants, v => v.activeSelf));
		Assert.Equal(1, Array.FindIndex(s.setup.rSel.renderers, r => r.enabled));
		Assert.Single(Array.FindAll(s.setup.rSel.renderers, r => r.enabled));

		// A level-locked item is refused.
		Send(college, "ItemPressed");
		// Level 1 has a best of 2 but there is no win on level 0, so the level-locked item still
		// takes no points and shows its cost.
		Assert.Equal(300, s.gm.streetCredPoints);
		Assert.Equal("300", college.labelCost.text);
		Assert.Equal("", PlayerPrefs.GetString("VariantCourtCollege"));

		// A consumable is bought on each press, and a bought power-up ball is the money ball in every rack;
		// a skin and a court variant are bought and chosen.
		Send(balls, "ItemPressed");
		// 300 - 50 leaves 250 points, and the owned count rises to 4.
		Assert.Equal("50  (x4)", balls.labelCost.text);
		Assert.Same(s.bonusTimeBall, s.player.moneyBall);
		// Each rack's slot 4 now holds a ball prefab, since only those carry a Rigidbody.
		Assert.All(s.gm.ballRacks, r => Assert.NotNull(r.balls[4].GetComponent<Rigidbody>()));
		Send(skin3, "ItemPressed");
		Assert.Equal("OWNED", skin3.labelCost.text);
		// Player.Option3 maps to Skin 2; it costs 100, leaving 150.
		Assert.Equal(2, PlayerPrefs.GetInt("Skin"));
		Assert.True(s.setup.rSel.renderers[2].enabled);
		Assert.False(s.setup.rSel.renderers[1].enabled);
		// The pro wood court costs 150, leaving 0 points, and both the runtime and saved points
		// drop.
		Send(pro, "ItemPressed");
		Assert.Equal(0, s.gm.streetCredPoints);
		Assert.Equal(0, PlayerPrefs.GetInt("CredPoints"));
		Assert.Equal("Court.Pro.Wood", PlayerPrefs.GetString("VariantCourtPro"));
		// Choosing a court variant shows that court and moves the camera to it, but the saved
		// CurrentCourt stays high school.
		Assert.Equal(new[] { false, false, true }, Array.ConvertAll(s.roots, r => r.activeSelf));
		Assert.Equal(new[] { false, true }, Array.ConvertAll(s.variants[2].courtVariants, v => v.activeSelf));
		Assert.Equal(s.gm.cameraOffsetProfessional, s.gm.simpleRPGCamera.targetOffset);
		Assert.Equal((int)Environment.HighSchool, PlayerPrefs.GetInt("CurrentCourt"));
		// The selected items are now the high-school wood floor, skin three and the pro wood
		// court.
		Assert.Equal(new[] { false, true, false, false, true, true }, Array.ConvertAll(entries, h => h.selectedIcon.activeSelf));

		// Too few points: nothing is bought, and the power-up stays. An owned court variant is chosen again for free.
		Send(balls, "ItemPressed");
		// With 0 points a second bonus-time purchase is refused and the count stays 4.
		Assert.Equal("50  (x4)", balls.labelCost.text);
		Send(Entry(list, "Balls.PerfectShot"), "ItemPressed");
		// The perfect-shot purchase is refused, so the active power-up is still bonus time.
		Assert.Equal("Balls.BonusTime", s.gm.getActivePowerUp);
		Send(floor, "ItemPressed");
		Assert.Equal(0, s.gm.streetCredPoints);
		Assert.Equal(new[] { true, false, false }, Array.ConvertAll(s.roots, r => r.activeSelf));
		Assert.Equal(new[] { false, true }, Array.ConvertAll(s.variants[0].courtVariants, v => v.activeSelf));
		// The owned map keeps its earlier entries and adds each purchase, with bonus time now at
		// 4.
		Assert.Equal("{\"Balls.BonusTime\":4,\"Court.HS.Wood\":1,\"Player.Option3\":1,\"Court.Pro.Wood\":1}", PlayerPrefs.GetString("ItemsOwned"));
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>
	/// One day after the last reward with a streak of 2, opening the game pays day 3 and saves it.
	/// </summary>
	[Fact]
	public void DailyReward_NextDaySessionExtendsStreakAndPaysOncePerDay()
	{
		// The save file is written directly with yesterday's session and reward times.
		WriteSaveFile(data => {
			data.LastSession = data.LastRewardSession = DateTime.Now.AddDays(-1);
			data.playStreak = 2;
		});
		SavedPrefs("CredPoints", 40);
		Open();

		Assert.True(s.ui.rootDailyReward.activeSelf);
		// The reward label shows day 3 and 30 points, so 40 + 30 = 70.
		Assert.Equal("DAY 3\n+30 POINTS", s.ui.rootDailyReward.GetComponent<DailyReward>().labelReward.text);
		Assert.Equal(70, s.gm.streetCredPoints);
		Assert.Equal(70, PlayerPrefs.GetInt("CredPoints"));
		// Clearing the data and loading again shows the streak and reward date came from the file.
		FSSave.Data = null;
		FSSave.Load();
		Assert.Equal(3, FSSave.Data.playStreak);
		Assert.Equal(DateTime.Today, FSSave.Data.LastRewardSession.Date);

		Send(s.ui, "OnRestartGame");
		Frames(2);
		// A second session the same day shows no popup and leaves points and streak unchanged.
		Assert.False(s.ui.rootDailyReward.activeSelf);
		Assert.Equal(70, s.gm.streetCredPoints);
		Assert.Equal(3, FSSave.Data.playStreak);
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>Stands for the login/transfer widgets of the older end screen.</summary>
	static GameObject Button(string name) { return new GameObject(name); }

	/// <summary>
	/// The older end screen shows results and banks rewards into a transfer file; after a login
	/// those rewards move into the coach's saved cash.
	/// </summary>
	[Fact]
	public void OlderEndScreen_ShowsResultAndRewards_BanksThemForTransfer_AndTransfersAfterLogin()
	{
		RewardTakenToday();
		// The coach's cash before the round is the base for the amount checked after the transfer.
		int cashBefore = FSSave.Data.coach.GetCash();
		// The picture file is written under the data path and handed to the account as a file URI.
		string picture = Path.Combine(dataPath, "me.png");
		byte[] png = new byte[24];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 128, 0, 0, 0, 64 }.CopyTo(png, 0);
		File.WriteAllBytes(picture, png);
		FSSave.Data.account.name = "Jo Baller";
		FSSave.Data.account.pictureUrl = new Uri(picture).AbsoluteUri;
		// The empty main-menu scene lets the load that follows a transfer finish.
		EngineHost.RegisterScene("MainMenu_Standalone", delegate { });
		Open();

		CurrencyTransfer transfer = Make<CurrencyTransfer>("CurrencyTransfer");
		// A second CurrencyTransfer with the same file name later reads back what this one banked.
		transfer.saveFileName = "transfer.dat";
		// The end screen stays inactive until all its labels and panels are set.
		StandaloneMinigameUI end = Inactive<StandaloneMinigameUI>("EndScreen");
		end.infoPanel = Button("InfoPanel");
		end.endPanels = new GameObject[5];
		for (int i = 0; i < 5; i++)
			end.endPanels[i] = Button(((StandaloneMinigameUI.EndPanels)i).ToString());
		end.pauseMenu = Button("PauseMenu");
		end.transferConfirmSprite = Make<UISprite>("TransferConfirmSprite");
		end.transferConfirmButton = Button("TransferConfirm");
		end.backToMenuButton = Button("BackToMenu");
		end.loginButton = Button("Login");
		end.infoLabel = Make<UILabel>("Info");
		end.timeLabel = Make<UILabel>("Time");
		end.scoreLabel = Make<UILabel>("Score");
		end.coinLabel = Make<UILabel>("Coins");
		end.cashLabel = Make<UILabel>("Cash");
		end.totalCoinLabels = new[] { Make<UILabel>("TotalCoins") };
		end.totalCashLabels = new[] { Make<UILabel>("TotalCash") };
		end.playerNameLabels = new[] { Make<UILabel>("PlayerName") };
		UITexture picture0 = Make<UITexture>("Picture");
		// The material is what receives the picture as its mainTexture.
		picture0.material = new Material(Shader.Find("Unlit/Transparent"));
		end.userPictures = new[] { picture0 };
		end.statDisplays = new NameValuePair[4];
		for (int i = 0; i < 4; i++) {
			end.statDisplays[i] = Make<NameValuePair>("Stat" + i);
			end.statDisplays[i].nameLabel = Make<UILabel>("StatName" + i);
			end.statDisplays[i].valueLabel = Make<UILabel>("StatValue" + i);
		}
		end.facebook = Make<Manager_Facebook>("Facebook");
		end.currentGame = s.game;
		end.gameObject.SetActive(true);
		Frames(1);
		// The account name is shown in upper case.
		Assert.Equal("JO BALLER", end.playerNameLabels[0].text);
		Assert.All(end.endPanels, p => Assert.False(p.activeSelf));
		// The picture is read on a worker thread, so this waits in real time too.
		for (DateTime until = DateTime.Now.AddSeconds(10); picture0.material.mainTexture == null && DateTime.Now < until; Thread.Sleep(1))
			EngineHost.Step();
		Assert.Equal(new Vector3(128f, 64f, 1f), picture0.transform.localScale);

		// A 3-second limit lets the round end on time after one made shot.
		s.levels.levels[0].timeLimit = 3;
		StartRound();
		Score(Shoot(0.92f));
		Frames(1);
		Assert.Equal("1", end.scoreLabel.text);
		// The end screen's first panel appears when the round ends.
		Until(() => end.endPanels[0].activeSelf, 30);

		Assert.Equal("Game Over!", s.ui.labelHeaderGameOver.text);
		Assert.Equal(new[] { "TOTAL SHOTS", "1" }, new[] { end.statDisplays[0].nameLabel.text, end.statDisplays[0].valueLabel.text });
		Assert.Equal("MAX STREAK", end.statDisplays[3].nameLabel.text);
		// One made shot gives 5 cash and 0 coins, and the banked total becomes 5.
		Assert.Equal("5", end.cashLabel.text);
		Assert.Equal("0", end.coinLabel.text);
		Assert.Equal("5", end.totalCashLabels[0].text);
		// Pressing okay twice banks the round once: the total stays 5 over 1 game.
		Send(end, "OnOkayPressed");
		Send(end, "OnOkayPressed");
		Assert.Equal("5", end.cashLabel.text);
		Assert.Equal(new[] { 5, 1 }, new[] { transfer.TotalCash, transfer.GamesCounter });
		// A fresh instance reading the same file one frame later sees the banked 5 cash and 1
		// game.
		CurrencyTransfer saved = Make<CurrencyTransfer>("Saved");
		saved.saveFileName = "transfer.dat";
		Frames(1);
		Assert.Equal(new[] { 5, 1 }, new[] { saved.TotalCash, saved.GamesCounter });
		UnityEngine.Object.Destroy(saved.gameObject);
		Frames(1);

		// Asking to transfer without a login shows the login panel and its button.
		Send(end, "OnTransferPressed");
		Assert.True(end.endPanels[(int)StandaloneMinigameUI.EndPanels.LOGIN].activeSelf);
		Assert.True(end.loginButton.activeSelf);
		Assert.Equal("LOG IN TO TRANSFER YOUR COINS AND CASH", end.infoLabel.text);

		// After login the transfer panel replaces the login button with the confirm button.
		Send(end, "OnLoginPressed");
		Assert.True(end.endPanels[(int)StandaloneMinigameUI.EndPanels.TRANSFER].activeSelf);
		Assert.True(end.transferConfirmButton.activeSelf);
		Assert.False(end.loginButton.activeSelf);

		// Confirming empties the banked total and adds its 5 cash to the coach in the save file.
		Send(end, "OnTransferConfirmPressed");
		Assert.Equal("TRANSFER COMPLETE", end.infoLabel.text);
		Assert.Equal("0", end.totalCashLabels[0].text);
		Assert.Equal(0, transfer.TotalCash);
		FSSave.Data = null;
		FSSave.Load();
		Assert.Equal(cashBefore + 5, FSSave.Data.coach.GetCash());
		// After the transfer the game loads the main-menu scene.
		Until(() => Application.loadedLevelName == "MainMenu_Standalone", 30);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- the rules they rest on ----

	[Theory]
	[InlineData("Balls.BonusPoints", 2, 0f)]
	[InlineData("Balls.BonusTime", 1, 10f)]
	public void PowerUpBall_CountsTwiceOrAddsDoubleBonusTime(string powerUp, int made, float bonus)
	{
		// BonusPoints counts as two made shots with no extra time; BonusTime counts one and adds
		// 10 seconds, twice the level's 5.
		RewardTakenToday();
		Open();
		Send(s.gm, "SetPowerUpActive", powerUp);
		Send(s.gm, "SetupPlayerPowerUpBall");
		StartRound();
		// Four unscored shots use up the spot's first four balls, so the fifth throw is the
		// power-up money ball.
		for (int i = 0; i < 4; i++)
			Shoot(0.5f);
		GameObject ball = Shoot(0.92f);
		Assert.Equal(powerUp, ball.name);
		float timer = s.game.getTimer;
		Score(ball);
		Assert.Equal(made, s.gm.gameShotsMade);
		Assert.Equal(timer + bonus, s.game.getTimer);
		// Two made shots are short of level 0's 4, so the round goes on.
		Assert.False(s.game.IsGameEnded());
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>
	/// A miss in level 1's make-all-shots mode ends the round in a loss, but the best and the level
	/// are still saved.
	/// </summary>
	[Fact]
	public void MakeAllShotsLevel_AMissEndsTheRoundInALoss_KeepingTheBestAndTheLevel()
	{
		RewardTakenToday();
		// The bests and last level put this round on level 1, college make-all-shots.
		SavedPrefs("LevelBest", LevelBest("[4,0,0]"), "LastLevelNum", 1);
		Open();
		StartRound();
		// This mode hides the time label from the start.
		Assert.False(s.hudTime.gameObject.activeSelf);

		Score(Shoot(0.92f));
		// A 0.3 release is a miss and ends the round at once.
		Shoot(0.3f);
		Until(() => s.ui.rootGameOver.activeSelf, 30);

		Assert.Equal("Game Over!", s.ui.labelHeaderGameOver.text);
		// A lost round shows only attempts and made shots, with no points lines.
		Assert.Equal("Shots Attempted:   2\n\nShots Made:   1", s.ui.labelGameOverStats.text);
		Assert.Equal("LostLevel", UnityEngine.Analytics.Analytics.CustomEvents[0].Key);
		// At the end the timer still reads level 1's full 30 seconds.
		Assert.Equal(30f, s.game.getTimer);
		EngineHost.PersistentDataPath = dataPath;
		// The one made shot raises level 1's best from 0 to 1.
		Assert.Equal("[4,1,0]", SavedLevelBest());
		Assert.Equal(1, PlayerPrefs.GetInt("LastLevelNum"));
		// A loss leaves the last level at 1 and credits no points.
		Assert.Equal(0, PlayerPrefs.GetInt("CredPoints"));
		Assert.Empty(EngineHost.Errors);
	}
}
