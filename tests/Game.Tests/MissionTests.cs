/*
 * Tests the mission system by booting a small game in a hosted engine and checking both the live
 * mission objects and the save they write. Boot registers scene builders with EngineHost, creates
 * Manager_Game with its Builder and AIPicker, and runs two frames so the GUI and Missions scenes
 * build. It then replays the environment load order in LoadEnvironment. Missions can be added only
 * inside the callback passed to Boot, because that is when the manager and missionRoot exist.
 * Records placed in the save before Boot act as progress from an earlier session. Dispose restores
 * the machine's time zone after tests that change it.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Missions (issue 7): the mission graph from the Missions scene, events, completion and rewards,
/// expiry and repeat, and the mission menu. Manager_Game loads the GUI and Missions scenes as it
/// does at start; the test then loads the environment as Manager_Game.OnLevelWasLoaded does.
/// </summary>
public class MissionTests : GameTest
{
	/// <summary>
	/// Assigned during Boot and by the scene builders it registers; a new instance is made for each
	/// test, so every field starts null.
	/// </summary>
	Manager_Game game;
	Builder builder;
	Manager_Mission manager;
	/// <summary>
	/// BuildGui sets world, strip and badge; BuildMenus sets only world and menu, leaving strip and
	/// badge null in the menu test.
	/// </summary>
	MenuWorld world;
	StatStrip strip;
	MissionComplete badge;
	MenuMissions menu;
	Transform missionRoot;

	// ---- scene building ----

	/// <summary>GameTest.Inactive, with the name first.</summary>
	static T Build<T>(string name, Transform parent, Action<T> init = null) where T : Component
	{
		return Inactive(parent, name, init);
	}

	static UILabel Label(string name, Transform parent)
	{
		return Build<UILabel>(name, parent);
	}

	/// <summary>A building prefab: an inactive object, as prefabs never run in the scene.</summary>
	static Building Prefab(string buildingName)
	{
		GameObject go = new GameObject(buildingName);
		go.SetActive(false);
		Building b = go.AddComponent<Building>();
		b.buildingName = buildingName;
		b.availableHighSchool = true;
		return b;
	}

	T AddMission<T>(int id, Action<T> init = null, Mission.environments env = Mission.environments.STREET) where T : Mission
	{
		// Wraps the typed init in an Action<Mission> that casts, so the untyped overload can run
		// it; a null init becomes a no-op.
		return (T)AddMission(typeof(T), id, m => { if (init != null) init((T)m); }, env);
	}

	Mission AddMission(Type type, int id, Action<Mission> init, Mission.environments env = Mission.environments.STREET)
	{
		// Every default, including the four empty unlock and visibility arrays, is set before init
		// runs, so a test's init can override any of them (for example mission 3's unlock_Mission
		// in the graph test) and untouched arrays are empty rather than null.
		return (Mission)Inactive(type, missionRoot, "Mission " + id, delegate (Component c) {
			Mission m = (Mission)c;
			m.missionID = id;
			m.missionTitle = "MISSION " + id;
			m.environment = env;
			m.unlock_Mission = new Mission[0];
			m.makeVisible_Mission = new Mission[0];
			m.unlock_Buidling = new Building[0];
			m.makeVisible_Building = new Building[0];
			init(m);
		});
	}

	static void Behaviour<T>(Mission m) where T : MissionBehavior
	{
		// The behaviour is a child object named after its type, placed under the mission's own
		// transform.
		Build<T>(typeof(T).Name, m.transform);
	}

	/// <summary>The GUI scene: the world menu, stat strip and mission badge under Manager_UI.</summary>
	void BuildGui()
	{
		GameObject root = new GameObject("GUI");
		// messageNumberLabel sits under messageNumberIndicator; the tests read its text as the
		// active-mission count and the indicator's active state as whether the count is shown.
		world = Build<MenuWorld>("MenuWorld", root.transform, delegate (MenuWorld w) {
			w.exitCourtButton = Obj(w.transform, "ExitCourt");
			w.buildingPopup = Obj(w.transform, "BuildingPopup");
			w.messageNotifier = Obj(w.transform, "MessageNotifier");
			w.messageNumberIndicator = Obj(w.transform, "MissionNumber");
			w.messageNumberLabel = Label("MissionNumberLabel", w.messageNumberIndicator.transform);
		});
		strip = Build<StatStrip>("StatStrip", root.transform, delegate (StatStrip s) {
			// The order is fans, coins, cash; the reward test reads index 1 as the coin counter.
			s.values = new GameObject[] { Label("Fans", s.transform).gameObject, Label("Coins", s.transform).gameObject, Label("Cash", s.transform).gameObject };
		});
		badge = Build<MissionComplete>("MissionComplete", root.transform, delegate (MissionComplete b) {
			b.missionName = Label("Name", b.transform);
			b.rewardLabel = Label("Rewards", b.transform);
			b.fansLabel = Label("Fans", b.transform);
			b.coinsLabel = Label("Coins", b.transform);
			b.cashLabel = Label("Cash", b.transform);
		});
		Build<MenuFriends>("MenuFriends", root.transform, delegate (MenuFriends f) { f.tCam = Build<Camera>("FriendsCam", f.transform); });
		root.AddComponent<Manager_UI>();
	}

	/// <summary>
	/// Starts the game with the given Missions scene: Manager_Game (with the Builder and AIPicker)
	/// loads GUI and Missions, then the Street environment loads.
	/// </summary>
	void Boot(Action missions, Action gui = null)
	{
		// When a test has already loaded the save and added records, that data is kept here;
		// otherwise the save is loaded before any scene is built.
		if (FSSave.Data == null)
			FSSave.Load();
		// The menu test passes BuildMenus, and every other test gets the default GUI.
		EngineHost.RegisterScene("GUI", gui ?? BuildGui);
		// The manager and missionRoot are assigned before missions() runs, so AddMission inside
		// the callback parents each mission under the manager.
		EngineHost.RegisterScene("Missions", delegate {
			manager = Make<Manager_Mission>("Missions");
			// All three lists start as the same empty array, not null, until the manager fills
			// them.
			manager.activeMissions = manager.visibleMissions = manager.currentEnvironmentMissions = new Mission[0];
			missionRoot = manager.transform;
			missions();
		});
		// Manager_Game is created only after both scenes are registered, so the scenes it loads
		// can be found.
		game = Make<Manager_Game>("Manager_Game");
		// STAT_STRIP is the only element enabled later by LoadEnvironment.
		game.UI_Environment = new UI_Element.UI_ElementTypes[] { UI_Element.UI_ElementTypes.STAT_STRIP };
		builder = Child<Builder>(game, "Builder");
		// This empty list is set before the frames run, so a Missions callback that assigns its
		// own list, as RewardMission does, replaces it.
		builder.availableBuildings = new GameObject[0];
		Child<AIPicker>(game, "AIPicker");
		// After these frames the GUI and Missions scenes exist and manager is set, which
		// LoadEnvironment needs.
		Frames(2);
		LoadEnvironment();
	}

	/// <summary>What Manager_Game.OnLevelWasLoaded does for an environment: load the save, then the managers.</summary>
	void LoadEnvironment()
	{
		Manager_Game.currentEnvironment = Manager_Game.Environment.Street;
		FSSave.Load();
		builder.OnEnvironmentLoad();
		manager.OnEnvironmentLoad();
		// The Street's first-seen flag is set only after the manager's load. On the first boot the
		// manager therefore sees an unvisited Street, which starts mission 40 in the graph test. A
		// second LoadEnvironment sees it as already visited.
		FSSave.Data.levelFirstSeen[0] = true;
		FSSave.Save();
		Manager_UI.EnableUIElement(game.UI_Environment);
	}

	/// <summary>
	/// This is read when the instance is made, before any test changes TZ. If TZ was unset, it is
	/// null, and passing null back to SetEnvironmentVariable deletes the variable.
	/// </summary>
	readonly string machineZone = Environment.GetEnvironmentVariable("TZ");

	/// <summary>Sets the local time zone as a device there has it; Dispose puts the machine's back.</summary>
	static void InZone(string zone)
	{
		Environment.SetEnvironmentVariable("TZ", zone);
		// TimeZoneInfo caches the local zone, so the cache is cleared to make the next local-time
		// conversion use the new TZ.
		TimeZoneInfo.ClearCachedData();
	}

	public override void Dispose()
	{
		InZone(machineZone);
		base.Dispose();
	}

	/// <summary>
	/// Adds a saved record dated hoursAgo in UTC, with startedAt and expiredAt equal and expired
	/// mirroring completed. For example, Record(30, true, false, 2) is an active record started two
	/// hours before now.
	/// </summary>
	static FSMission Record(int id, bool active, bool completed, int hoursAgo = 0)
	{
		DateTime at = DateTime.UtcNow.AddHours(-hoursAgo);
		FSMission m = new FSMission { missionID = id, active = active, completed = completed, expired = completed, startedAt = at, expiredAt = at, progress = new object[0] };
		FSSave.AddMission(m);
		return m;
	}

	static FSMission Saved(FSData data, int id)
	{
		// First throws if no record has the id, which fails the test at that point.
		return data.missions.Cast<FSMission>().First(m => m.missionID == id);
	}

	// ---- job 1 ----

	[Fact]
	public void MissionGraph_BuildsFromScene_AndLoadsSavedProgress()
	{
		FSSave.Load();
		// Missions 3, 8 and 13002 count as completed by an earlier session before the scene is
		// built.
		Record(3, false, true);
		Record(8, false, true);
		Record(13002, false, true);
		Mission done = null, next = null, highSchool = null, first = null, courtUnlock = null;
		Building gym = Prefab("GYM");
		Boot(delegate {
			// Mission 20 is created first, so mission 3's init can put an already built mission
			// into its unlock list.
			next = AddMission<Mission_Dummy>(20);
			done = AddMission<Mission_Dummy>(3, m => { m.unlock_Mission = new Mission[] { next }; m.unlock_Buidling = new Building[] { gym }; });
			courtUnlock = AddMission<Mission_Dummy>(8);
			highSchool = AddMission<Mission_Dummy>(30, m => m.isActive = true, Mission.environments.HIGHSCHOOL);
			first = AddMission<Mission_Dummy>(40, null, Mission.environments.ALL);
			Behaviour<MissionBehavior_FirstMissionInLevel>(first);
			// Mission 13002 is a College mission, so it appears in neither of the two environment
			// lists checked below, yet its saved completion still counts.
			AddMission<Mission_Dummy>(13002, null, Mission.environments.COLLEGE);
		});

		// Index 0 is the Street list. Missions set to ALL, like 40, appear in both the Street and
		// High School lists, while 30 appears only in the High School list.
		Assert.Equal(new[] { 3, 8, 20, 40 }, manager.AllMissions[0].Select(m => m.missionID).OrderBy(i => i));
		Assert.Equal(new[] { 30, 40 }, manager.AllMissions[1].Select(m => m.missionID).OrderBy(i => i));
		Assert.True(done.isComplete && courtUnlock.isComplete);
		// With 3 and 8 saved as completed, both the destroy action and the court menu are allowed
		// from the first load.
		Assert.True(UserActionLock.CheckAction(UserActionLock.UserAction.DESTROY));
		Assert.True(UserActionLock.CheckAction(UserActionLock.UserAction.OPEN_MENUCOURT));
		// the completed high school unlock mission raises the level reached to 3
		Assert.Equal(3, FSSave.GetLevelReached());
		// the completed mission's building is unlocked under its name's hash, as every reader keys it
		Assert.True(FSSave.CheckUnlockedBuilding("GYM".StableHashCode()));
		// Only mission 3 carries a building, so exactly one hash is stored.
		Assert.Single(FSSave.Data.unlockedBuildings);
		// 20 unlocked by its completed precursor, 40 started by the first visit of the Street
		Assert.Equal(new[] { 20, 40 }, manager.activeMissions.Select(m => m.missionID).OrderBy(i => i));
		// Mission 30 is flagged active but belongs to the High School, so it is visible without
		// being in the Street's active list.
		Assert.Contains(highSchool, manager.visibleMissions);
		FSData saved = SavedData();
		Assert.True(Saved(saved, 20).active && Saved(saved, 40).active && !Saved(saved, 30).completed);
		Assert.Same(Manager_Game.mManager, manager);
		Assert.Same(game.transform, manager.transform.parent);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- job 2 ----

	/// <summary>A finished house, as a building sends itself with its events.</summary>
	static Building House()
	{
		return Prefab("HOUSE");
	}

	static Action<Mission> On<T>(Action<T> setup) where T : Mission
	{
		return m => setup((T)m);
	}

	/// <summary>
	/// Boots an active mission of the given class that completes on the second event of its own
	/// kind; fire(i) sends the i-th event with the payload its senders pass.
	/// </summary>
	Mission EventMission(Type type, out Action<int> fire)
	{
		// Mission_Fans matches no event case and keeps the DUMMY type and a null payload. Its fire
		// then collects fans through the coach instead of calling SendMissionEvent.
		Mission.MissionType evt = Mission.MissionType.DUMMY;
		Func<int, object> payload = null;
		Action<Mission> setup = null;
		switch (type.Name) {
		case "Mission_CityBuild":
			evt = Mission.MissionType.CITY_BUILD; payload = i => House();
			setup = On<Mission_CityBuild>(m => { m.threshold = new[] { 2 }; m.types = new Building.BuildingType[0]; });
			break;
		case "Mission_LocationBuild":
			// The payload gives placement ids 5 and then 6, matching the two lots, so the second
			// event reaches the threshold of 2.
			evt = Mission.MissionType.LOCATION_BUILD; payload = i => new FSBuilding { placementID = 5 + i };
			setup = On<Mission_LocationBuild>(m => { m.lots = new[] { 5, 6 }; m.threshold = 2; m.type = Building.BuildingType.NONE; });
			break;
		case "Mission_Demolish":
			evt = Mission.MissionType.DEMOLISH; payload = i => House();
			setup = On<Mission_Demolish>(m => { m.threshold = new[] { 2 }; m.types = new Building.BuildingType[0]; });
			break;
		case "Mission_Harvest":
			// Each event gives 60: after the first the total is 60, below 100, and after the
			// second it is 120, which reaches 100. Mission_Fans uses the same numbers.
			evt = Mission.MissionType.HARVEST; payload = i => 60;
			setup = On<Mission_Harvest>(m => m.threshold = 100);
			break;
		case "Mission_Upgrade":
			evt = Mission.MissionType.CITY_UPGRADE; payload = i => House();
			setup = On<Mission_Upgrade>(m => { m.threshold = new[] { 2 }; m.types = new Building.BuildingType[0]; });
			break;
		case "Mission_Repair":
			evt = Mission.MissionType.CITY_REPAIR; payload = i => House();
			setup = On<Mission_Repair>(m => { m.threshold = new[] { 2 }; m.types = new Building.BuildingType[0]; });
			break;
		case "Mission_CourtBuild":
			evt = Mission.MissionType.COURT_BUILD; payload = i => (int)CourtEditor.PartCategory.NET;
			setup = On<Mission_CourtBuild>(m => { m.threshold = new[] { 2 }; m.types = new CourtEditor.PartCategory[0]; });
			break;
		case "Mission_CourtBuild_Specific":
			// The first event names a different part and must not count; only the second matches
			// partID.
			evt = Mission.MissionType.COURT_BUILD_SPECIFC; payload = i => i == 0 ? "RIM_02" : "NET_01";
			setup = On<Mission_CourtBuild_Specific>(m => m.partID = "NET_01");
			break;
		case "Mission_Minigame":
			evt = Mission.MissionType.MINIGAME; payload = i => new object[] { "Stars", 20, "BALL_PUMP" };
			// Each event reports a score of 20, which is above the minimum of 10; two such events
			// reach the threshold of 2.
			setup = On<Mission_Minigame>(m => { m.requirement_MinigameName = ""; m.requirement_MinigameMinimumScore = 10; m.threshold = 2; });
			break;
		case "Mission_Minigame_Play":
			evt = Mission.MissionType.MINIGAME; payload = i => new object[] { "Stars", 20, "BALL_PUMP" };
			setup = On<Mission_Minigame_Play>(m => { m.minigameTypes = new[] { Minigame.MinigameType.BALL_PUMP }; m.minigamePlayThresholds = new[] { 2 }; });
			break;
		case "Mission_Challenge":
			evt = Mission.MissionType.CHALLENGE; payload = i => "BALL_PUMP";
			setup = On<Mission_Challenge>(m => { m.minigameType = Minigame.MinigameType.BALL_PUMP; m.threshold = 2; });
			break;
		case "Mission_Practice":
			evt = Mission.MissionType.PRACTICE; payload = i => new FSPlayer { teamLevel = 0 };
			setup = On<Mission_Practice>(m => m.threshold = 2);
			break;
		case "Mission_Transfer":
			// This player's teamLevel is 1, unlike the Practice payload's 0, and the mission
			// targets the High School level.
			evt = Mission.MissionType.TRANSFER; payload = i => new FSPlayer { teamLevel = 1 };
			setup = On<Mission_Transfer>(m => { m.threshold = 2; m.level = Manager_Game.Environment.HighSchool; });
			break;
		case "Mission_Roster":
			// the roster is counted from the save, where each event's player has just been placed
			evt = Mission.MissionType.ROSTER; payload = i => { FSPlayer p = new FSPlayer { playerID = i, teamLevel = 0 }; FSSave.NewPlayer(p); return p; };
			setup = On<Mission_Roster>(m => { m.TargetRosters = new[] { Manager_Game.Environment.Street }; m.thresholds = new[] { 2 }; });
			break;
		case "Mission_Recruit":
			evt = Mission.MissionType.RECRUIT; payload = i => new FSPlayer();
			setup = On<Mission_Recruit>(m => m.threshold = 2);
			break;
		case "Mission_Social":
			evt = Mission.MissionType.SOCIAL; payload = i => Mission_Social.SocialAction.INVITE;
			setup = On<Mission_Social>(m => { m.threshold = 2; m.type = Mission_Social.SocialAction.INVITE; });
			break;
		case "Mission_Purchase":
			evt = Mission.MissionType.PURCHASE; payload = i => new MenuCash.CurrencyPack("COINS", "500 COINS", "$0.99", true, "coins_500");
			setup = On<Mission_Purchase>(m => m.threshold = 2);
			break;
		case "Mission_Fans":
			setup = On<Mission_Fans>(m => m.threshold = 100);
			break;
		}
		Mission mission = null;
		// timed, with an hour to run from this first load
		Boot(delegate { mission = AddMission(type, 10, m => { m.isActive = true; m.expirable = true; m.timeLimitHours = 1; setup(m); }); });
		if (payload != null)
			fire = i => manager.SendMissionEvent(evt, payload(i));
		else
			fire = i => FSSave.GetCoach().CollectFans(60); // the coach's fans send FANS
		return mission;
	}

	[Theory]
	[InlineData(typeof(Mission_CityBuild))]
	[InlineData(typeof(Mission_LocationBuild))]
	[InlineData(typeof(Mission_Demolish))]
	[InlineData(typeof(Mission_Harvest))]
	[InlineData(typeof(Mission_Upgrade))]
	[InlineData(typeof(Mission_Repair))]
	[InlineData(typeof(Mission_CourtBuild))]
	[InlineData(typeof(Mission_CourtBuild_Specific))]
	[InlineData(typeof(Mission_Minigame))]
	[InlineData(typeof(Mission_Minigame_Play))]
	[InlineData(typeof(Mission_Challenge))]
	[InlineData(typeof(Mission_Practice))]
	[InlineData(typeof(Mission_Transfer))]
	[InlineData(typeof(Mission_Roster))]
	[InlineData(typeof(Mission_Recruit))]
	[InlineData(typeof(Mission_Social))]
	[InlineData(typeof(Mission_Purchase))]
	[InlineData(typeof(Mission_Fans))]
	public void MissionEvents_AdvanceEachMissionType(Type type)
	{
		InZone("Asia/Tokyo"); // a device nine hours ahead of UTC
		Action<int> fire;
		Mission mission = EventMission(type, out fire);
		Frames(1);
		Assert.Contains(mission, manager.activeMissions);

		// a building only starting construction counts for no mission (it sends CITY_BUILD again when done)
		Building started = House();
		started.buildingState = Building.BuildingState.CONSTRUCTION;
		manager.SendMissionEvent(Mission.MissionType.CITY_BUILD, started);
		fire(0);
		Assert.False(mission.isComplete);
		fire(1);

		Assert.True(mission.isComplete);
		Assert.DoesNotContain(mission, manager.activeMissions);
		Assert.True(Saved(SavedData(), 10).completed);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MissionEvents_CompositeForwards_AndSceneLoadsCompleteGotoLevelAndChainStarter()
	{
		Mission_Harvest harvest = null;
		Mission_Recruit recruit = null;
		Mission_Composite composite = null;
		Mission_GotoLevel gotoCourt = null;
		New_ChainStarter chain = null;
		Boot(delegate {
			// Harvest and recruit are not active themselves; they advance only through the
			// composite that lists them.
			harvest = AddMission<Mission_Harvest>(11, m => m.threshold = 50);
			recruit = AddMission<Mission_Recruit>(12, m => m.threshold = 1);
			composite = AddMission<Mission_Composite>(13, m => { m.isActive = true; m.subMissions = new Mission[] { harvest, recruit }; });
			gotoCourt = AddMission<Mission_GotoLevel>(14, m => { m.isActive = true; m.levelRequiredName = "Court_HS"; });
			chain = AddMission<New_ChainStarter>(15, m => m.originMission = gotoCourt);
		});
		// This is registered after Boot, and the load below builds an empty scene whose name is
		// all mission 14 needs.
		EngineHost.RegisterScene("Court_HS", delegate { });

		// One harvest of 50 meets mission 11's threshold of 50 on its own.
		manager.SendMissionEvent(Mission.MissionType.HARVEST, 50);
		Assert.True(harvest.isComplete);
		Assert.False(composite.isComplete);
		manager.SendMissionEvent(Mission.MissionType.RECRUIT, null);
		Assert.True(recruit.isComplete && composite.isComplete);

		Assert.False(gotoCourt.isComplete || chain.isComplete);
		// The load takes effect during the next frame, so the check waits one frame.
		Application.LoadLevel("Court_HS");
		Frames(1);
		Assert.True(gotoCourt.isComplete);
		// The chain starter completes because its origin mission 14 has completed.
		Assert.True(chain.isComplete);
		FSData saved = SavedData();
		Assert.True(new[] { 11, 12, 13, 14, 15 }.All(id => Saved(saved, id).completed));
		Assert.Empty(EngineHost.Errors);
	}

	// ---- job 3 ----

	/// <summary>A recruit mission paying 100 coins, 5 cash and 20 fans that unlocks mission 21, shows 22 and unlocks the gym.</summary>
	Mission_Recruit RewardMission(out Mission unlocked, out Mission shown, out Building gym, Action<Mission> extra = null)
	{
		Mission_Recruit mission = null;
		Mission next = null, later = null;
		Building prefab = Prefab("GYM");
		Boot(delegate {
			// Mission 21 is timed, which lets the reward test check that its hour starts at the
			// unlock.
			next = AddMission<Mission_Dummy>(21, m => { m.missionTitle = "SECOND MISSION"; m.expirable = true; m.timeLimitHours = 1; });
			later = AddMission<Mission_Dummy>(22);
			mission = AddMission<Mission_Recruit>(20, delegate (Mission_Recruit m) {
				m.isActive = true;
				m.missionTitle = "RECRUIT A PLAYER";
				m.threshold = 1;
				m.reward_Coin = 100;
				m.reward_Cash = 5;
				m.reward_Fans = 20;
				m.unlock_Mission = new Mission[] { next };
				m.makeVisible_Mission = new Mission[] { later };
				m.unlock_Buidling = new Building[] { prefab };
				if (extra != null) extra(m);
			});
			// The gym prefab must be among the builder's available buildings for the unlock to
			// show up in UnlockedBuildings.
			builder.availableBuildings = new GameObject[] { prefab.gameObject };
		});
		unlocked = next;
		shown = later;
		gym = prefab;
		return mission;
	}

	[Fact]
	public void CompleteMission_PaysRewards_UnlocksNextMissionsAndBuildings_AndSaves()
	{
		FSSave.Load();
		// Two hours is already past mission 21's one-hour limit if counted from this old record.
		Record(21, false, false, 2); // the timed next mission's record, made by a session two hours ago
		Mission next, later;
		Building gym;
		Mission_Recruit mission = RewardMission(out next, out later, out gym);
		Assert.DoesNotContain(gym, builder.UnlockedBuildings.Cast<Building>());

		manager.SendMissionEvent(Mission.MissionType.RECRUIT, null);

		Assert.True(mission.isComplete && !mission.isActive);
		// The values come back in the order fans, coins, cash: 20, 100 and 5.
		Assert.Equal(new[] { 20, 100, 5 }, FSSave.GetCoachValues());
		// The strip counts up over time, so the engine runs long enough for the coin label to
		// reach its final value.
		EngineHost.Run(2.5f); // the stat strip counts up to the new values
		Assert.Equal("100", strip.values[1].GetComponent<UILabel>().text);
		// its hour runs from the unlock
		Assert.True(next.isActive && later.isVisible && !later.isActive);
		Assert.Contains(gym, builder.UnlockedBuildings.Cast<Building>());
		Assert.True(world.messageNotifier.activeSelf);
		// After mission 20 completes, only mission 21 is active, so the count is 1.
		Assert.Equal("1", world.messageNumberLabel.text);
		FSData saved = SavedData();
		Assert.Equal(100, saved.coach.coins);
		Assert.True(Saved(saved, 20).completed && Saved(saved, 21).active);
		Assert.Contains("GYM".StableHashCode(), saved.unlockedBuildings.Cast<int>());
		// the completion time is kept in UTC, as every other writer keeps it
		DateTime expiredAt = FSSave.GetMission(20).expiredAt;
		Assert.Equal(DateTimeKind.Utc, expiredAt.Kind);
		Assert.True(Math.Abs((expiredAt - DateTime.UtcNow).TotalMinutes) < 1);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void CompleteMission_WithBadge_ShowsRewards_PaysOnNext_ThenUnlocks()
	{
		Mission next, later;
		Building gym;
		// The unlock behaviour delays both payment and unlocks until the badge is closed.
		Mission_Recruit mission = RewardMission(out next, out later, out gym, m => Behaviour<MissionBehavior_DoUnlocks>(m));

		manager.SendMissionEvent(Mission.MissionType.RECRUIT, null);

		Assert.True(mission.isComplete);
		Assert.True(badge.gameObject.activeSelf);
		Assert.Equal("RECRUIT A PLAYER", badge.missionName.text);
		Assert.Equal(new[] { "20", "100", "5" }, new[] { badge.fansLabel.text, badge.coinsLabel.text, badge.cashLabel.text });
		// The list names mission 21, which is unlocked, and the gym. Mission 22 is only made
		// visible and is not listed.
		Assert.Equal("YOU HAVE UNLOCKED NEW MISSIONS:\nSECOND MISSION\n\nYOU HAVE UNLOCKED NEW BUILDINGS:\nGYM", badge.rewardLabel.text);
		Assert.Equal(MenuWorld.subMenus.subMissionComplete, world.State);
		// the badge pays and the behaviour unlocks, both once the badge is closed
		Assert.Equal(0, FSSave.GetCoach().GetCoins());
		Assert.False(next.isActive);

		Send(badge, "PressedNext");

		Assert.False(badge.gameObject.activeSelf);
		Assert.Equal(new[] { 20, 100, 5 }, FSSave.GetCoachValues());
		Assert.True(next.isActive && later.isVisible);
		Assert.Contains(next, manager.activeMissions);
		Assert.False(Manager_Game.uiManager.isDisplayingNotification);
		FSData saved = SavedData();
		Assert.Equal(20, saved.coach.fans);
		Assert.True(Saved(saved, 20).completed && Saved(saved, 21).active);
		Assert.Contains("GYM".StableHashCode(), saved.unlockedBuildings.Cast<int>());
		Assert.Empty(EngineHost.Errors);
	}

	// ---- job 4 ----

	[Fact]
	public void TimedMission_Expires_ThenRepeatableComesBackAtItsTime()
	{
		FSSave.Load();
		// The record started two hours ago, and mission 30's limit is one hour, so it has expired
		// by the time the environment loads.
		Record(30, true, false, 2); // started two hours ago
		Mission_Fans timed = null;
		Mission_Harvest fresh = null;
		Boot(delegate {
			timed = AddMission<Mission_Fans>(30, delegate (Mission_Fans m) {
				m.threshold = 1000;
				m.expirable = true;
				m.timeLimitHours = 1;
				m.repeatable = true;
				m.reactivateTime = 24;
			});
			// no saved record yet: its two seconds run from this first load
			fresh = AddMission<Mission_Harvest>(31, delegate (Mission_Harvest m) {
				m.isActive = true;
				m.threshold = 100;
				m.expirable = true;
				m.timeLimitHours = 2f / 3600;
				// 2/3600 of an hour is two seconds, counted from the first load because no record
				// exists yet.
				m.repeatable = true;
				m.reactivateTime = 24;
			});
		});
		Frames(5);
		Assert.False(timed.isActive);
		Assert.True(fresh.isActive);
		// Steps the engine for up to ten seconds of wall-clock time, in 10 ms sleeps, until
		// mission 31 expires.
		for (DateTime until = DateTime.Now.AddSeconds(10); fresh.isActive && DateTime.Now < until; Thread.Sleep(10))
			EngineHost.Step();
		// it comes back a day after this expiry
		Assert.InRange((fresh.willActivateAt - FSUtility.ConvertToLocalTime(FSSave.GetMission(31).expiredAt)).TotalHours, 23.9999, 24.0001);
		// expired once: inactive, out of the active list, saved; it no longer expires every frame
		Assert.Single(EngineHost.Log, line => line.Contains("Mission Expired - ID 30"));
		Assert.Empty(manager.activeMissions);
		Assert.False(world.messageNumberIndicator.activeSelf);
		FSMission saved = Saved(SavedData(), 30);
		Assert.True(saved.expired && !saved.active);
		saved = Saved(SavedData(), 31);
		// Mission 31's saved run lasted between two and three seconds, matching its two-second
		// limit.
		Assert.InRange((saved.expiredAt - saved.startedAt).TotalSeconds, 2, 3);

		// a day later (the saved expiry moved back) the next environment load brings it back
		FSSave.GetMission(30).expiredAt = DateTime.UtcNow.AddHours(-25);
		FSSave.Save();
		LoadEnvironment();
		Frames(1);

		Assert.True(timed.isActive && !timed.isComplete);
		Assert.Contains(timed, manager.activeMissions);
		Assert.True(world.messageNumberIndicator.activeSelf);
		Assert.Equal("1", world.messageNumberLabel.text);
		// the reset replaced the saved record, so it stays active after a reload
		saved = Saved(SavedData(), 30);
		Assert.True(saved.active && !saved.expired && !saved.completed);
		// Only the records for 30 and 31 exist, so the reset replaced 30's record instead of
		// adding a new one.
		Assert.Equal(2, FSSave.Data.missions.Count);

		// completed five hours after its record's last stamp, it comes back a day after the completion
		FSSave.GetMission(30).expiredAt = DateTime.UtcNow.AddHours(-5);
		// 1000 fans meet mission 30's threshold of 1000 at once.
		FSSave.GetCoach().CollectFans(1000);
		Assert.True(timed.isComplete);
		Assert.InRange((timed.willActivateAt - DateTime.Now).TotalHours, 23.9, 24);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- job 5 ----

	/// <summary>The GUI scene for browsing: the world menu and the mission menu with its tabs, counters and item prefab.</summary>
	void BuildMenus()
	{
		GameObject root = new GameObject("GUI");
		GameObject prefab = new GameObject("MissionItem");
		prefab.SetActive(false);
		MissionDisplayItem item = prefab.AddComponent<MissionDisplayItem>();
		prefab.AddComponent<UIDragCamera>();
		item.missionName = Label("Name", prefab.transform);
		item.description = Label("Text", prefab.transform);
		item.checkMark = Build<UISprite>("Check", prefab.transform);
		item.bgSprite = Build<UISprite>("Background", prefab.transform);
		item.progressBar = Build<UIFilledSprite>("Progress", prefab.transform);
		menu = Build<MenuMissions>("MenuMissions", root.transform, delegate (MenuMissions m) {
			m.cam = Build<Camera>("Cam", m.transform);
			m.tCam = Build<Camera>("ListCam", m.transform);
			m.missionsPanel = Obj(m.transform, "Panel");
			m.missionTabParent = Obj(m.transform, "TabParent");
			// There is one tab per MissionType name in enum order, so (int)type indexes a type's
			// tab, as the recruit checks below do.
			m.missionTabs = Enum.GetNames(typeof(Mission.MissionType)).Select(n => Obj(m.missionsPanel.transform, n)).ToArray();
			m.categoryTabs = Obj(m.missionsPanel.transform, "Categories");
			m.clickTag = Obj(m.transform, "ClickTag");
			m.scrollIndicator = Build<ScrollIndicator>("Scroll", m.transform);
			m.backButton = Obj(m.transform, "Back");
			m.subMenuTitle = Label("Title", m.transform);
			m.hideTransform = Obj(m.transform, "Hide").transform;
			m.showTransform = Obj(m.transform, "Show").transform;
			m.missionPrefab = prefab;
			m.missionHeight = 100;
			// The City counter covers CITY_BUILD and HARVEST, so active missions 40 and 41 give
			// "2". The Scouting counter covers recruit mission 42 and shows "1".
			Number(m, "City", Mission.MissionType.CITY_BUILD, Mission.MissionType.HARVEST);
			Number(m, "Scouting", Mission.MissionType.RECRUIT);
			Number(m, "All");
		});
		world = Build<MenuWorld>("MenuWorld", root.transform);
	}

	static void Number(MenuMissions m, string name, params Mission.MissionType[] types)
	{
		Build<MissionNumber>(name, m.categoryTabs.transform, delegate (MissionNumber n) {
			n.types = types;
			n.numberLabel = Label("Count", n.transform);
		});
	}

	static UILabel NumberLabel(string name)
	{
		// Finds a counter by object name among every MissionNumber in the scene; First fails the
		// test if the name is absent.
		return UnityEngine.Object.FindObjectsOfType<MissionNumber>().First(n => n.name == name).numberLabel;
	}

	[Fact]
	public void MissionMenu_ShowsCountsPerType_AndTabItemsWithProgress()
	{
		Mission_CityBuild build = null;
		Mission_Recruit recruit = null;
		Boot(delegate {
			build = AddMission<Mission_CityBuild>(40, delegate (Mission_CityBuild m) {
				m.isActive = true;
				m.missionTitle = "BUILD FOUR";
				m.missionText = "Build four buildings.";
				m.threshold = new[] { 4 };
				m.types = new Building.BuildingType[0];
			});
			AddMission<Mission_Harvest>(41, m => { m.isActive = true; m.threshold = 100; });
			recruit = AddMission<Mission_Recruit>(42, m => { m.isActive = true; m.threshold = 2; });
			AddMission<Mission_Dummy>(43);
		}, BuildMenus);
		// One build event gives mission 40 one of its four, and one recruit event gives mission 42
		// one of its two.
		manager.SendMissionEvent(Mission.MissionType.CITY_BUILD, House());
		manager.SendMissionEvent(Mission.MissionType.RECRUIT, null);

		Send(world, "PressedMissions");
		Assert.True(menu.missionsPanel.activeInHierarchy);
		Assert.Equal("2", NumberLabel("City").text);
		Assert.Equal("1", NumberLabel("Scouting").text);
		Assert.Equal("4", NumberLabel("All").text);
		Assert.Equal(1, manager.GetMissionCountCategory(Mission.MissionType.RECRUIT));

		Send(menu, "OpenTab", 0);
		Assert.Equal("COMMUNITY", menu.subMenuTitle.text);
		Assert.True(menu.missionTabs[0].activeInHierarchy && !menu.missionTabs[(int)Mission.MissionType.RECRUIT].activeInHierarchy);
		MissionDisplayItem shown = menu.missionTabs[0].GetComponentsInChildren<MissionDisplayItem>().Single();
		Assert.Same(build, shown.MyMission);
		Assert.Equal("BUILD FOUR", shown.missionName.text);
		Assert.Equal("Build four buildings.", shown.description.text);
		Assert.False(shown.checkMark.enabled);
		// One of four buildings gives 0.25.
		Assert.Equal(0.25f, shown.progressBar.fillAmount);
		// The recruit tab is inactive, so the search passes true to include inactive children.
		MissionDisplayItem recruitItem = menu.missionTabs[(int)Mission.MissionType.RECRUIT].GetComponentsInChildren<MissionDisplayItem>(true).Single();
		// One of two recruits gives 0.5.
		Assert.Equal(0.5f, recruitItem.progressBar.fillAmount);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- faults mended ----

	[Fact]
	public void CompleteMission_CompletesGameplayMissionAndComposite()
	{
		FSSave.Load();
		FSMission saved = Record(16, true, false);
		// The saved progress already holds one win, so a single further win reaches the threshold
		// of 2.
		saved.progress = new object[] { 1 };
		GameplayMission gameplay = null;
		Mission_Composite composite = null;
		Boot(delegate {
			gameplay = AddMission<GameplayMission>(16, m => { m.types = new[] { GameplayMission.MinigameType.STARS }; m.threshold = new[] { 2 }; });
			// With no sub-missions, the composite can complete only through the override message.
			composite = AddMission<Mission_Composite>(17, m => { m.isActive = true; m.subMissions = new Mission[0]; });
		});
		// the saved record makes the gameplay mission active again
		Assert.Contains(gameplay, manager.activeMissions);

		// as PlayerStatTranslator reports a won Stars game
		manager.SendMissionMessage("MinigameWon", GameplayMission.MinigameType.STARS);
		Assert.True(gameplay.isComplete);
		// as a button overriding the composite's sub-missions would
		Send(composite, "Override_CompleteMission");
		Assert.True(composite.isComplete);
		// Both missions have completed, so none remains active.
		Assert.Empty(manager.activeMissions);
		FSData data = SavedData();
		Assert.True(Saved(data, 16).completed && Saved(data, 17).completed);
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>A house placed on a lot of the city, in the given state.</summary>
	static Building Placed(int lot, Building.BuildingState state)
	{
		// Make builds an active object, unlike Prefab, so the house is present in the scene when
		// missions count existing buildings.
		Building b = Make<Building>("Lot " + lot);
		b.isHouse = true;
		b.SetData(1, lot, DateTime.Now, DateTime.Now, false, state);
		return b;
	}

	[Fact]
	public void UnlockedRepairMissions_CreditRepairsAlreadyMade_AndLocationMissionsCountPlacements()
	{
		Mission_Repair anyHouse = null, byType = null, byLot = null;
		Mission_Demolish demolish = null;
		Mission_Upgrade upgrade = null;
		Building.BuildingType[] none = new Building.BuildingType[0];
		Boot(delegate {
			anyHouse = AddMission<Mission_Repair>(51, m => { m.anyHouse = true; m.types = none; m.threshold = new[] { 3 }; });
			byType = AddMission<Mission_Repair>(52, m => { m.types = new[] { Building.BuildingType.MISC }; m.threshold = new[] { 2 }; });
			byLot = AddMission<Mission_Repair>(53, m => { m.locationBased = true; m.types = none; m.threshold = new[] { 7, 8 }; });
			// Completing mission 50 unlocks the three repair missions after the houses below are
			// placed, so their first counts include repairs already made.
			AddMission<Mission_Recruit>(50, m => { m.isActive = true; m.threshold = 1; m.unlock_Mission = new Mission[] { anyHouse, byType, byLot }; });
			demolish = AddMission<Mission_Demolish>(54, m => { m.isActive = true; m.locationBased = true; m.types = none; m.threshold = new[] { 0, 9 }; });
			upgrade = AddMission<Mission_Upgrade>(55, m => { m.isActive = true; m.locationBased = true; m.types = none; m.threshold = new[] { 7, 8 }; });
		});
		Manager_Game.CurrentGameMode = Manager_Game.GameMode.ENVIRONMENT;
		// two houses already repaired, the one on lot 8 still in disrepair
		Building repaired = Placed(7, Building.BuildingState.DEFAULT);
		Placed(6, Building.BuildingState.DEFAULT);
		Placed(8, Building.BuildingState.DISREPAIR);

		manager.SendMissionEvent(Mission.MissionType.RECRUIT, null);

		// Two repaired houses of the three required.
		Assert.Equal("2 OF 3 BUILDINGS REPAIRED", anyHouse.GetProgressString());
		Assert.Equal("1 OF 2 BUILDINGS REPAIRED", byType.GetProgressString());
		Assert.False(byLot.isComplete);
		// Of lots 7 and 8, only lot 7 is repaired.
		Assert.Equal("1 OF 2 BUILDINGS REPAIRED", byLot.GetProgressString());
		// Lot 0 is one of mission 54's two lots, 0 and 9.
		manager.SendMissionEvent(Mission.MissionType.DEMOLISH, Placed(0, Building.BuildingState.DEFAULT));
		Assert.Equal("1 OF 2 BUILDINGS DESTROYED", demolish.GetProgressString());
		// The repaired house sits on lot 7, one of mission 55's two lots.
		manager.SendMissionEvent(Mission.MissionType.CITY_UPGRADE, repaired);
		Assert.Equal("1 OF 2 BUILDINGS UPGRADED", upgrade.GetProgressString());
		Assert.Empty(EngineHost.Errors);
	}
}
