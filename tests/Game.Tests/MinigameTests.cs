/*
 * Builds each minigame scene in code out of GameObjects and components, then plays it through the
 * game's own scripts by stepping EngineHost frames, moving and pressing the mouse, and sending
 * trigger and button messages where physics or UI would. Each test follows one order: build the
 * scene with its objects asleep or fields set before they wake, take a step so Awake and Start
 * run, call StartMinigame, drive the round in a loop, then assert the state, score, stats, rewards
 * and an empty EngineHost.Errors. The only state kept between helpers is the prefab holder in the
 * prefabs field. It belongs to the test's own instance, because xUnit builds a new class instance
 * for every test. The scene builders return the pieces a test drives, such as the shot gauge or
 * the two Stars sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The minigames played through their own code: three-point shootout, backboard breaker, pass it,
/// theater, tip-off and Stars, plus the faults mended in them.
/// </summary>
public class MinigameTests : GameTest
{
	// Prefabs sit under an inactive holder (one per scene): their scripts stay asleep, and a copy
	// made by Instantiate is active, as a copy of a prefab is.
	Transform prefabs;

	// ---- scene helpers ----

	static GameObject Obj(string name, Vector3 position, Component parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		// Position is set after parenting, so it is a world position whatever the parent's
		// transform is.
		go.transform.position = position;
		return go;
	}

	GameObject Prefab(string name, params Type[] components)
	{
		// The holder is made on first use and switched off before any prefab is parented to it, so
		// no prefab's script ever runs Awake, Start or Update.
		if (prefabs == null) {
			prefabs = new GameObject("Prefabs").transform;
			prefabs.gameObject.SetActive(false);
		}
		GameObject go = new GameObject(name);
		// Parenting comes before AddComponent, so each component is added while the object is
		// already inactive in the hierarchy.
		go.transform.parent = prefabs;
		foreach (Type type in components)
			go.AddComponent(type);
		return go;
	}

	/// <summary>An object whose scripts wake only when it is switched on, so their fields can be set first.</summary>
	static GameObject Asleep(string name, Vector3 position = default(Vector3))
	{
		GameObject go = Obj(name, position);
		// Unlike Prefab, this switches off the object itself, so every component added to it or to
		// its children wakes together once the test calls SetActive(true).
		go.SetActive(false);
		return go;
	}

	static BoxCollider Box(GameObject go, float size, string tag = "Untagged")
	{
		// The tag is set here because several scenes rely on it, such as "Backboard", "Score",
		// "Respawn", "Trash" and "Player".
		go.tag = tag;
		BoxCollider collider = go.AddComponent<BoxCollider>();
		// BoxCollider.size is the full edge length, so size 2 gives a 2×2×2 box centred on the
		// object.
		collider.size = Vector3.one * size;
		return collider;
	}

	static Camera MainCamera(Vector3 position, Vector3 lookAt)
	{
		GameObject go = Obj("Main Camera", position);
		// The "MainCamera" tag makes this camera Camera.main, which Click and the theater drag use
		// to turn world points into screen points.
		go.tag = "MainCamera";
		// The rotation faces from the camera's position toward lookAt; for example, a camera at
		// (0,0,-10) looking at the origin faces +z.
		go.transform.rotation = Quaternion.LookRotation(lookAt - position);
		return go.AddComponent<Camera>();
	}

	/// <summary>Points the mouse at a world point and presses the left button for one frame.</summary>
	static void Click(Vector3 world)
	{
		// Camera.main must exist by now; scenes without MainCamera cannot use this helper.
		EngineHost.MousePosition = Camera.main.WorldToScreenPoint(world);
		EngineHost.SetMouseButton(0, true);
		// One frame with the button down and one with it up, so scripts polling the mouse see a
		// press and then a release.
		EngineHost.Step();
		EngineHost.SetMouseButton(0, false);
		EngineHost.Step();
	}

	/// <summary>Each object of the type that appeared since the last call.</summary>
	static List<T> Fresh<T>(HashSet<T> seen) where T : UnityEngine.Object
	{
		// HashSet.Add returns true only the first time an object is seen, so the filter both picks
		// the new objects and records them; ToList forces this at once. Destroyed objects stay in
		// the set.
		return UnityEngine.Object.FindObjectsOfType<T>().Where(o => seen.Add(o)).ToList();
	}

	static void PressGui(string text)
	{
		EngineHost.PressGuiButton(text);
		// The step after the press is what lets the game's GUI code run and act on the pressed
		// label.
		EngineHost.Step();
	}

	// ---- three-point shootout ----

	static AnimationClip Clip(string name, string eventName = null, float eventTime = 0)
	{
		// Each clip is one second long; an event at eventTime calls the named method by message
		// when the clip plays.
		AnimationClip clip = new AnimationClip { name = name, length = 1 };
		if (eventName != null)
			clip.AddEvent(new AnimationEvent { functionName = eventName, time = eventTime });
		return clip;
	}

	/// <summary>
	/// The three-point court as the scene holds it: the round, the standalone manager that keeps the
	/// score, the shooter, two spots with their racks, the net and the shot gauge.
	/// </summary>
	NewShotGauge ThreePointScene(LevelManager.LevelInfo level)
	{
		// The level manager stays asleep until its levels array is in place.
		GameObject levels = Asleep("LevelManager");
		// The first level is already beaten, so the second one is open.
		LevelManager.LevelInfo first = new LevelManager.LevelInfo { timeLimit = 10, shotsToWin = 1, shotsMade = 1 };
		// The level under test sits at index 1, the index SetLevelInfo(1) picks later. The first
		// level counts as beaten because shotsMade equals shotsToWin.
		levels.AddComponent<LevelManager>().levels = new[] { first, level, new LevelManager.LevelInfo() };
		levels.SetActive(true);

		ThreePointMinigameScript game = Make<ThreePointMinigameScript>("MinigameBase");
		game.gameObject.AddComponent<AudioSource>().clip = new AudioClip();
		game.buttonSound = game.gameObject.AddComponent<AudioSource>();
		// The score, time and trail fields get empty arrays, so the scene has none of these
		// displays.
		game.textScores = game.textTimes = new UnityEngine.UI.Text[0];
		game.labelScores = game.labelTimes = new UILabel[0];
		game.timerObjects = game.powerupTrails = new GameObject[0];
		Make<BallManager_ThreePoint>("BallManager");
		Make<HoopStarsScript>("HoopStars");

		// Both ball prefabs live under the inactive holder; the game copies them with Instantiate.
		GameObject ball = Prefab("Ball", typeof(Rigidbody), typeof(SphereCollider), typeof(ThreePointBallScript), typeof(killTimer));
		GameObject heldBall = Prefab("HeldBall", typeof(Rigidbody), typeof(SphereCollider), typeof(killTimer));
		GameObject player = Asleep("Player");
		player.AddComponent<CharacterController>();
		PlayerSetup setup = Child<PlayerSetup>(player.transform, "Model");
		setup.idleAnim = Clip("idle");
		setup.runningDribbleAnim = Clip("run_dribble");
		// The jump shot's ShootBall event fires half way through the one-second clip.
		setup.jumpShotAnim = Clip("jumpshot", "ShootBall", 0.5f);
		player.AddComponent<Animation>().AddClip(setup.jumpShotAnim, "jumpshot");
		DribbleBallManager dribble = player.AddComponent<DribbleBallManager>();
		dribble.dribbleBall = heldBall;
		// One "Hand" transform serves as the dribble ball's position, its idle position and,
		// below, the shooter's geoSphereLocation.
		dribble.ballPosition = dribble.idlePosition = Obj("Hand", Vector3.zero, player.transform).transform;
		PlayerScript shooter = player.AddComponent<PlayerScript>();
		shooter.playerSetup = setup;
		shooter.shotball = shooter.moneyBall = ball;
		shooter.geoSphereLocation = dribble.ballPosition;
		// The goal at (0,3,10) also places the net trigger made below.
		shooter.goal = Obj("Goal", new Vector3(0, 3, 10));
		game.player = player;

		GameObject net = Asleep("GoalTrigger", shooter.goal.transform.position);
		Box(net, 0.5f);
		ThreePointNetTrigger trigger = net.AddComponent<ThreePointNetTrigger>();
		trigger.scoreFloat1 = Make<UISprite>("ScoreFloat1").gameObject;
		trigger.scoreFloat2 = Make<UISprite>("ScoreFloat2").gameObject;
		trigger.timerFloat = Make<UISprite>("TimerFloat").gameObject;
		trigger.net = Make<Animation>("Net").gameObject;
		trigger.blockShot = Make<BoxCollider>("BlockShot");

		GameObject spots = Obj("Spots", Vector3.zero);
		GameObject[] points = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			// Two spots at x 0 and 3.1, both at z 5.2, each with a "selectStar" renderer and a
			// rack of five balls.
			points[i] = Obj("Spot" + i, new Vector3(3.1f * i, 0, 5.2f), spots.transform);
			Child<MeshRenderer>(points[i].transform, "selectStar");
			BallRack rack = Child<BallRack>(points[i].transform, "Rack");
			rack.balls = Enumerable.Range(0, 5).Select(n => Obj("RackBall", Vector3.zero, rack.transform)).ToArray();
		}

		GameObject elsewhere = Obj("OtherCourts", Vector3.zero);
		// The college and pro courts share this one placeholder spot, so only the high-school
		// spots are real.
		GameObject[] other = { Obj("OtherSpot", Vector3.zero, elsewhere.transform) };
		GameObject standalone = Asleep("StandaloneGameManager");
		StandaloneGameManager manager = standalone.AddComponent<StandaloneGameManager>();
		manager.musicSource = standalone.AddComponent<AudioSource>();
		manager.musicToggle = standalone.AddComponent<UnityEngine.UI.Toggle>();
		manager.musicTracks = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
		manager.rootCourtHighSchool = Obj("CourtHS", Vector3.zero);
		manager.rootCourtCollege = Obj("CourtCollege", Vector3.zero);
		manager.rootCourtPro = Obj("CourtPro", Vector3.zero);
		// The high-school goal trigger is the net built above; Shoot reads goalTriggerHighSchool
		// to score a make.
		manager.goalTriggerHighSchool = net;
		manager.goalTriggerCollege = Obj("GoalCollege", Vector3.zero);
		manager.goalTriggerPro = Obj("GoalPro", Vector3.zero);
		manager.shootFromHighSchool = points;
		manager.shootFromCollege = manager.shootFromPro = other;
		manager.shootSplashHighSchool = manager.shootSplashCollege = manager.shootSplashPro = other;
		manager.activeHighSchool = manager.activeCollege = manager.activePro = new GameObject[0];
		manager.startPointHighSchool = manager.startPointCollege = manager.startPointPro = Obj("Start", Vector3.zero).transform;
		// One CourtVariants object, with empty variant arrays, stands in for all three courts.
		manager.variantHighSchool = manager.variantCollege = manager.variantProfessional = Make<CourtVariants>("Variants");
		manager.variantHighSchool.courtVariants = manager.variantHighSchool.hoopVariants = new GameObject[0];
		manager.simpleRPGCamera = Make<PhatRobit.SimpleRpgCamera>("Camera");
		manager.mainCameraTween = manager.simpleRPGCamera.gameObject.AddComponent<HOTweenComponent>();
		manager.basketStarFX = Obj("StarFX", Vector3.zero);
		manager.player = shooter;
		manager.threePointMgr = game;
		manager.ballRacks = new BallRack[0];
		// The standalone manager is switched on before the player.
		standalone.SetActive(true);
		player.SetActive(true);

		GameObject ui = Asleep("NewUI");
		NewUI newUI = ui.AddComponent<NewUI>();
		// Eleven empty roots, one for each NewUI panel field assigned below.
		GameObject[] roots = Enumerable.Range(0, 11).Select(n => Obj("Root" + n, Vector3.zero, ui.transform)).ToArray();
		newUI.rootMainMenu = roots[0]; newUI.rootInGameHUD = roots[1]; newUI.rootGameOver = roots[2];
		newUI.rootProfile = roots[3]; newUI.rootPause = roots[4]; newUI.rootStore = roots[5];
		newUI.rootSettings = roots[6]; newUI.rootWelcomeTutorial = roots[7]; newUI.messagePopup = roots[8];
		newUI.rootHelperPopup = roots[9]; newUI.rootShotGauge = roots[10];
		newUI.rootDailyReward = Obj("DailyReward", Vector3.zero, ui.transform);
		newUI.rootDailyReward.AddComponent<DailyReward>().labelReward = Make<UnityEngine.UI.Text>("RewardLabel");
		// The level page's object is never switched on; the test calls SetLevelInfo on it
		// directly.
		newUI.levelPage = Asleep("LevelPage").AddComponent<LevelPage>();
		newUI.levelPage.labelLevel = Make<UnityEngine.UI.Text>("LevelLabel");
		newUI.levelPage.labelInfo = Make<UnityEngine.UI.Text>("LevelInfo");
		newUI.labelGameOverStats = Make<UnityEngine.UI.Text>("GameOverStats");
		newUI.labelHeaderGameOver = Make<UnityEngine.UI.Text>("GameOverHeader");

		GameObject gaugeObject = Asleep("ShotGauge");
		NewShotGauge gauge = gaugeObject.AddComponent<NewShotGauge>();
		gauge.shotForeground = Make<UnityEngine.UI.Image>("GaugeFill");
		gauge.labelShotPercent = Make<UnityEngine.UI.Text>("GaugePercent");
		newUI.shotGauge = gauge;
		// The gauge wakes before the NewUI that holds it.
		gaugeObject.SetActive(true);
		ui.SetActive(true);
		return gauge;
	}

	/// <summary>Holds the gauge for the given frames and lets go; the jump shot's ShootBall event throws.</summary>
	static void Shoot(NewShotGauge gauge, int frames, bool make)
	{
		Until(() => StandaloneGameManager.Instance.canShoot, 5);
		// The ball in play before this shot; waiting for activeBall to change below is how the
		// shot is known to be thrown.
		GameObject missed = StandaloneGameManager.Instance.activeBall;
		gauge.OnShotDown();
		Frames(frames);
		gauge.OnShotUp();
		Until(() => StandaloneGameManager.Instance.activeBall != missed, 2);
		if (make) {
			GameObject net = StandaloneGameManager.Instance.goalTriggerHighSchool;
			// A make is produced by sending OnTriggerEnter with the new ball's collider to the
			// net, not by physics.
			Send(net.GetComponent<ThreePointNetTrigger>(), "OnTriggerEnter", StandaloneGameManager.Instance.activeBall.GetComponent<Collider>());
		}
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ThreePointShootout_MadeAndPerfectShotsAgainstTheClock(bool win)
	{
		NewShotGauge gauge = ThreePointScene(new LevelManager.LevelInfo { timeLimit = 9, shotsToWin = 3, bonusTime = 5, awardPoints = 10 });
		ThreePointMinigameScript game = ThreePointMinigameScript.instance;
		// One step so the scene's Awake and Start calls run before the level is chosen.
		EngineHost.Step();
		// The second level is picked on the level page, then started.
		NewUI.instance.levelPage.SetLevelInfo(1);
		// The level's timeLimit of 9 is now the game's clock.
		Assert.Equal(9f, game.GetTime());
		game.StartMinigame();
		Assert.Equal(Minigame.miniGameStates.PLAYING, game.MiniGameState);

		if (win) {
			// A perfect shot (held 97.5 %) wins back more time than it took.
			Shoot(gauge, 117, true);
			// Starting from 9 s with bonusTime 5, a clock of 11 to 12 s means between 2 and 3 s
			// went by while holding and waiting for the throw.
			Assert.InRange(game.GetTime(), 11f, 12f);
			// A 111-frame hold is made but not perfect; the 60-frame shot is left to miss, so the
			// streak stops at two and the third make reaches shotsToWin 3.
			Shoot(gauge, 111, true);
			Shoot(gauge, 60, false);
			Shoot(gauge, 111, true);
		} else {
			// A single miss, after which the 9 s clock runs out with nothing made.
			Shoot(gauge, 60, false);
		}
		// Up to 20 s of stepping at 1/60 s for the round to end.
		Until(() => game.MiniGameState == Minigame.miniGameStates.POSTGAME, 20);

		Assert.Equal(win, game.GetWin());
		// A win ends on exactly shotsToWin makes; the loss has none.
		Assert.Equal(win ? 3 : 0, game.GetScore());
		Assert.Equal(win, game.GetTime() > 0);
		// Total, perfect and missed shots and the longest streak.
		Assert.Equal(win ? new[] { 4, 1, 1, 2 } : new[] { 1, 0, 1, 0 }, game.GetStats().Select(s => s.statValue));
		Minigame.MinigameReward reward = game.GetRewards();
		// The shooting increase is 2 after a win and 1 after a loss; ball handling is 1 either
		// way.
		Assert.Equal(win ? 2 : 1, reward.statIncrease_shooting);
		Assert.Equal(1, reward.statIncrease_ballhandling);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- backboard breaker ----

	void BackboardScene(float roundSeconds, float gap)
	{
		// The camera sits at z -10 facing the origin, where the boards move, so Click can aim at
		// them.
		Camera cam = MainCamera(new Vector3(0, 0, -10), Vector3.zero);
		cam.gameObject.AddComponent<AudioSource>();
		// The GUI manager rides on the main camera; the tests find it again through Camera.main.
		BackBoardBreakerGUIManager gui = cam.gameObject.AddComponent<BackBoardBreakerGUIManager>();
		gui.maxRemainingTime = roundSeconds;

		// One empty particle prefab serves both the break and the success effects.
		GameObject particles = Prefab("Particles");
		GameObject[] boards = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			// Index 0 is the bad board and index 1 the good one; isGood below follows the same
			// index.
			boards[i] = Prefab(i == 0 ? "BadBoard" : "GoodBoard", typeof(BackboardBreaker_Backboard));
			// The tagged collider sits two levels down, at Model/Board, and backBoard points to
			// it.
			GameObject board = Obj("Board", Vector3.zero, Obj("Model", Vector3.zero, boards[i].transform).transform);
			Box(board, 1.5f, "Backboard");
			board.AddComponent<MeshRenderer>();
			BackboardBreaker_Backboard script = boards[i].GetComponent<BackboardBreaker_Backboard>();
			script.isGood = i == 1;
			script.backBoard = board;
			script.breakParticles = particles;
		}

		BackboardMover mover = Make<BackboardMover>("Mover");
		// The mover runs between x -2 and 2, and min and max travel times are equal, so every trip
		// takes exactly 2 s.
		mover.points = new[] { Obj("From", new Vector3(-2, 0, 0)).transform, Obj("To", new Vector3(2, 0, 0)).transform };
		mover.minTravelTime = mover.maxTravelTime = 2;
		mover.successParticles = particles;
		gui.movers = new[] { mover };

		BasketballSpawner shooter = Make<BasketballSpawner>("Shooter");
		// The ball spawner sits below the boards and in front of them.
		shooter.transform.position = new Vector3(0, -3, -5);
		shooter.basketBall = Prefab("Ball", typeof(BackboardBreaker_Basketball), typeof(AudioSource));

		BackboardSpawner spawner = Make<BackboardSpawner>("Spawner");
		spawner.backboards_Bad = new[] { boards[0] };
		spawner.backboards_Normal = boards[1];
		spawner.movers = new[] { mover };
		// Equal bounds make the starting spawn gap exactly this value.
		spawner.minTimeInterval = spawner.maxTimeInterval = gap;
		gui.spawner = spawner;
	}

	[Fact]
	public void BackboardBreaker_SmashTheBadBoardsLetTheGoodOnesPass()
	{
		// A 20 s round with a board every 3 s.
		BackboardScene(20, 3);
		BackBoardBreakerGUIManager gui = Camera.main.GetComponent<BackBoardBreakerGUIManager>();
		EngineHost.Step();
		gui.StartMinigame();
		Until(() => gui.MiniGameState == Minigame.miniGameStates.PLAYING, 3);

		HashSet<BackboardBreaker_Backboard> seen = new HashSet<BackboardBreaker_Backboard>();
		int bad = 0, good = 0;
		while (gui.RemainingTime > 0) {
			// Each frame the new boards are sorted: good ones are left to pass, bad ones are
			// clicked at their collider's centre.
			foreach (BackboardBreaker_Backboard board in Fresh(seen)) {
				if (board.isGood) {
					good++;
				} else {
					bad++;
					Click(board.backBoard.GetComponent<Collider>().bounds.center);
				}
			}
			EngineHost.Step();
		}
		// Three more seconds after the clock reaches zero, then the GUI's Quit button.
		EngineHost.Run(3);
		PressGui("Quit");

		Assert.Equal(Minigame.miniGameStates.POSTGAME, gui.MiniGameState);
		// With 3 s gaps in a 20 s round, at least six boards must have appeared.
		Assert.True(bad + good >= 6, "boards spawned: " + (bad + good));
		Assert.Equal(bad, gui.stat_BadBoardsHit);
		Assert.Equal(good, gui.stat_GoodBoardsPassed);
		Assert.Equal(0, gui.stat_BadBoardsMissed + gui.stat_GoodBoardsHit);
		// 10 points per bad board hit and 20 per good board passed; for example, 4 bad and 3 good
		// give 100.
		Assert.Equal(10 * bad + 20 * good, gui.GetScore());
		Minigame.MinigameReward reward = gui.GetRewards();
		// Coins are 20 per point, so 100 points would pay 2000.
		Assert.Equal(20 * gui.GetScore(), reward.Reward_coin);
		Assert.Equal(6, reward.statIncrease_blocking);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<BackboardBreaker_Backboard>());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void BackboardBreaker_SpawnGapsShrinkAsTheRoundRuns()
	{
		// A 60 s round starting with 4 s gaps, run for 62 s in 1/30 s steps.
		BackboardScene(60, 4);
		BackBoardBreakerGUIManager gui = Camera.main.GetComponent<BackBoardBreakerGUIManager>();
		EngineHost.Step();
		gui.StartMinigame();

		HashSet<BackboardBreaker_Backboard> seen = new HashSet<BackboardBreaker_Backboard>();
		List<float> spawnTimes = new List<float>();
		bool swatted = false;
		for (float t = 0; t < 62; t += 1f / 30f) {
			EngineHost.Step(1f / 30f);
			// Time.time is recorded each time at least one new board has appeared.
			if (Fresh(seen).Count > 0)
				spawnTimes.Add(Time.time);
			// The first board, swatted as it leaves, is gone before the ball gets there.
			BackboardBreaker_Backboard first = seen.FirstOrDefault();
			// The mover ends at x 2, so x > 1.8 catches the first board at the end of its path.
			if (!swatted && first != null && first.transform.position.x > 1.8f) {
				Click(first.backBoard.GetComponent<Collider>().bounds.center);
				swatted = true;
			}
		}

		float firstGap = spawnTimes[1] - spawnTimes[0];
		float lastGap = spawnTimes[spawnTimes.Count - 1] - spawnTimes[spawnTimes.Count - 2];
		// The first gap stays near the 4 s setting, while the last is near 2 s, about half.
		Assert.InRange(firstGap, 3.5f, 4.1f);
		Assert.InRange(lastGap, 1.9f, 2.6f);
		Assert.True(swatted);
		// No hit is counted: the swatted board is gone before its ball arrives.
		Assert.Equal(0, gui.stat_BadBoardsHit + gui.stat_GoodBoardsHit);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<BackboardBreaker_Basketball>());
		Assert.Empty(EngineHost.Errors);
	}

	// ---- pass it ----

	[Fact]
	public void PassIt_BallsThrownIntoTheTargetsScore()
	{
		// The camera at z -10 faces +z, toward the targets at z 10.
		PassItGUIManager gui = MainCamera(new Vector3(0, 0, -10), new Vector3(0, 0, 10)).gameObject.AddComponent<PassItGUIManager>();
		gui.maxRemainingTime = 10;
		GameObject particles = Prefab("Sparkle");
		// Index 0 holds the out-of-bounds box and indexes 1 to 3 the targets of that value, so
		// targets[value] picks the landing collider.
		Collider[] targets = new Collider[4];
		for (int value = 1; value <= 3; value++) {
			// Targets sit at x -4, 0 and 4 for values 1, 2 and 3.
			GameObject target = Obj("Target" + value, new Vector3(4 * value - 8, 0, 10));
			targets[value] = Box(target, 2, "Score");
			target.AddComponent<AudioSource>();
			PassItScoreObjectScript score = target.AddComponent<PassItScoreObjectScript>();
			score.scoreValue = value;
			score.successParticles = particles;
		}
		// Tagged "Respawn" and placed below the field, it stands for out of bounds.
		targets[0] = Box(Obj("OutOfBounds", new Vector3(0, -10, 5)), 1, "Respawn");
		PassItBasketballSpawner spawner = Make<PassItBasketballSpawner>("Spawner");
		spawner.basketBall = Prefab("Ball", typeof(Rigidbody), typeof(SphereCollider), typeof(PassItBasketballScript), typeof(AudioSource));
		spawner.guiMan = gui;
		spawner.force = 10;
		EngineHost.Step();
		gui.StartMinigame();
		Until(() => gui.MiniGameState == Minigame.miniGameStates.PLAYING, 3);

		// Two threes, a two, one out of bounds and a one.
		foreach (int value in new[] { 3, 3, 2, 0, 1 }) {
			// One second between throws, so each ball is new when it is looked up.
			EngineHost.Run(1);
			PassItBasketballScript ball = UnityEngine.Object.FindObjectOfType<PassItBasketballScript>();
			// For the out-of-bounds throw (value 0) the click aims at target 1, yet the landing
			// below goes to the out-of-bounds box.
			Click(targets[Math.Max(value, 1)].bounds.center);
			Assert.True(ball.GetComponent<Rigidbody>().velocity.magnitude > 0, "the ball was thrown");
			// The landing is sent as a trigger message, so the score does not depend on the ball's
			// flight.
			Send(ball, "OnTriggerEnter", targets[value]);
		}
		Until(() => gui.RemainingTime <= 0, 10);
		PressGui("Quit");

		Assert.Equal(Minigame.miniGameStates.POSTGAME, gui.MiniGameState);
		// 3 + 3 + 2 + 1 = 9; the out-of-bounds ball adds nothing.
		Assert.Equal(9, gui.GetScore());
		Assert.Equal(new[] { 5, 1, 1, 2, 1 }, gui.GetStats().Select(s => s.statValue));
		Minigame.MinigameReward reward = gui.GetRewards();
		// 20 coins per point: 20 × 9 = 180.
		Assert.Equal(180, reward.Reward_coin);
		Assert.Equal(2, reward.statIncrease_blocking);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- theater ----

	[Fact]
	public void Theater_FlingTheTrashIntoTheRightBin()
	{
		// The camera at z -20 looks at the origin; the drag and the fling are aimed through it.
		MainCamera(new Vector3(0, 0, -20), Vector3.zero);
		Theater_GUIManager gui = Make<Theater_GUIManager>("TheaterGUI");
		gui.maxRemainingTime = 10;
		GameObject[] trash = { Prefab("Can", typeof(Rigidbody)), Prefab("Wrapper", typeof(Rigidbody)) };
		for (int i = 0; i < 2; i++) {
			Box(trash[i], 1, "Trash");
			// The can (index 0) is recyclable and the wrapper is not.
			trash[i].AddComponent<Theater_TrashScript>().isRecyclable = i == 0;
		}
		Theater_TrashSpawnerScript spawner = Make<Theater_TrashSpawnerScript>("Spawner");
		spawner.trash = trash;
		spawner.guiManager = gui;
		// Equal bounds give a fixed 3 s spawn interval; four pieces come in the 10 s round.
		spawner.minSpawnTime = spawner.maxSpawnTime = 3;
		gui.spawner = spawner;
		Make<Theater_TrashGrabberScript>("Grabber");
		Collider[] bins = new Collider[2];
		for (int i = 0; i < 2; i++) {
			// The recycling bin (index 0) sits at x -3 and the trash bin at x 3, both at y -5 and
			// z 5.
			GameObject bin = Obj(i == 0 ? "RecycleBin" : "TrashBin", new Vector3(6 * i - 3, -5, 5));
			bins[i] = Box(bin, 2, "Score");
			bin.AddComponent<AudioSource>();
			Theater_RecepticleScript recepticle = bin.AddComponent<Theater_RecepticleScript>();
			recepticle.isRecycling = i == 0;
			recepticle.scoreValue = 2;
			recepticle.guiManager = gui;
		}
		// The world's gravity is kept to check that it comes back.
		Vector3 gravity = Physics.gravity;
		// A theater left before its round starts keeps the world's gravity.
		UnityEngine.Object.Destroy(Make<Theater_GUIManager>("LeftEarly").gameObject);
		// The step lets the Destroy take effect before gravity is checked.
		EngineHost.Step();
		Assert.Equal(gravity, Physics.gravity);
		gui.StartMinigame();
		// Starting the round sets gravity to (0,-1,0).
		Assert.Equal(new Vector3(0, -1, 0), Physics.gravity);

		HashSet<Theater_TrashScript> seen = new HashSet<Theater_TrashScript>();
		int thrown = 0;
		while (gui.MiniGameState != Minigame.miniGameStates.POSTGAME) {
			foreach (Theater_TrashScript piece in Fresh(seen)) {
				// Grab, drag up and fling.
				EngineHost.MousePosition = Camera.main.WorldToScreenPoint(piece.transform.position);
				EngineHost.SetMouseButton(0, true);
				EngineHost.Step();
				Assert.False(piece.GetComponent<Collider>().enabled);
				EngineHost.MousePosition += new Vector3(40, 80, 0);
				EngineHost.Step();
				// While held, the piece is kept at z -11.
				Assert.Equal(-11f, piece.transform.position.z);
				EngineHost.MousePosition += new Vector3(20, 60, 0);
				EngineHost.SetMouseButton(0, false);
				EngineHost.Step();
				Assert.True(piece.GetComponent<Rigidbody>().velocity.y > 0, "flung upwards");
				// The first lands in the wrong bin, the rest in the right one.
				bool right = thrown++ > 0;
				// piece.isRecyclable == right picks the recycling bin when both are true or both
				// false; for the first can, right is false, so it goes to the trash bin.
				Send(piece, "OnTriggerEnter", bins[piece.isRecyclable == right ? 0 : 1]);
			}
			EngineHost.Step();
		}

		Assert.Equal(gravity, Physics.gravity);
		Assert.Equal(4, thrown);
		// Three right landings at scoreValue 2 make 6; the wrong one adds nothing.
		Assert.Equal(2 * 3, gui.GetScore());
		Assert.Equal(3, gui.stat_RecyclableLanded + gui.stat_TrashLanded);
		Assert.Equal(1, gui.stat_WrongTrash);
		Minigame.MinigameReward reward = gui.GetRewards();
		// 20 coins per point: 20 × 6 = 120.
		Assert.Equal(120, reward.Reward_coin);
		Assert.Equal(1, reward.statIncrease_rebounding);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Theater_TrashScript>());
		Assert.Empty(EngineHost.Errors);
	}

	// ---- tip-off ----

	static T Hand<T>(string name, string tag, out Collider collider) where T : MonoBehaviour
	{
		// The hand stays asleep until its animation and tagged collider child are in place, so its
		// script wakes with both.
		GameObject hand = Asleep(name);
		Animation animation = hand.AddComponent<Animation>();
		animation.clip = new AnimationClip { name = "Take 001", length = 1 };
		// The "Take 001" clip is both the default clip and one playable by that name.
		animation.AddClip(animation.clip, "Take 001");
		collider = Box(Obj("Collider", Vector3.zero, hand.transform), 1, tag);
		T script = hand.AddComponent<T>();
		hand.SetActive(true);
		return script;
	}

	[Fact]
	public void TipOff_SwipeTheBasketballsOnceTheFrameStartsTheRound()
	{
		// Inside the main game, whose boot has already run.
		Make<Manager_Game>("Manager_Game").enabled = false;
		// The tip-off GUI sits on the main camera, which Click needs.
		TipOff_GUIManager gui = MainCamera(new Vector3(0, 0, -10), Vector3.zero).gameObject.AddComponent<TipOff_GUIManager>();
		gui.maxRemainingTime = 10;
		GameObject[] objects = { Prefab("Basketball"), Prefab("Shoe") };
		for (int i = 0; i < 2; i++) {
			objects[i].AddComponent<Rigidbody>();
			objects[i].AddComponent<SphereCollider>();
			objects[i].AddComponent<AudioSource>();
			objects[i].AddComponent<TipOff_Object>().isBasketball = i == 0;
		}
		Collider playerCollider, enemyCollider;
		TipOff_ObjectSpawner spawner = Make<TipOff_ObjectSpawner>("Spawner");
		spawner.objects = objects;
		// The player's hand collider is tagged "Player"; the enemy's is untagged.
		spawner.playerHand = Hand<TipOff_HandControl>("PlayerHand", "Player", out playerCollider);
		spawner.enemyHand = Hand<TipOff_EnemyHand>("EnemyHand", "Untagged", out enemyCollider);
		spawner.minSpawnTime = spawner.maxSpawnTime = 3;

		// Nothing runs until the minigame frame's start button calls StartMinigame.
		EngineHost.Run(3);
		Assert.Equal(Minigame.miniGameStates.PREGAME, gui.MiniGameState);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<TipOff_Object>());
		gui.StartMinigame();
		Until(() => gui.MiniGameState == Minigame.miniGameStates.PLAYING, 3);
		// Just after the start the 10 s clock still reads above 9.
		Assert.True(gui.RemainingTime > 9, "the round clock runs");

		HashSet<TipOff_Object> seen = new HashSet<TipOff_Object>();
		int basketballs = 0, others = 0;
		while (gui.RemainingTime > 0) {
			foreach (TipOff_Object thrown in Fresh(seen)) {
				if (thrown.isBasketball) {
					basketballs++;
					// A click anywhere makes the hand swipe; its collider is on after the click's
					// two frames.
					Click(Vector3.zero);
					Assert.True(playerCollider.enabled, "the hand swipes");
					Send(thrown, "OnTriggerEnter", playerCollider);
				} else {
					others++;
					Send(thrown, "OnTriggerEnter", enemyCollider);
				}
			}
			EngineHost.Step();
		}
		// After the round the player's hand collider is off again.
		Assert.False(playerCollider.enabled);
		PressGui("Quit");

		Assert.Equal(Minigame.miniGameStates.POSTGAME, gui.MiniGameState);
		// Four objects in a 10 s round at 3 s spawn intervals.
		Assert.Equal(4, basketballs + others);
		// 10 points per basketball; shoes sent to the enemy hand score nothing.
		Assert.Equal(10 * basketballs, gui.GetScore());
		Assert.Empty(EngineHost.Errors);
	}

	// ---- stars ----

	/// <summary>The game's frame that outlives the minigame scene: Manager_Game and the GUI with the minigame's end panel.</summary>
	MinigameEndUI MinigameFrame()
	{
		Manager_Game game = Make<Manager_Game>("Manager_Game");
		game.enabled = false;   // its boot has run before any minigame
		// DontDestroyOnLoad keeps Manager_Game alive through Application.LoadLevel into Stars and
		// back to the court.
		UnityEngine.Object.DontDestroyOnLoad(game.gameObject);
		// The GUI stays asleep until its minigame frame and end panel are wired.
		GameObject gui = Asleep("GUI");
		gui.AddComponent<Manager_UI>();
		GameObject frame = Obj("MinigameUI", Vector3.zero, gui.transform);
		MinigameUI ui = frame.AddComponent<MinigameUI>();
		ui.infoPanel = Obj("Info", Vector3.zero, frame.transform);
		ui.wheelUI = Obj("Wheel", Vector3.zero, frame.transform);
		Transform panel = Obj("EndPanel", Vector3.zero, frame.transform).transform;
		MinigameEndUI end = panel.gameObject.AddComponent<MinigameEndUI>();
		end.finalScoreLabel = Child<UILabel>(panel, "Score");
		end.coinsLabel = Child<UILabel>(panel, "Coins");
		end.cashLabel = Child<UILabel>(panel, "Cash");
		end.playerNameLabel = Child<UILabel>(panel, "Name");
		end.playerRankLabel = Child<UILabel>(panel, "Rank");
		end.resultLabel = Child<UILabel>(panel, "Result");
		end.playerStatPanel = Obj("PlayerStats", Vector3.zero, panel);
		// Four stat bars, each a separate child of the panel.
		end.statBars = Enumerable.Range(0, 4).Select(i => Child<PlayerStatBar>(panel, "StatBar")).ToArray();
		end.grid = Child<GridInstantiater>(panel, "Grid");
		ui.endPanel = end;
		gui.SetActive(true);
		return end;
	}

	static PlayerController StarsSide(string name, Vector3 start, Vector3 wait, bool opponent)
	{
		// The letters label wakes first: the controller writes to it in its Start.
		UI_TextPopOnChange letters = Make<UILabel>(name + "Letters").gameObject.AddComponent<UI_TextPopOnChange>();
		// The side stays asleep until the test has set every field, then StarsScene wakes both
		// sides together.
		GameObject side = Asleep(name, start);
		side.AddComponent<CharacterController>();
		PlayerSetup setup = Child<PlayerSetup>(side.transform, "Model");
		setup.idleAnim = Clip("idle");
		setup.runAnim = Clip("run");
		setup.standingDribbleAnim = Clip("dribble");
		setup.runningDribbleAnim = Clip("run_dribble");
		// The jump pauses at its top (where the shooter aims) and lets go of the ball after it.
		setup.jumpShotPause = Clip("jumpshot", "PauseAnimations", 0.2f);
		// ShootBall comes at 0.4 s, after the pause at 0.2 s.
		setup.jumpShotPause.AddEvent(new AnimationEvent { functionName = "ShootBall", time = 0.4f });
		side.AddComponent<Animation>().AddClip(setup.jumpShotPause, "jumpshot");
		PlayerController pc = side.AddComponent<PlayerController>();
		pc.isOpponent = opponent;
		pc.scoreText = letters;
		pc.buttonSound = side.AddComponent<AudioSource>();
		pc.waitPoint = Obj(name + "Wait", wait).transform;
		// The exit point lies 4 units behind the wait point.
		pc.maleSpawn = Obj(name + "Exit", wait + new Vector3(0, 0, -4));
		pc.shotIndicatorPosition = Obj("IndicatorPoint", start + Vector3.up * 3, side.transform).transform;
		// The indicator icon is not parented to the side, unlike the indicator point, ball point
		// and spine.
		pc.shotIndicatorIcon = Obj("Indicator", Vector3.zero);
		pc.ballBRP = Obj("BallPoint", start + new Vector3(0, 1.5f, 0.5f), side.transform).transform;
		pc.spineBRP = Obj("Spine", start + Vector3.up, side.transform).transform;
		return pc;
	}

	/// <summary>The Stars court: camera, basket, three spots, the match and both sides.</summary>
	PlayerController[] StarsScene()
	{
		Obj("ballcourt_minigames", Vector3.zero);
		Make<AudioSource>("bounce");
		// The camera stands high behind the court, looking toward the spots.
		Camera cam = MainCamera(new Vector3(0, 12, -12), new Vector3(0, 0, 4));
		cam.gameObject.AddComponent<SloMoCameraScript>();
		cam.gameObject.AddComponent<GameCam>();
		camraScript crowd = Make<camraScript>("Crowd");
		crowd.gameObject.AddComponent<AudioSource>();
		GameObject basket = Obj("Basket", new Vector3(0, 3, 10));
		Box(basket, 0.5f);
		basket.AddComponent<netTrigger>().net = Make<Animation>("Net").gameObject;
		for (int i = 0; i < 3; i++) {
			// Spots at x -4, 0 and 4; the middle one sits at z 5 and the outer two at z 4.
			GameObject spot = Obj("Spot" + i, new Vector3(4 * i - 4, 0, i == 1 ? 5 : 4));
			spot.AddComponent<MeshRenderer>();
			Box(spot, 1.5f);
			// Each spot's camera point sits 4 units above it and 5 behind.
			spot.AddComponent<shotSpot>().cameraPoint = Obj("SpotCamera", spot.transform.position + new Vector3(0, 4, -5), spot.transform).transform;
		}
		Make<DummyStarsGame>("StarsGame");
		// A 600 s clock, so only the letters decide the match unless a test lowers timeLimit.
		Make<gameTimer>("Clock").timeLimit = 600;
		LoadBarScript loadbar = Make<UIFilledSprite>("LoadBar").gameObject.AddComponent<LoadBarScript>();

		GameObject ball = Prefab("StarsBall", typeof(Rigidbody), typeof(SphereCollider), typeof(killTimer));
		PlayerController[] sides = {
			StarsSide("Player", new Vector3(-8, 0, -6), new Vector3(-8, 0, -2), false),
			StarsSide("Opponent", new Vector3(8, 0, -2), new Vector3(8, 0, -2), true)
		};
		GameObject arcPoint = Prefab("ArcPoint", typeof(MeshRenderer));
		arcPoint.GetComponent<Renderer>().material = new Material(Shader.Find("Diffuse"));
		// Only the player's side gets the crowd and the load bar.
		sides[0].camra = crowd.gameObject;
		sides[0].loadbar = loadbar;
		for (int i = 0; i < 2; i++) {
			sides[i].basket = basket;
			sides[i].ball = ball;
			// Each side's opponent is the other side; the links are set before either wakes.
			sides[i].opponent = sides[1 - i].gameObject;
			sides[i].gameObject.AddComponent<shotArc>().pointPrefab = arcPoint;
		}
		foreach (PlayerController side in sides)
			side.gameObject.SetActive(true);
		return sides;
	}

	static bool Near(Vector3 a, Vector3 b)
	{
		// The match counts two points within 1 cm of each other as the same spot.
		return Vector3.Distance(a, b) < 0.01f;
	}

	/// <summary>
	/// Plays the match to its end: on a free pick the player taps a spot, on a spot it holds to aim
	/// and lets go; each side's shots drop through the net or not, as asked.
	/// </summary>
	static void PlayStars(PlayerController me, PlayerController ai, bool playerMakes, bool aiMakes)
	{
		shotSpot[] spots = UnityEngine.Object.FindObjectsOfType<shotSpot>();
		GameCam cam = UnityEngine.Object.FindObjectOfType<GameCam>();
		netTrigger net = UnityEngine.Object.FindObjectOfType<netTrigger>();
		HashSet<killTimer> flown = new HashSet<killTimer>();
		bool aimed = false;
		int picks = 0;
		// One pass per 1/60 s frame until the player's side reports the match finished; 300 s
		// fails the test.
		for (float t = 0; !me.gameFinished; t += 1f / 60f) {
			Assert.True(t < 300, "the match ends");
			shotSpot standing = spots.FirstOrDefault(s => Near(s.transform.position, me.transform.position));
			// Leaving a spot clears aimed, so the next spot gets a fresh hold and release.
			aimed &= standing != null;
			// A free pick is when the player stands at its wait point, all spot renderers are on,
			// and the camera is home and not blending.
			if (Near(me.transform.position, me.waitPoint.position) && spots.All(s => s.GetComponent<Renderer>().enabled) && cam.IsAtOrigin() && !cam.IsBlending()) {
				// Spots are tapped round-robin on each pick.
				Click(spots[picks++ % spots.Length].transform.position);
			} else if (standing != null && !aimed) {
				aimed = true;
				// A 0.6 s hold aims, and the release throws.
				EngineHost.SetMouseButton(0, true);
				EngineHost.Run(0.6f);
				EngineHost.SetMouseButton(0, false);
			}
			foreach (killTimer ball in UnityEngine.Object.FindObjectsOfType<killTimer>()) {
				Collider collider = ball.GetComponent<Collider>();
				// Each ball in flight is handled once: those with a disabled collider, and those
				// already in flown, are skipped.
				if (!collider.enabled || !flown.Add(ball))
					continue;
				// A ball belongs to the side whose ball point it is nearer to.
				bool mine = Vector3.Distance(ball.transform.position, me.ballBRP.position) < Vector3.Distance(ball.transform.position, ai.ballBRP.position);
				if (mine ? playerMakes : aiMakes)
					Send(net, "OnTriggerEnter", collider);
			}
			EngineHost.Step();
		}
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Stars_AgainstTheAI_GainsCarriedBackToThePlayer(bool win)
	{
		// The save is loaded, then player 0 is added with shooting 40.
		FSSave.Load();
		FSSave.NewPlayer(new FSPlayer { playerID = 0, shooting = 40 });
		MinigameEndUI end = MinigameFrame();
		// Loading "Stars" builds the court; loading "Court" brings back the stat translator and a
		// disabled mission manager.
		EngineHost.RegisterScene("Stars", () => StarsScene());
		EngineHost.RegisterScene("Court", () => {
			Make<PlayerStatTranslator>("StatTranslator");
			Make<Manager_Mission>("Manager_Mission").enabled = false;
		});
		EngineHost.Step();
		// The court sends its player to the minigame.
		SceneData sceneData = Make<SceneData>("sceneData");
		// The minigame is entered from the court with player 0's data.
		sceneData.fromScene = "Court";
		sceneData.data["player0"] = new SceneData_Player { PlayerID = 0, Shooting = 40 };
		Manager_Game.CurrentGameMode = Manager_Game.GameMode.MINIGAME;
		Application.LoadLevel("Stars");
		// Up to one second for the level load.
		Until(() => Application.loadedLevelName == "Stars", 1);
		DummyStarsGame game = (DummyStarsGame)Manager_Game.instance.CurrentMiniGame;
		// Sorting on isOpponent puts the player side first and the AI second.
		PlayerController[] sides = UnityEngine.Object.FindObjectsOfType<PlayerController>().OrderBy(pc => pc.isOpponent).ToArray();
		EngineHost.Step();
		// Before a player is linked the match counts as won, and pays as a win.
		Assert.Equal(1000, game.GetRewards().Reward_coin);
		game.StartMinigame();
		Assert.Same(sides[0], game.gameController);

		// Pausing freezes the player on its way to its spot; pausing again resumes it.
		EngineHost.Step();
		Send(game, "OnPause");
		Assert.Equal(0f, Time.timeScale);
		Vector3 paused = sides[0].transform.position;
		EngineHost.Run(1);
		Assert.Equal(paused, sides[0].transform.position);
		Send(game, "OnPause");
		Assert.Equal(1f, Time.timeScale);
		// After 0.2 s of unpaused play the player has moved again.
		EngineHost.Run(0.2f);
		Assert.NotEqual(paused, sides[0].transform.position);

		// The player's shots go in only when the test expects a win, and the AI's only when it
		// expects a loss.
		PlayStars(sides[0], sides[1], win, !win);

		Assert.Equal(Minigame.miniGameStates.POSTGAME, game.MiniGameState);
		Assert.Equal(win, game.GetWin());
		// The side that missed ends with all five letters, "S T A R S ".
		Assert.Equal("S T A R S ", sides[win ? 1 : 0].scoreText.GetComponent<UILabel>().text);
		Assert.Equal(win ? 5 : 0, sides[1].madeShots);
		Assert.Equal(win ? "YOU WIN!" : "YOU LOSE!", end.resultLabel.text);
		Assert.Equal(win ? "1000" : "0", end.coinsLabel.text);
		// A win shows a final score of 1 and a loss shows 0.
		Assert.Equal(win ? "1" : "0", end.finalScoreLabel.text);

		// Back to the court: the opponent's letters and the win are added to the saved player.
		Send(sides[0], "EndOnButtonB");
		Until(() => Application.loadedLevelName == "Court", 1);
		EngineHost.Step();
		// The live save is cleared so Load reads what the court wrote to disk.
		FSSave.Data = null;
		FSSave.Load();
		// After a win shooting goes from 40 to 48: 5 for the opponent's letters and 3 for the win;
		// after a loss it stays at 40.
		Assert.Equal(win ? 40 + 5 + 3 : 40, FSSave.GetPlayer(0).shooting);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Stars_TheClockRunsOutBeforeTheFirstPick_ALoss()
	{
		// A save is loaded with no player added.
		FSSave.Load();
		MinigameEndUI end = MinigameFrame();
		PlayerController player = StarsScene()[0];
		// A 1 s clock, set before the first step, runs out before any spot is picked.
		UnityEngine.Object.FindObjectOfType<gameTimer>().timeLimit = 1;
		EngineHost.Step();
		DummyStarsGame.instance.StartMinigame();
		Until(() => player.gameFinished, 3);

		Assert.Equal(Minigame.miniGameStates.POSTGAME, DummyStarsGame.instance.MiniGameState);
		Assert.False(DummyStarsGame.instance.GetWin());
		// The end panel's object is switched on when the match ends.
		Assert.True(end.gameObject.activeSelf, "the end panel is shown");
		Assert.Empty(EngineHost.Errors);
	}
}
