/*
 * Tests that build small scenes, drive them frame by frame through EngineHost, and check the
 * state, score, stats and rewards of the ball pump, locker matchup, hallway runner and template
 * minigames. Scenes are assembled from components through the FrameWorld builders, and their
 * fields are wired by hand before the first step. The locker and runner games run inside a
 * FrameWorld frame that is given a scene-name-to-builder map and a chosen minigame type. Time
 * moves only through EngineHost.Step and EngineHost.Run, so each assertion is tied to a point in
 * simulated time. Every test ends by checking that the engine logged no errors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The ball pump, the locker matchup, the hallway runner and the two template minigames, each
/// played through its own code to its result: the ball pump and the templates as standalone scenes,
/// the locker matchup and the runner inside the game's minigame frame (they need its GameCam).
/// </summary>
public class PumpLockerRunnerTests : GameTest
{
	/// <summary>
	/// Thin wrappers that delegate to the FrameWorld builders, so the scene code below can call
	/// them unqualified.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null)
	{
		return FrameWorld.Obj(name, parent);
	}

	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return FrameWorld.Add<T>(name, parent);
	}

	static T Part<T>(string name, Transform parent, Action<T> set) where T : Component
	{
		return FrameWorld.Part(name, parent, set);
	}

	/// <summary>
	/// A bare GameObject that carries only a ParticleSystem, used wherever a particle field just
	/// needs something assigned.
	/// </summary>
	static GameObject Particle(string name)
	{
		return Add<ParticleSystem>(name).gameObject;
	}

	// ---- ball pump ----

	/// <summary>The ball with its gauge and hose pin, and the pump whose handle travels 0..1.</summary>
	static BallInflate Ball(string name, out Pump pump)
	{
		// The gauge is built first because the ball's setup callback assigns it to b.gauge.
		PumpGauge gauge = Part<PumpGauge>(name + "Gauge", null, g => {
			g.gaugeSliver = Obj("Sliver", g.transform);
			g.gaugePin = Obj("Pin", g.transform);
			g.gaugePinRotate = Obj("PinPivot", g.transform).transform;
			g.gameObject.AddComponent<shaker>();
		});
		BallInflate ball = Part<BallInflate>(name, null, b => {
			b.gameObject.AddComponent<Animation>();
			b.gameObject.AddComponent<AudioSource>();
			b.hosePin = Obj("HosePin", b.transform);
			b.pinAnim = b.hosePin.AddComponent<Animation>();
			b.popParticle = Particle("Pop");
			b.glassParticle = Particle("Glass");
			b.gauge = gauge;
			// The ball starts disabled.
			b.enabled = false;
		});
		pump = Part<Pump>(name + "Pump", null, p => {
			p.gameObject.AddComponent<AudioSource>();
			p.pumpHandle = Obj("Handle", p.transform);
			// The handle starts at local y 1, the top of its 0..1 travel set by localMinY and
			// localMaxY below.
			p.pumpHandle.transform.localPosition = new Vector3(0, 1, 0);
			p.ball = ball.gameObject;
			p.localMinY = 0;
			p.localMaxY = 1;
		});
		return ball;
	}

	/// <summary>One stroke of the handle, up then down by the drag; a full stroke of 10 adds 2 PSI.</summary>
	static void Stroke(Pump pump, float drag)
	{
		// Drags are sent in pairs of opposite sign, so the handle returns to where it started
		// after each stroke and the next stroke begins from the same place.
		Send(pump, "OnPumpDrag", new Vector2(0, drag));
		Send(pump, "OnPumpDrag", new Vector2(0, -drag));
		EngineHost.Step();
	}

	static void PumpUntil(Pump pump, float drag, Func<bool> done)
	{
		// The 200-stroke cap turns a condition that is never met into a failed assertion instead
		// of an endless loop.
		for (int i = 0; i < 200 && !done(); i++)
			Stroke(pump, drag);
		Assert.True(done());
	}

	[Fact]
	public void BallPump_PumpsBallsIntoTheBand_BanksThem_PopsOne_EndsAtTheTimeLimitWithRewards()
	{
		Pump pump;
		BallInflate ball = Ball("Ball", out pump);
		Minigame_BallPump game = Part<Minigame_BallPump>("BallPump", null, g => {
			g.gameObject.AddComponent<AudioSource>();
			g.ball = ball;
			g.pump = pump;
			g.startBox = Obj("StartBox", g.transform);
			g.pointer = Obj("Pointer", g.transform);
			// The end box is the button that banks a ball.
			UISendMessageOnClick bank = Add<UISendMessageOnClick>("EndBox", g.transform);
			bank.target = g.gameObject;
			bank.functionName = "EndPumpingBall";
			g.endBox = bank.gameObject;
		});
		// At 1 s the game is still in PREGAME and the pump is disabled, so the stroke after this
		// has no effect.
		EngineHost.Run(1f);
		Stroke(pump, 10);
		Assert.Equal(Minigame.miniGameStates.PREGAME, game.MiniGameState);
		Assert.False(pump.enabled);

		// Another 2.1 s brings the total to 3.1 s, by which point the game has switched to
		// PLAYING; started marks that switch for the time-limit check below.
		EngineHost.Run(2.1f);
		Assert.Equal(Minigame.miniGameStates.PLAYING, game.MiniGameState);
		float started = Time.time;
		// Each pass pumps until the bank button appears, clicks it, and checks that the score has
		// risen by 10 per banked ball (10, then 20). The 0.6 s wait then lets the next ball come
		// up.
		for (int banked = 1; banked <= 2; banked++) {
			PumpUntil(pump, 10, () => game.endBox.activeSelf);
			Assert.True(ball.Inflated);
			Assert.True(game.pointer.activeSelf);
			FrameWorld.Click(game.endBox);
			Assert.Equal(banked * 10, game.GetScore());
			Assert.False(game.endBox.activeSelf);
			EngineHost.Run(0.6f);
		}
		// The third ball is pumped past the band until the second stat reaches 1. The score stays
		// at 20 because a popped ball is never banked.
		PumpUntil(pump, 10, () => game.GetStats()[1].statValue == 1);
		Assert.Equal(20, game.GetScore());

		// This lands at 19.9 s after play began and the next run at 20.1 s, which brackets the 20
		// s limit from both sides.
		EngineHost.Run(19.9f - (Time.time - started));
		Assert.Equal(Minigame.miniGameStates.PLAYING, game.MiniGameState);
		EngineHost.Run(0.2f);
		Assert.Equal(Minigame.miniGameStates.POSTGAME, game.MiniGameState);
		Assert.False(pump.enabled);
		Assert.True(game.GetWin());
		// The stats come in a fixed order: pumped at index 0 and popped at index 1.
		Assert.Equal(new[] { "Balls Pumped", "Balls Popped" }, Array.ConvertAll(game.GetStats(), s => s.statName));
		Assert.Equal(2, game.GetStats()[0].statValue);
		Minigame.MinigameReward reward = game.GetRewards();
		Assert.Equal(200, reward.Reward_coin);
		Assert.Equal(1, reward.statIncrease_ballhandling);
		// Standalone, Quit leaves the game where it is: there is no Manager_Game to pay.
		EngineHost.PressGuiButton("Quit");
		EngineHost.Step();
		Assert.Empty(EngineHost.Errors);
	}

	// ---- locker matchup ----

	static Minigame_LockerMatchup PlayLockers(int lockers, int items)
	{
		// The map hands the frame a builder for the "LockerMatchup" scene with the requested
		// locker and item counts; Choose and Start then open that game.
		FrameWorld w = new FrameWorld(new Dictionary<string, Action> { { "LockerMatchup", () => FrameWorld.LockerScene(lockers, items) } });
		w.Choose(Minigame.MinigameType.LOCKER_MATCHUP);
		return (Minigame_LockerMatchup)w.Start();
	}

	[Fact]
	public void LockerMatchup_MatchesEveryPairAfterAMiss_Wins_LeavingTheOddLockerUnused()
	{
		Minigame_LockerMatchup game = PlayLockers(5, 2);
		Locker[] lockers = FrameWorld.Lockers(game);
		int[] ids = Array.ConvertAll(lockers, l => l.ItemID);
		Array.Sort(ids);
		// With 5 lockers and 2 items, each item ID is placed twice and the one locker left over
		// gets -1, so the sorted IDs read -1, 0, 0, 1, 1.
		Assert.Equal(new[] { -1, 0, 0, 1, 1 }, ids);
		Locker unused = Array.Find(lockers, l => l.ItemID < 0);

		Locker[] miss = FrameWorld.OpenPair(game, false);
		// A miss puts the opened locker's item under itemPoint while the miss is shown.
		Assert.Equal(1, miss[0].itemPoint.childCount);
		EngineHost.Step();
		Assert.True(game.failUI.FailMarks[0].activeSelf);
		// The lockers are shut while the miss is shown.
		unused.SendMessage("OnClick");
		Assert.False(unused.IsOpen);
		// After 2.1 s the missed pair is shut again and its item is removed.
		EngineHost.Run(2.1f);
		Assert.False(miss[0].IsOpen);
		Assert.Equal(0, miss[0].itemPoint.childCount);

		FrameWorld.WinLockers(game);
		Assert.Equal(Minigame.miniGameStates.POSTGAME, game.MiniGameState);
		Assert.True(game.GetWin());
		Assert.False(unused.IsOpen);
		Assert.Equal(2, game.GetScore());
		// After one miss and two matched pairs, stats 1 and 2 read 1 and 2.
		Assert.Equal(new[] { 1, 2 }, new[] { game.GetStats()[1].statValue, game.GetStats()[2].statValue });
		Minigame.MinigameReward reward = game.GetRewards();
		Assert.Equal(200, reward.Reward_coin);
		Assert.Equal(2, reward.statIncrease_rebounding);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void LockerMatchup_LosesOnTheThirdMiss()
	{
		// With 4 lockers and 2 items there is no spare locker. Each iteration makes one miss and
		// waits out the 2.1 s reveal before the next.
		Minigame_LockerMatchup game = PlayLockers(4, 2);
		for (int miss = 1; miss <= 3; miss++) {
			Assert.Equal(Minigame.miniGameStates.PLAYING, game.MiniGameState);
			FrameWorld.OpenPair(game, false);
			EngineHost.Run(2.1f);
		}
		Assert.Equal(Minigame.miniGameStates.POSTGAME, game.MiniGameState);
		Assert.False(game.GetWin());
		Assert.All(game.failUI.FailMarks, m => Assert.True(m.activeSelf));
		// Once the game is lost, clicking a closed locker no longer opens it.
		Locker closed = Array.Find(FrameWorld.Lockers(game), l => !l.IsOpen);
		closed.SendMessage("OnClick");
		Assert.False(closed.IsOpen);
		Assert.Equal(0, game.GetRewards().Reward_coin);
		MinigameEndUI end = GameObject.FindObjectOfType<MinigameEndUI>();
		Assert.Equal("YOU LOSE!", end.resultLabel.text);
		Assert.Equal("0", end.finalScoreLabel.text);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void LockerMatchup_Standalone_KeepGoingAfterLosing_StartsAFreshRound()
	{
		// The scene is built directly, without a FrameWorld, so StartMinigame is called by hand
		// each round.
		Minigame_LockerMatchup game = FrameWorld.LockerScene(4, 2);
		EngineHost.Step();
		// Two rounds check that Keep Going leaves the game ready for a second full loss, not just
		// the first.
		for (int round = 1; round <= 2; round++) {
			game.StartMinigame();
			for (int miss = 1; miss <= 3; miss++) {
				EngineHost.Step();
				Assert.Equal(Minigame.miniGameStates.PLAYING, game.MiniGameState);
				FrameWorld.OpenPair(game, false);
				EngineHost.Run(2.1f);
			}
			Assert.Equal(Minigame.miniGameStates.POSTGAME, game.MiniGameState);
			EngineHost.PressGuiButton("Keep Going");
			EngineHost.Step();
			Assert.Equal(Minigame.miniGameStates.PREGAME, game.MiniGameState);
			// After Keep Going, the timer and stat 1 are back at 0 and every fail mark is hidden.
			Assert.Equal(new[] { 0, 0 }, new[] { (int)game.GetTime(), game.GetStats()[1].statValue });
			Assert.All(game.failUI.FailMarks, m => Assert.False(m.activeSelf));
		}
		Assert.Empty(EngineHost.Errors);
	}

	// ---- hallway runner ----

	static GameObject Blocker(string name, Transform shelf, string tag, float bottom, float height, bool coin)
	{
		RunnerObstacle o = Add<RunnerObstacle>(name, shelf);
		o.isCoin = coin;
		o.gameObject.tag = tag;
		BoxCollider box = o.gameObject.AddComponent<BoxCollider>();
		// The collider spans height units upward from bottom. For example, High (bottom 1.5,
		// height 2) is centered at 2.5 and covers 1.5 to 3.5, while Low covers 0 to 1.2. Coins are
		// 1 wide; obstacles are 1.5 wide.
		box.center = new Vector3(0, bottom + height / 2, 0);
		box.size = new Vector3(coin ? 1 : 1.5f, height, 1);
		return o.gameObject;
	}

	/// <summary>
	/// The hallway: a floor on the ground layer and four hall segments on the scrolling tube, 30
	/// units apart, each spawning its lanes' objects as it passes the spawn trigger.
	/// </summary>
	static void RunnerScene()
	{
		Add<GameCam>("GameCam");
		Add<Swiper>("Swiper");
		Transform shelf = Obj("Prefabs").transform;
		GameObject low = Blocker("Low", shelf, "Runner_OBLow", 0, 1.2f, false);
		GameObject mid = Blocker("Mid", shelf, "Runner_OBMid", 0, 2, false);
		GameObject high = Blocker("High", shelf, "Runner_OBHigh", 1.5f, 2, false);
		GameObject coin = Blocker("Coin", shelf, "Untagged", 0.5f, 1, true);

		GameObject world = Obj("World");
		TubeScroller tube = Part<TubeScroller>("Tube", world.transform, t => { t.forwardSpeed = 10; t.speedIncreasePerMinute = 0; });
		BoxCollider floor = Add<BoxCollider>("Floor", tube.transform);
		// The floor is parented to the tube, so it scrolls with the hall segments. Centered at z
		// 100 with depth 400, it covers z -100 to 300, which includes every segment.
		floor.gameObject.layer = 13;
		floor.center = new Vector3(0, 0, 100);
		floor.size = new Vector3(20, 1, 400);
		// Neither trigger is parented to the tube, so both stay fixed while segments pass through
		// them. The spawn trigger covers z 15 to 25 and the kill trigger z -25 to -15.
		BoxCollider spawnTrigger = Add<BoxCollider>("SpawnTrigger");
		spawnTrigger.center = new Vector3(0, 0, 20);
		spawnTrigger.size = new Vector3(20, 20, 10);
		BoxCollider killTrigger = Add<BoxCollider>("KillTrigger");
		killTrigger.center = new Vector3(0, 0, -20);
		killTrigger.size = new Vector3(20, 20, 10);

		RunnerController player = Part<RunnerController>("Player", world.transform, p => {
			p.transform.position = new Vector3(0, 1.5f, 0);
			p.colBounds = new Bounds(Vector3.zero, new Vector3(1, 2, 1));
			p.colRefPoint = Obj("ColRef", p.transform).transform;
			p.lanes = new Transform[3];
			for (int i = 0; i < 3; i++) {
				p.lanes[i] = Obj("Lane" + i, world.transform).transform;
				// The lanes sit at x = -2, 0 and 2, with lane 1 directly under the player's
				// starting x of 0.
				p.lanes[i].position = new Vector3(2 * i - 2, 0.5f, 0);
			}
			p.charAnim = p.gameObject.AddComponent<Animation>();
			p.ballAnim = Add<Animation>("Ball", p.transform);
			p.ballMesh = Add<MeshRenderer>("BallMesh", p.transform).gameObject;
			p.ballDummyPrefab = Obj("BallDummy", shelf);
		});

		// Each row is one hall, listing left, center and right; null leaves that lane empty. Row
		// order matches the segment order that the runner test plays through.
		GameObject[][] halls = {
			new GameObject[] { null, low, null },
			new GameObject[] { coin, mid, null },
			new GameObject[] { high, null, null },
			new GameObject[] { mid, null, null } };
		for (int h = 0; h < halls.Length; h++) {
			HallPrefab hall = Add<HallPrefab>("Hall" + h, shelf);
			hall.leftSide = new[] { halls[h][0] };
			hall.center = new[] { halls[h][1] };
			hall.rightSide = new[] { halls[h][2] };
			Part<RunnerObstacleControl>("Segment" + h, tube.transform, c => {
				// Segment h sits at z = 30(h+1). At a forward speed of 10, segment 0 reaches the
				// player at z 0 after 3 s, then segment 1 at 6 s, segment 2 at 9 s and segment 3
				// at 12 s.
				c.transform.position = new Vector3(0, 0, 30 * (h + 1));
				c.spawnTrigger = spawnTrigger;
				c.killTrigger = killTrigger;
				c.target = player;
				c.coinPrefab = coin;
				c.hallPrefabs = new[] { hall.gameObject };
				c.spawns_lane0 = new[] { Obj("Spawn0", c.transform).transform };
				c.spawns_lane1 = new[] { Obj("Spawn1", c.transform).transform };
				c.spawns_lane2 = new[] { Obj("Spawn2", c.transform).transform };
				// Children 0 to 2 are the three Spawn objects created just above, placed on the
				// same x positions as the player's lanes.
				for (int i = 0; i < 3; i++)
					c.transform.GetChild(i).localPosition = new Vector3(2 * i - 2, 0.5f, 0);
			});
		}

		Part<Minigame_Runner>("Runner", null, r => { r.player = player; r.tube = tube; r.world = world; });
	}

	/// <summary>
	/// The key is held for one step and released on the next, so it registers as a single press.
	/// </summary>
	static void Press(KeyCode key)
	{
		EngineHost.SetKey(key, true);
		EngineHost.Step();
		EngineHost.SetKey(key, false);
		EngineHost.Step();
	}

	static void SwipeLeft()
	{
		// The button is pressed at x 500 and released at x 380 on the next step, a 120-pixel drag
		// to the left at constant height.
		EngineHost.MousePosition = new Vector3(500, 300, 0);
		EngineHost.SetMouseButton(0, true);
		EngineHost.Step();
		EngineHost.MousePosition = new Vector3(380, 300, 0);
		EngineHost.SetMouseButton(0, false);
		EngineHost.Step();
	}

	[Fact]
	public void Runner_JumpsSwipesAndSlidesPastObstacles_PicksUpACoin_EndsFiveSecondsAfterAHit()
	{
		FrameWorld w = new FrameWorld(new Dictionary<string, Action> { { "Runner", RunnerScene } });
		w.Choose(Minigame.MinigameType.HALLWAY_RUNNER);
		Minigame_Runner game = (Minigame_Runner)w.Start();
		float start = Time.time;
		// runTo takes an absolute time since start and runs only the remaining difference, so step
		// overshoot does not add up across checkpoints.
		Action<float> runTo = t => EngineHost.Run(t - (Time.time - start));
		Assert.True(game.tube.enabled);

		// Segment 1 (at the runner after 3 s): a low obstacle in the middle lane, jumped with W.
		runTo(2.3f);
		Press(KeyCode.W);
		// The jump arcs to jumpHeight (2) above the floor (1.5) and back.
		runTo(3.3f);
		Assert.InRange(game.player.transform.position.y, 3.4f, 3.5f);
		runTo(4.6f);
		Assert.Equal(1.5f, game.player.transform.position.y, 3);
		Assert.True(game.player.enabled);
		Assert.Equal(Minigame.miniGameStates.PLAYING, game.MiniGameState);
		// The score label shows the distance run, truncated to an integer.
		Assert.Equal(((int)game.player.DistanceRun).ToString(), w.ui.scoreLabel.text);

		// Segment 2 (6 s): a coin on the left, an obstacle in the middle; swiped left.
		SwipeLeft();
		runTo(8.3f);
		Assert.True(game.player.enabled);
		// Moving left puts the runner in the coin's lane, which clears the middle obstacle and
		// raises stat 2 to 1.
		Assert.Equal(1, game.GetStats()[2].statValue);

		// Segment 3 (9 s): a high obstacle on the left, slid under with S.
		Press(KeyCode.S);
		runTo(11f);
		Assert.True(game.player.enabled);

		// Segment 4 (12 s): an obstacle on the left, hit.
		runTo(12.5f);
		// On the hit, the player and tube are disabled and the ball mesh is hidden, but the game
		// stays in PLAYING until about 5 s later.
		Assert.False(game.player.enabled);
		Assert.False(game.tube.enabled);
		Assert.False(game.player.ballMesh.GetComponent<Renderer>().enabled);
		int distance = game.GetScore();
		Assert.InRange(distance, 80, 86);
		runTo(16.5f);
		Assert.Equal(Minigame.miniGameStates.PLAYING, game.MiniGameState);
		runTo(17.5f);
		Assert.Equal(Minigame.miniGameStates.POSTGAME, game.MiniGameState);
		// The score read at the moment of the hit is still the final score after the game ends.
		Assert.Equal(distance, game.GetScore());
		Minigame.MinigameReward reward = game.GetRewards();
		// The coin reward equals the distance plus one; this run collected one coin.
		Assert.Equal(distance + 1, reward.Reward_coin);
		Assert.Equal(0, reward.statIncrease_ballhandling);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- templates ----

	[Fact]
	public void TestMinigame_Template_StartsScoresNothing_WinsWithoutReward_ExitsStandalone()
	{
		TestMinigame game = Make<TestMinigame>("TestMinigame");
		EngineHost.Step();
		// Loading and starting are checked only through log lines; the template keeps no score,
		// stats or rewards.
		Assert.Contains("minigame loaded", EngineHost.Log);
		Assert.Equal(Minigame.miniGameStates.PREGAME, game.MiniGameState);
		game.StartMinigame();
		Assert.Contains("minigame started", EngineHost.Log);
		Assert.Equal(0, game.GetScore());
		Assert.True(game.GetWin());
		Assert.Null(game.GetRewards());
		Assert.Null(game.GetStats());
		// Without a Manager_Game, leaving only logs.
		game.OnMinigameComplete();
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TestMinigame_BallPump_WinsWhenPumpingStopsInTheBand_LosesWhenTheBallPops()
	{
		Pump[] pumps = new Pump[2];
		BallInflate[] balls = new BallInflate[2];
		TestMinigame_BallPump[] games = new TestMinigame_BallPump[2];
		// Two independent ball-and-pump pairs are built so that one can win and the other lose in
		// the same run.
		for (int i = 0; i < 2; i++) {
			balls[i] = Ball("Ball" + i, out pumps[i]);
			games[i] = Part<TestMinigame_BallPump>("Template" + i, null, g => {
				g.gameObject.AddComponent<AudioSource>();
				g.ball = balls[i];
				g.pump = pumps[i];
				g.winParticle = Particle("Win");
			});
		}
		EngineHost.Run(0.5f);
		// Before StartMinigame, the pumps stay disabled even after 0.5 s.
		Assert.False(pumps[0].enabled);
		foreach (TestMinigame_BallPump g in games)
			g.StartMinigame();
		EngineHost.Step();

		// Half strokes add 1 PSI: the first ball stops at 29, the second is pumped on until it pops.
		PumpUntil(pumps[0], 5, () => balls[0].CurPSI >= 29);
		PumpUntil(pumps[1], 5, () => games[1].MiniGameState == Minigame.miniGameStates.POSTGAME);
		Assert.False(games[1].GetWin());
		Assert.True(balls[1].Popped);
		// Reaching 29 PSI alone does not end the first game. It ends after 0.5 s without pumping,
		// with a win, and disables its ball.
		Assert.Equal(Minigame.miniGameStates.PLAYING, games[0].MiniGameState);
		EngineHost.Run(0.5f);
		Assert.Equal(Minigame.miniGameStates.POSTGAME, games[0].MiniGameState);
		Assert.True(games[0].GetWin());
		Assert.False(balls[0].enabled);
		Assert.Equal(0, games[0].GetScore());
		Assert.Null(games[0].GetRewards());
		Assert.Empty(EngineHost.Errors);
	}
}
