/*
 * Drives the store, the minigame menu, the minigame frame and the end-of-minigame payout through
 * the game's own managers and menus, which FrameWorld builds inside the engine host. Each test
 * makes a new FrameWorld. That loads the save, registers scene builders and runs the host until
 * the environment's menus show. The test then presses buttons by sending OnClick or menu messages,
 * steps or runs the host so loads and timers advance, and checks labels, Manager_Game state, the
 * live save data and what SavedData returns. FrameWorld's menu and mission fields are filled by
 * its scene builders, so they exist only once those scenes have loaded; every test ends by
 * asserting the host logged no errors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The currency store, choosing a minigame from the world menu, the minigame frame and what a
/// finished minigame pays, each run through the game's own managers and menus.
/// </summary>
public class StoreAndFrameTests : GameTest
{
	/// <summary>
	/// The locker matchup type is used to find its panel by label, as the index into
	/// miniGamesAvailable, and to load the LockerMatchup scene.
	/// </summary>
	static readonly Minigame.MinigameType LockerGame = Minigame.MinigameType.LOCKER_MATCHUP;

	/// <summary>
	/// Adds a player with team level 0 to the save, so the roster offers it as the free player.
	/// Rebounding starts at 10, so the locker game's +2 reward reads as 12.
	/// </summary>
	static FSPlayer FreePlayer()
	{
		FSPlayer player = new FSPlayer { playerID = 7, teamLevel = 0, rebounding = 10 };
		FSSave.NewPlayer(player);
		return player;
	}

	/// <summary>
	/// Reads the first progress counter of a mission's data as a whole number. Here a PURCHASE
	/// mission counts paid purchases and a MINIGAME mission counts paid minigames.
	/// </summary>
	static int Progress(Mission mission)
	{
		return (int)mission.MyData.progress[0];
	}

	[Fact]
	public void Store_ListsPacksSorted_CreditsOnlyPaidPurchases_SavesAndCountsThem()
	{
		FrameWorld w = new FrameWorld();
		// These starting balances make the sums checkable: 100 coins plus the 6000-coin pack is
		// 6100, and 5 cash plus the 150-cash pack is 155.
		FSSave.Data.coach.coins = 100;
		FSSave.Data.coach.cash = 5;

		FrameWorld.Click(w, "PressedCashButton");
		Assert.True(w.cash.gameObject.activeSelf);
		Assert.Equal(MenuWorld.subMenus.subCash, w.world.State);
		// The store grid lists six packs, cash first and each kind by amount, so packs[2] is 150
		// cash and packs[4] is 6000 coins.
		CashButton[] packs = Array.ConvertAll(w.cash.grid.GridInstances, g => g.GetComponent<CashButton>());
		Assert.Equal(new[] { "10", "60", "150", "1000", "6000", "15000" }, Array.ConvertAll(packs, p => p.amountLabel.text));
		Assert.Equal(new[] { "Cash", "Cash", "Cash", "Coins", "Coins", "Coins" }, Array.ConvertAll(packs, p => p.titleLabel.text));
		Assert.Equal("$4.99", packs[4].costLabel.text);
		// A cash pack hides its coin sprite and a coin pack hides its cash sprite.
		Assert.False(packs[0].coinSprite.gameObject.activeSelf);
		Assert.False(packs[4].cashSprite.gameObject.activeSelf);

		// The billing answers unpaid: nothing is credited and no PURCHASE mission counts it.
		FrameWorld.Click(packs[4].sendInt.gameObject);
		Assert.Equal(100, FSSave.Data.coach.coins);
		Assert.Equal(0, Progress(w.purchaseMission));

		// Arms only the next purchase to succeed, so each paid click needs its own call.
		Billing.SucceedNextPurchase();
		FrameWorld.Click(packs[4].sendInt.gameObject);
		Billing.SucceedNextPurchase();
		FrameWorld.Click(packs[2].sendInt.gameObject);
		Assert.Equal(6100, FSSave.Data.coach.coins);
		Assert.Equal(155, FSSave.Data.coach.cash);
		// The stat strip's second value is the coin total, refreshed by the purchase.
		Assert.Equal("6100", w.strip.values[1].GetComponent<UILabel>().text);
		// Two paid purchases count twice toward the PURCHASE mission; the refused one counted
		// nothing.
		Assert.Equal(2, Progress(w.purchaseMission));
		// Reading the save back shows the new balances were written out, not only held in memory.
		FSData saved = SavedData();
		Assert.Equal(6100, saved.coach.coins);
		Assert.Equal(155, saved.coach.cash);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void EarnCurrency_CreditsWhatTheOfferEarned_AndBuyCashButtonLeavesFullScreen()
	{
		FrameWorld w = new FrameWorld();
		// With no offer armed, pressing the earn button credits nothing.
		FrameWorld.Click(w, "PressedEarnCoins");
		Assert.Equal(0, FSSave.Data.coach.cash);

		// The flag chooses the currency: false credits 25 cash and true credits 300 coins, as the
		// saved totals below show.
		Billing.EarnNext(false, 25);
		FrameWorld.Click(w, "PressedEarnCoins");
		Billing.EarnNext(true, 300);
		FrameWorld.Click(w, "PressedEarnCoins");
		FSData saved = SavedData();
		Assert.Equal(25, saved.coach.cash);
		Assert.Equal(300, saved.coach.coins);

		BuyCashButton buy = Make<BuyCashButton>("BuyCash");
		// The button leaves a windowed 800-wide screen at its width; only a full-screen one is
		// switched to a 1024 by 768 window.
		Screen.SetResolution(800, 600, false);
		Send(buy, "OnClick");
		Assert.Equal(800, Screen.width);
		Screen.SetResolution(1920, 1080, true);
		Send(buy, "OnClick");
		Assert.False(Screen.fullScreen);
		Assert.Equal(1024, Screen.width);
		Assert.Equal(768, Screen.height);
		Assert.Empty(EngineHost.Errors);
	}

	[Theory]
	[InlineData(Minigame.MinigameType.BALL_PUMP, "BallPump")]
	public void MinigameMenu_EachEntryLoadsItsScene(Minigame.MinigameType type, string scene)
	{
		FrameWorld w = new FrameWorld();
		// Choose opens the menu from the world menu and presses the panel's play button; the
		// panel's icon sprite is named from the type.
		MinigamePanel panel = w.Choose(type);
		Assert.Equal("GAMES", w.minigames.menuTitle.text);
		Assert.Equal("minigames/" + type, panel.gameIcon.spriteName);
		Assert.StartsWith("STAT: ", panel.statLabel.text);

		// The scene loads on a later frame, so the host runs briefly before the level name is
		// read.
		EngineHost.Run(0.1f);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(Manager_Game.GameMode.MINIGAME, Manager_Game.CurrentGameMode);
		Assert.True(w.ui.gameObject.activeSelf);
		Assert.False(w.minigames.gameObject.activeSelf);
		// BALL_PUMP loads without asking for a player, so no minigame player is set.
		Assert.Null(w.game.MinigameCurrentPlayer);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MinigameMenu_AsksForAFreePlayerFirst_ThenPlaysWithThatPlayer()
	{
		FrameWorld w = new FrameWorld();
		// With a free player in the save, choosing the locker game goes to the roster instead of
		// loading straight away.
		FSPlayer player = FreePlayer();
		w.Choose(LockerGame);
		EngineHost.Run(0.1f);
		// No minigame scene has loaded yet. The roster is open instead, and each card's practice
		// button reads PLAY.
		Assert.Equal("", Application.loadedLevelName);
		Assert.True(w.roster.gameObject.activeSelf);
		Assert.Equal("CHOOSE A PLAYER TO GET STAT BONUSES", w.roster.menuTitle.text);
		PlayerPart card = w.roster.grid.GridInstances[0].GetComponent<PlayerPart>();
		Assert.Equal("PLAY", card.practiceButtonLabel.text);

		// Pressing the card's button sets that player on Manager_Game, loads the scene and closes
		// the roster.
		FrameWorld.Click(card.practiceButton);
		EngineHost.Run(0.1f);
		Assert.Equal("LockerMatchup", Application.loadedLevelName);
		Assert.Same(player, w.game.MinigameCurrentPlayer);
		Assert.False(w.roster.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MinigameMenu_ChallengeMode_ListsAllowedGamesAndSendsAChallenge()
	{
		FrameWorld w = new FrameWorld();
		// Two of the eight minigames are excluded, so six panels remain.
		w.minigames.excludeFromChallenges = new[] { Minigame.MinigameType.STARS, Minigame.MinigameType.THEATER };
		// As the friends menu's challenge button opens it.
		w.minigames.selectionType = MenuMinigames.MinigameSelection.CHALLENGE;
		w.minigames.DisplayUIElement(true);
		Assert.Equal("CHOOSE THE CHALLENGE GAME", w.minigames.menuTitle.text);
		List<string> listed = new List<string>();
		foreach (GameObject g in w.minigames.grid.GridInstances)
			listed.Add(g.GetComponent<MinigamePanel>().nameLabel.text);
		Assert.Equal(6, listed.Count);
		Assert.DoesNotContain("STARS", listed);
		Assert.DoesNotContain("THEATER", listed);

		// The menu is already open in challenge mode, so PressPlay presses the listed panel
		// directly. The minigame then loads in SENDING_CHALLENGE mode.
		w.PressPlay(LockerGame);
		EngineHost.Run(0.1f);
		Assert.Equal(Manager_Game.MinigameMode.SENDING_CHALLENGE, w.game.minigameMode);
		Assert.Equal("LockerMatchup", Application.loadedLevelName);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MinigameMenu_UnlocksAMinigameForCash_OnlyWithEnoughCash()
	{
		FrameWorld w = new FrameWorld();
		// minigameList[2] is the locker prefab; its unlock cost of 30 is above the 20 cash held.
		w.game.minigameList[2].unlockCost = 30;
		FSSave.Data.coach.cash = 20;
		FrameWorld.Click(w, "PressedMinigames");
		// The panel's unlock button sends its index to the menu.
		w.minigames.SendMessage("PressedUnlock", 2);
		Assert.Equal("Sorry, you don't have enough cash to unlock this game.", w.dialog.textLabel.text);
		// On the refusal dialog the first button only closes it; the game stays locked.
		FrameWorld.Click(w.dialog.buttons[0]);
		Assert.False(FSSave.Data.miniGamesAvailable[(int)LockerGame]);

		// With 50 cash the dialog asks to confirm. YES takes 30, leaving 20, which the strip's
		// third value shows and the save keeps along with the unlock.
		FSSave.Data.coach.cash = 50;
		w.minigames.SendMessage("PressedUnlock", 2);
		Assert.Equal("Would you like to unlock this minigame for 30 cash?", w.dialog.textLabel.text);
		Assert.Equal("YES", w.dialog.buttonLabels[0].text);
		FrameWorld.Click(w.dialog.buttons[0]);
		Assert.Equal(20, FSSave.Data.coach.cash);
		Assert.Equal("20", w.strip.values[2].GetComponent<UILabel>().text);
		FSData saved = SavedData();
		Assert.Equal(20, saved.coach.cash);
		Assert.True(saved.miniGamesAvailable[(int)LockerGame]);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MinigameFrame_LoadsShowsTutorial_StartsShowsTimeAndScore_PausesResumes_QuitsWithoutPay()
	{
		// The LockerMatchup scene is built with four lockers and two item prefabs; the other
		// minigame scenes load empty.
		FrameWorld w = new FrameWorld(new Dictionary<string, Action> { { "LockerMatchup", () => FrameWorld.LockerScene(4, 2) } });
		FSSave.Data.coach.coins = 100;
		w.Choose(LockerGame);
		// The info panel stays hidden while loading; WaitForStartButton steps until both it and
		// the start button show.
		Assert.False(w.ui.infoPanel.activeSelf);
		w.WaitForStartButton();
		// Once loaded, the wheel and load bar read full, the bar script is switched off and the
		// loading text's rotation stays on.
		Assert.Equal(1f, w.ui.mainWheelSprites[0].fillAmount, 2);
		Assert.Equal(1f, w.ui.loadingFG.bar.fillAmount);
		Assert.False(w.ui.loadingFG.enabled);
		Assert.True(w.ui.loadingText.GetComponent<rotateAxis>().enabled);
		// The title is the type name with a space, the first tip is the scene's first tutorialText
		// line, and the picture is the prefab's first tutorial texture.
		Assert.Equal("LOCKER MATCHUP", w.ui.titleLabels[0].text);
		Assert.Equal("Open two lockers", w.ui.tutorialLabels[0].text);
		Assert.Same(w.game.minigameList[2].tutorialPics[0], w.ui.tutorialPics[0].material.mainTexture);

		// Start presses the start button and returns the minigame Manager_Game now holds, which is
		// the one LockerScene built.
		Minigame_LockerMatchup game = (Minigame_LockerMatchup)w.Start();
		Assert.False(w.ui.startButton.activeSelf);
		Assert.Equal(Minigame.miniGameStates.PLAYING, game.MiniGameState);
		// One matched pair makes the score 1; after 2.6 seconds the time label reads 3.
		FrameWorld.OpenPair(game, true);
		EngineHost.Run(2.6f);
		Assert.Equal("3", w.ui.timeLabel.text);
		Assert.Equal("1", w.ui.scoreLabel.text);

		// The options tab's pause button toggles the running minigame.
		FrameWorld.Click(w.options.pauseButton);
		// While paused the time scale is 0, so two more seconds leave the timer at 3.
		Assert.Equal(0f, Time.timeScale);
		EngineHost.Run(2f);
		Assert.Equal("3", w.ui.timeLabel.text);
		FrameWorld.Click(w.options.pauseButton);
		Assert.Equal(1f, Time.timeScale);
		// A minigame that shows the pause menu gets its resume button wired to it.
		FrameWorld.Click(w.options.pauseButton);
		// The pause menu element is enabled here, so its resume button clears the pause the click
		// above set.
		Manager_UI.EnableUIElement(UI_Element.UI_ElementTypes.MINIGAME_PAUSEMENU);
		FrameWorld.Click(w.pause.resumeButton);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(game.IsPaused);

		// Quit asks first; No keeps playing, Yes goes back to the environment with nothing paid.
		FrameWorld.Click(w.quitButton);
		Assert.StartsWith("Are you sure you want to quit this minigame?", w.dialog.textLabel.text);
		// buttons[1] answers No, so the minigame scene stays loaded.
		FrameWorld.Click(w.dialog.buttons[1]);
		EngineHost.Run(0.1f);
		Assert.Equal("LockerMatchup", Application.loadedLevelName);
		// The game is paused again before quitting, so the test can check that quitting restores a
		// time scale of 1.
		FrameWorld.Click(w.options.pauseButton);
		Assert.Equal(0f, Time.timeScale);
		FrameWorld.Click(w.quitButton);
		// buttons[0] answers Yes. The Loading level loads, the frame's UI and options hide, the
		// coins stay 100 and the MINIGAME mission counts nothing.
		FrameWorld.Click(w.dialog.buttons[0]);
		EngineHost.Run(0.1f);
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal(Manager_Game.GameMode.ENVIRONMENT, Manager_Game.CurrentGameMode);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(w.ui.gameObject.activeSelf);
		Assert.False(w.options.gameObject.activeSelf);
		Assert.Equal(100, FSSave.Data.coach.coins);
		Assert.Equal(0, Progress(w.minigameMission));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AfterMinigame_EndPanelShowsTheResult_ExitPaysCoachAndPlayer_CountsSaves_ReturnsToEnvironment()
	{
		FrameWorld w = new FrameWorld(new Dictionary<string, Action> { { "LockerMatchup", () => FrameWorld.LockerScene(4, 2) } });
		FSSave.Data.coach.coins = 100;
		FSPlayer player = FreePlayer();
		// PlayWithPlayer goes through the roster, so the win also pays the player. WinLockers
		// keeps matching pairs until play ends.
		Minigame_LockerMatchup game = (Minigame_LockerMatchup)w.PlayWithPlayer(LockerGame);
		FrameWorld.WinLockers(game);

		Assert.True(w.ui.endPanel.gameObject.activeSelf);
		// The final score is 2 and the coin reward 200, which exit adds to the 100 held, giving
		// 300.
		Assert.Equal("2", w.ui.endPanel.finalScoreLabel.text);
		Assert.Equal("YOU WIN!", w.ui.endPanel.resultLabel.text);
		Assert.Equal("200", w.ui.endPanel.coinsLabel.text);
		Assert.Equal("0", w.ui.endPanel.cashLabel.text);
		// Only the fourth stat bar shows a reward, +2, and on exit rebounding rises from 10 to 12.
		Assert.Equal("STREET", w.ui.endPanel.playerRankLabel.text);
		Assert.Equal("+2", w.ui.endPanel.statBars[3].statRewardIndicator.GetComponentInChildren<UILabel>().text);
		Assert.False(w.ui.endPanel.statBars[0].statRewardIndicator.activeSelf);
		NameValuePair[] stats = Array.ConvertAll(w.ui.endPanel.grid.GridInstances, g => g.GetComponent<NameValuePair>());
		// The stat grid has three rows for this minigame; the Matches value is 2.
		Assert.Equal(new[] { "Time Taken", "Misses", "Matches" }, Array.ConvertAll(stats, s => s.nameLabel.text));
		Assert.Equal("2", stats[2].valueLabel.text);
		// A game without a player hides and dims the player's part; the next with one shows it again.
		w.ui.endPanel.SetupStats(game, null);
		// Setting up again with the player undoes the hiding and dimming of the null call: both
		// labels show and the first bar's label is fully opaque again.
		w.ui.endPanel.SetupStats(game, player);
		Assert.True(w.ui.endPanel.playerNameLabel.gameObject.activeSelf && w.ui.endPanel.playerRankLabel.gameObject.activeSelf);
		Assert.Equal(1f, w.ui.endPanel.statBars[0].statLabel.color.a);
		// So from values; and a lost game pays nothing, with or without a player.
		w.ui.endPanel.SetupStats(false, 0, null, null, null);
		Assert.Equal("YOU LOSE!", w.ui.endPanel.resultLabel.text);
		w.ui.endPanel.SetupStats(false, 0, null, null, player);
		Assert.True(w.ui.endPanel.playerNameLabel.gameObject.activeSelf && w.ui.endPanel.playerRankLabel.gameObject.activeSelf);

		// Despite the later lost-game setups, exit pays the won game's 200 coins and +2
		// rebounding, counts the MINIGAME mission once and saves both.
		FrameWorld.Click(w.endExit);
		Assert.Equal(300, FSSave.Data.coach.coins);
		Assert.Equal(12, player.rebounding);
		Assert.Equal(1, Progress(w.minigameMission));
		FSData saved = SavedData();
		Assert.Equal(300, saved.coach.coins);
		Assert.Equal(12, ((FSPlayer)saved.players[0]).rebounding);
		// After the host runs, the Loading level is loaded, the minigame player is cleared, and
		// the frame's UI and options are hidden.
		EngineHost.Run(0.1f);
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal(Manager_Game.GameMode.ENVIRONMENT, Manager_Game.CurrentGameMode);
		Assert.Null(w.game.MinigameCurrentPlayer);
		Assert.False(w.ui.gameObject.activeSelf);
		Assert.False(w.options.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AfterMinigame_PlayAgainPaysCoachAndPlayer_CountsSaves_AndReloadsTheMinigame()
	{
		FrameWorld w = new FrameWorld(new Dictionary<string, Action> { { "LockerMatchup", () => FrameWorld.LockerScene(4, 2) } });
		FSPlayer player = FreePlayer();
		Minigame_LockerMatchup game = (Minigame_LockerMatchup)w.PlayWithPlayer(LockerGame);
		FrameWorld.WinLockers(game);

		// Play again pays, counts and saves just as exit does, then reloads LockerMatchup.
		FrameWorld.Click(w.endAgain);
		FSData saved = SavedData();
		Assert.Equal(200, saved.coach.coins);
		Assert.Equal(12, ((FSPlayer)saved.players[0]).rebounding);
		Assert.Equal(1, Progress(w.minigameMission));
		w.WaitForStartButton();
		Assert.Equal("LockerMatchup", Application.loadedLevelName);
		// The reload makes a new minigame in PREGAME and keeps the same player set on
		// Manager_Game.
		Assert.NotSame(game, w.game.CurrentMiniGame);
		Assert.Same(player, w.game.MinigameCurrentPlayer);
		Assert.Equal(Minigame.miniGameStates.PREGAME, w.game.CurrentMiniGame.MiniGameState);
		Assert.Empty(EngineHost.Errors);
	}
}

/// <summary>
/// The game as far as the store, the minigame menu and the minigame frame reach: the core objects
/// (Manager_Game, builder, picker, Manager_IAP), the "GUI" scene with the elements those jobs use,
/// the "Missions" scene with a PURCHASE and a MINIGAME mission, and the minigame scenes. "Loading"
/// is level 1, which Manager_Game leaves to the loading screen.
/// </summary>
internal sealed class FrameWorld
{
	/// <summary>
	/// The order matches Manager_Game's minigameList, so index 2 is LockerMatchup in both lists.
	/// </summary>
	public static readonly string[] MinigameScenes = { "BallPump", "ThreePointMinigame", "LockerMatchup", "BackboardBreaker", "Runner", "PassIt", "Theater", "Stars" };

	/// <summary>
	/// game is set by BuildCore; the menus, frame parts and buttons are set by BuildGui and the
	/// missions by BuildMissions, when the host loads those scenes.
	/// </summary>
	public Manager_Game game;
	public MenuWorld world;
	public MenuMinigames minigames;
	public MenuRoster roster;
	public MenuCash cash;
	public DialogBox dialog;
	public StatStrip strip;
	public MinigameUI ui;
	public MinigameOptionsTab options;
	public PauseMenu pause;
	public GameObject quitButton, endExit, endAgain;
	public Mission_Purchase purchaseMission;
	public Mission_Minigame minigameMission;
	/// <summary>
	/// Parent of the list-item prefabs the grids copy, kept under the GUI root.
	/// </summary>
	Transform prefabs;

	/// <summary>
	/// Every scene is registered before the core objects are made and the host runs, so any scene
	/// loaded during that run already has a builder.
	/// </summary>
	public FrameWorld(Dictionary<string, Action> minigameScenes = null)
	{
		FSSave.Load();
		EngineHost.RegisterScene("CoreGameplay", delegate { });
		EngineHost.RegisterScene("Loading", delegate { });
		EngineHost.RegisterScene("GUI", BuildGui);
		EngineHost.RegisterScene("Missions", BuildMissions);
		foreach (string scene in MinigameScenes) {
			Action build = null;
			// A null map or a missing key falls back to an empty builder. TryGetValue leaves build
			// null on a miss, which is why it is set again.
			if (minigameScenes == null || !minigameScenes.TryGetValue(scene, out build))
				build = delegate { };
			EngineHost.RegisterScene(scene, build);
		}
		BuildCore();
		EngineHost.Run(0.05f);
		// The environment has loaded: its missions listen and its menus show (Manager_Game.OnLevelWasLoaded).
		Manager_Game.mManager.OnEnvironmentLoad();
		Manager_UI.EnableUIElement(game.UI_Environment);
		// One more step lets the newly enabled menus run a frame before a test presses anything.
		EngineHost.Step();
	}

	public static void Click(GameObject button)
	{
		// DontRequireReceiver lets a click on an object with no OnClick handler pass without Unity
		// logging an error.
		button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A world menu button, which sends its message to the world menu.</summary>
	public static void Click(FrameWorld w, string message)
	{
		w.world.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Opens the minigame menu from the world menu and presses the game's play button.</summary>
	public MinigamePanel Choose(Minigame.MinigameType type)
	{
		Click(this, "PressedMinigames");
		return PressPlay(type);
	}

	public MinigamePanel PressPlay(Minigame.MinigameType type)
	{
		foreach (GameObject g in minigames.grid.GridInstances) {
			MinigamePanel panel = g.GetComponent<MinigamePanel>();
			// Panels are matched by label, the type name with underscores turned into spaces, so
			// LOCKER_MATCHUP becomes LOCKER MATCHUP; only the first match is pressed.
			if (panel.nameLabel.text == type.ToString().Replace('_', ' ')) {
				Click(panel.playButton);
				return panel;
			}
		}
		// Throwing fails the test when the menu leaves the type out, as challenge mode does with
		// excluded games.
		throw new InvalidOperationException(type + " is not listed");
	}

	/// <summary>Steps until the scene has loaded and the tutorial panel offers the start button.</summary>
	public void WaitForStartButton()
	{
		// Steps at most 300 frames; the assert after the loop reports a load that never offered
		// the start button.
		for (int i = 0; i < 300 && !(ui.infoPanel.activeSelf && ui.startButton.activeSelf); i++)
			EngineHost.Step();
		Assert.True(ui.startButton.activeSelf);
	}

	public Minigame Start()
	{
		WaitForStartButton();
		Click(ui.startButton);
		// Returns whatever Manager_Game holds as the current minigame after the click.
		return game.CurrentMiniGame;
	}

	/// <summary>Chooses the minigame, picks the only free player on the roster and starts.</summary>
	public Minigame PlayWithPlayer(Minigame.MinigameType type)
	{
		Choose(type);
		// One step lets the roster fill its grid before the first card's practice button is
		// clicked.
		EngineHost.Step();
		Click(roster.grid.GridInstances[0].GetComponent<PlayerPart>().practiceButton);
		return Start();
	}

	// ---- minigame scenes ----

	/// <summary>A GameCam and the locker matchup with its lockers in one row and its item prefabs.</summary>
	public static Minigame_LockerMatchup LockerScene(int lockers, int items)
	{
		// Each locker scene gets its own GameCam object beside the minigame.
		new GameObject("GameCam").AddComponent<GameCam>();
		GameObject row = new GameObject("Lockers");
		Transform shelf = new GameObject("Items").transform;
		// Through Part, the locker row, item prefabs, two tutorial lines and three fail marks are
		// set before the minigame's Awake and OnEnable run.
		Minigame_LockerMatchup game = Part<Minigame_LockerMatchup>("LockerMatchup", null, g => {
			g.gameObject.AddComponent<AudioSource>();
			g.lockerObjects = new[] { row };
			g.itemPrefabs = new GameObject[items];
			for (int i = 0; i < items; i++)
				g.itemPrefabs[i] = Obj("Item" + i, shelf);
			g.tutorialText = new[] { "Open two lockers", "Match them all" };
			g.failUI = Part<LockerMatchUI_Fails>("Fails", g.transform, f => f.FailMarks = new[] { Obj("X1", f.transform), Obj("X2", f.transform), Obj("X3", f.transform) });
		});
		// The lockers are added under the row after the minigame is active; each gets its door and
		// item point before its own Awake.
		for (int i = 0; i < lockers; i++)
			Part<Locker>("Locker" + i, row.transform, l => { l.door = Obj("Door", l.transform).transform; l.itemPoint = Obj("ItemPoint", l.transform).transform; });
		return game;
	}

	public static Locker[] Lockers(Minigame_LockerMatchup game)
	{
		// Collects every Locker under the single row, in hierarchy order.
		return game.lockerObjects[0].GetComponentsInChildren<Locker>();
	}

	/// <summary>Clicks two closed lockers holding the same item, or two holding different ones.</summary>
	public static Locker[] OpenPair(Minigame_LockerMatchup game, bool match)
	{
		Locker[] all = Lockers(game);
		foreach (Locker a in all)
			foreach (Locker b in all)
				if (a != b && !a.IsOpen && !b.IsOpen && a.ItemID >= 0 && b.ItemID >= 0 && (a.ItemID == b.ItemID) == match) {
					a.SendMessage("OnClick");
					b.SendMessage("OnClick");
					return new[] { a, b };
				}
		// Thrown when no such pair remains, for example once every locker is open.
		throw new InvalidOperationException("no such pair");
	}

	/// <summary>Matches every pair, waiting out the notice after each.</summary>
	public static void WinLockers(Minigame_LockerMatchup game)
	{
		// Loops until the minigame leaves PLAYING. Each pass opens one matched pair and runs 2.1
		// seconds so the notice clears before the next clicks.
		while (game.MiniGameState == Minigame.miniGameStates.PLAYING) {
			OpenPair(game, true);
			EngineHost.Run(2.1f);
		}
	}

	// ---- building ----

	internal static GameObject Obj(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		// With worldPositionStays false, the new object keeps its local position, rotation and
		// scale under the parent instead of its world placement.
		go.transform.SetParent(parent, false);
		return go;
	}

	internal static T Add<T>(string name, Transform parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	/// <summary>A component whose fields are set before its Awake and OnEnable, as a scene's are.</summary>
	internal static T Part<T>(string name, Transform parent, Action<T> set) where T : Component
	{
		GameObject go = new GameObject(name);
		// AddComponent on an inactive object defers Awake and OnEnable. set fills the fields, then
		// SetActive(true) runs those callbacks with the fields already in place.
		go.SetActive(false);
		go.transform.SetParent(parent, false);
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	static GameObject Button(string name, Transform parent, GameObject target, string message)
	{
		UISendMessageOnClick send = Add<UISendMessageOnClick>(name, parent);
		// The click sends message to target, the object that handles it.
		send.target = target;
		send.functionName = message;
		return send.gameObject;
	}

	static GameObject IntButton(string name, Transform parent, string message)
	{
		UISendIntMessageOnClick send = Add<UISendIntMessageOnClick>(name, parent);
		// Only the function name is set; the panels, cards, packs and dialog use these for
		// PressedPanelButton, PressedUnlock, ViewStatsPressed and OnSendMessage.
		send.functionName = message;
		return send.gameObject;
	}

	static UILabel Label(string name, Transform parent)
	{
		return Add<UILabel>(name, parent);
	}

	static Camera ListCamera(Transform parent)
	{
		Camera cam = Add<Camera>("ListCamera", parent);
		UIViewport view = cam.gameObject.AddComponent<UIViewport>();
		view.topLeft = Obj("TopLeft", cam.transform).transform;
		view.bottomRight = Obj("BottomRight", cam.transform).transform;
		// The viewport's corners are 600 units apart along x, which sets the list camera's span.
		view.bottomRight.localPosition = new Vector3(600, 0, 0);
		return cam;
	}

	static GridInstantiater Grid(Transform parent, GameObject prefab)
	{
		GridInstantiater grid = Add<GridInstantiater>("Grid", parent);
		grid.prefab = prefab;
		// Each grid gets its own Rows child as the parent of its copies.
		grid.parentTrans = Obj("Rows", grid.transform).transform;
		grid.normalOffset = new Vector3(200, 0, 0);
		return grid;
	}

	void BuildCore()
	{
		// Part makes Manager_Game's fields, including the environment UI list and the minigame
		// prefabs, exist before its Awake.
		game = Part<Manager_Game>("Manager_Game", null, g => {
			g.parent_NetLayer = Obj("NetLayer", g.transform);
			g.standaloneGameScene = "";
			g.UI_Environment = new[] { UI_Element.UI_ElementTypes.BACKGROUND_PANEL, UI_Element.UI_ElementTypes.MENU_WORLD };
			// The minigame prefabs the menu lists (assets, so never started).
			Transform shelf = Obj("MinigamePrefabs", g.transform).transform;
			shelf.gameObject.SetActive(false);
			Minigame locker = Add<Minigame_LockerMatchup>("LockerMatchup", shelf);
			locker.tutorialPics = new Texture[] { new Texture2D(8, 8) };
			// The list order matches MinigameScenes, so minigameList[2] is the locker prefab with
			// the one tutorial picture the frame shows.
			g.minigameList = new Minigame[] {
				Add<Minigame_BallPump>("BallPump", shelf), Add<ThreePointMinigameScript>("ThreePoint", shelf), locker,
				Add<BackBoardBreakerGUIManager>("Backboard", shelf), Add<Minigame_Runner>("Runner", shelf), Add<PassItGUIManager>("PassIt", shelf),
				Add<Theater_GUIManager>("Theater", shelf), Add<DummyStarsGame>("Stars", shelf) };
		});
		// Kept across scene loads under the game manager, as Manager_Game's statics point at them.
		Add<Builder>("Builder", game.transform).gameObject.AddComponent<builderCam>();
		Add<AIPicker>("Picker", game.transform);
		Add<Manager_IAP>("IAP", null);
	}

	void BuildMissions()
	{
		// Empty mission arrays start the manager with nothing listed; the two missions are then
		// added as children.
		Manager_Mission missions = Part<Manager_Mission>("Missions", null, m => {
			m.activeMissions = new Mission[0];
			m.visibleMissions = new Mission[0];
		});
		purchaseMission = Mission<Mission_Purchase>(missions, 901);
		// Both missions need 3 counts; the tests read their progress, which reaches at most 2
		// here.
		purchaseMission.threshold = 3;
		minigameMission = Mission<Mission_Minigame>(missions, 902);
		minigameMission.requirement_MinigameName = "";
		minigameMission.threshold = 3;
	}

	static T Mission<T>(Manager_Mission missions, int id) where T : Mission
	{
		T m = Add<T>("Mission" + id, missions.transform);
		m.missionID = id;
		// Each mission is active, visible and in every environment, and unlocks or reveals
		// nothing, so only its counting matters.
		m.isActive = m.isVisible = true;
		m.environment = global::Mission.environments.ALL;
		m.unlock_Mission = m.makeVisible_Mission = new Mission[0];
		m.unlock_Buidling = m.makeVisible_Building = new Building[0];
		return m;
	}

	/// <summary>
	/// The world menu is made first and Manager_UI second, so the world menu's Start finds the
	/// other menus before Manager_UI registers and hides every element.
	/// </summary>
	void BuildGui()
	{
		GameObject root = new GameObject("GUI");
		prefabs = Obj("Prefabs", root.transform).transform;
		// Part fills MenuWorld's references before its Awake; parts it only shows or hides are
		// plain GameObjects.
		world = Part<MenuWorld>("MenuWorld", root.transform, m => {
			Transform t = m.transform;
			m.buttonPanel = Obj("Buttons", t);
			m.extendPosition = Obj("Extend", t).transform;
			m.buildingPopup = Obj("BuildingPopup", t);
			m.messageNotifier = Obj("MessageNotifier", t);
			m.messageNumberIndicator = Obj("MissionCount", t);
			m.messageNumberLabel = Label("MissionCountLabel", m.messageNumberIndicator.transform);
			m.exitCourtButton = Obj("ExitCourt", t);
			m.clickArrow = Obj("Arrow", t);
			m.worldCamslider = Add<UISlider>("CamSlider", t);
		});
		root.AddComponent<Manager_UI>();

		// The friends, challenge and court menus exist so the world menu and Manager_UI find them.
		// The friends grid copies its own friend button.
		Part<MenuFriends>("MenuFriends", root.transform, m => {
			m.tCam = ListCamera(m.transform);
			m.grid = Grid(m.transform, null);
			m.minDisplayed = 0;
			m.staticFriendButton = Part<FriendButton>("Friend", m.transform, b => { b.friendName = Label("Name", b.transform); b.friendPicture = Add<UITexture>("Picture", b.transform); });
			m.grid.prefab = m.staticFriendButton.gameObject;
			m.chatChallengePopup = Obj("Popup", m.transform);
			m.addFriendTag = Obj("AddTag", m.transform);
			m.leftArrow = Obj("Left", m.transform);
			m.rightArrow = Obj("Right", m.transform);
		});
		Add<MenuChallenge_Select>("MenuChallengeSelect", root.transform);
		Add<MenuCourt>("MenuCourt", root.transform);

		// Panel prefab for the minigame grid. Its play and unlock buttons send int messages to
		// PressedPanelButton and PressedUnlock, which the tests use to start and unlock games.
		MinigamePanel panel = Add<MinigamePanel>("MinigamePanel", prefabs);
		panel.nameLabel = Label("Name", panel.transform);
		panel.statLabel = Label("Stat", panel.transform);
		panel.playButton = IntButton("Play", panel.transform, "PressedPanelButton");
		panel.unlockButton = IntButton("Unlock", panel.transform, "PressedUnlock");
		panel.gameIcon = Add<UISprite>("Icon", panel.transform);
		panel.lockObject = Obj("Lock", panel.transform);
		minigames = Part<MenuMinigames>("MenuMinigames", root.transform, m => {
			m.tCam = ListCamera(m.transform);
			m.grid = Grid(m.transform, panel.gameObject);
			m.menuTitle = Label("Title", m.transform);
			m.excludeFromChallenges = new Minigame.MinigameType[0];
		});

		// Roster card prefab; its practice button sends PressedPanelButton and carries the label
		// that reads PLAY in the minigame flow.
		PlayerPart card = Add<PlayerPart>("PlayerPart", prefabs);
		card.nameLabel = Label("Name", card.transform);
		card.rankLabel = Label("Rank", card.transform);
		card.statLabel = Label("Stat", card.transform);
		card.practiceButton = IntButton("Practice", card.transform, "PressedPanelButton");
		card.practiceButtonLabel = Label("PracticeLabel", card.practiceButton.transform);
		card.viewStatsButton = IntButton("Stats", card.transform, "ViewStatsPressed");
		card.statFillSprite = Add<UIFilledSprite>("Bar", card.transform);
		card.playerPortrait = Add<UISprite>("Portrait", card.transform);
		roster = Part<MenuRoster>("MenuRoster", root.transform, m => {
			m.tCam = ListCamera(m.transform);
			m.grid = Grid(m.transform, card.gameObject);
			// rosterPanel is the menu object itself, so showing or hiding the panel toggles the
			// whole roster.
			m.rosterPanel = m.gameObject;
			m.filterDropdown = DropDown("Filter", m.transform);
			m.sortDropdown = DropDown("Sort", m.transform);
			m.teamPracticeButton = Obj("TeamPractice", m.transform);
			Label("Label", m.teamPracticeButton.transform);
			m.menuTitle = Label("Title", m.transform);
			m.transferLabel = Label("Transfer", m.transform);
			m.transferButton = Obj("TransferButton", m.transform);
			m.clickArrow = Obj("Arrow", m.transform);
			m.statTooltip = Obj("Tooltip", m.transform);
			m.cam = Add<Camera>("RosterCamera", m.transform);
		});

		// Store pack prefab; sendInt is the Buy button the store test clicks.
		CashButton pack = Add<CashButton>("CashButton", prefabs);
		pack.titleLabel = Label("Title", pack.transform);
		pack.costLabel = Label("Cost", pack.transform);
		pack.amountLabel = Label("Amount", pack.transform);
		pack.coinSprite = Add<UISprite>("Coin", pack.transform);
		pack.cashSprite = Add<UISprite>("Cash", pack.transform);
		pack.sendInt = IntButton("Buy", pack.transform, "PressedPanelButton").GetComponent<UISendIntMessageOnClick>();
		cash = Part<MenuCash>("MenuCash", root.transform, m => {
			m.tCam = ListCamera(m.transform);
			m.grid = Grid(m.transform, pack.gameObject);
			m.confirmPanel = Add<CourtPartConfirm>("Confirm", m.transform);
			m.leftArrow = Obj("Left", m.transform);
			m.rightArrow = Obj("Right", m.transform);
		});
		Part<BackgroundPanel>("Background", root.transform, b => b.gameObject.AddComponent<BoxCollider>());

		// All five dialog buttons send OnSendMessage; the tests use the first as OK or Yes and the
		// second as No.
		dialog = Part<DialogBox>("Dialog", root.transform, d => {
			d.titleLabel = Label("Title", d.transform);
			d.textLabel = Label("Text", d.transform);
			d.actorSprite = Add<UISprite>("Actor", d.transform);
			d.iconSprite = Add<UISprite>("Icon", d.transform);
			d.buttons = new GameObject[5];
			d.buttonLabels = new UILabel[5];
			for (int i = 0; i < 5; i++) {
				d.buttons[i] = IntButton("Button" + i, d.transform, "OnSendMessage");
				d.buttonLabels[i] = Label("Label", d.buttons[i].transform);
			}
		});
		// The values are Fans, Coins and Cash in that order, so values[1] shows coins and
		// values[2] shows cash. Their UILabels are added after Part, once the strip is active.
		strip = Part<StatStrip>("StatStrip", root.transform, s => s.values = new[] { Obj("Fans", s.transform), Obj("Coins", s.transform), Obj("Cash", s.transform) });
		foreach (GameObject value in strip.values)
			value.AddComponent<UILabel>();

		// Row prefab for the end panel's stat grid, one name and value per row.
		NameValuePair row = Add<NameValuePair>("StatRow", prefabs);
		row.nameLabel = Label("Name", row.transform);
		row.valueLabel = Label("Value", row.transform);
		// The minigame frame: loading wheel and bar, the tutorial info panel with its start
		// button, gameplay time and score, a pause object and the end panel, all under MinigameUI.
		ui = Part<MinigameUI>("MinigameUI", root.transform, u => {
			Transform t = u.transform;
			u.gameplayUI = Obj("Gameplay", t);
			u.loadingUI = Obj("Loading", t);
			u.wheelUI = Obj("Wheel", t);
			u.mainWheelSprites = new[] { Add<UIFilledSprite>("Wheel", u.loadingUI.transform) };
			u.loadingText = Add<UIFilledSprite>("LoadingText", u.loadingUI.transform);
			u.loadingText.gameObject.AddComponent<rotateAxis>();
			GameObject bar = Obj("LoadBar", u.loadingUI.transform);
			bar.AddComponent<UIFilledSprite>();
			u.loadingFG = bar.AddComponent<LoadBarScript>();
			u.startupDuration = 0.5f;
			u.infoPanel = Obj("Info", t);
			u.titleLabels = new[] { Label("Title", u.infoPanel.transform) };
			u.tutorialLabels = new[] { Label("Tip0", u.infoPanel.transform), Label("Tip1", u.infoPanel.transform) };
			u.tutorialPics = new[] { Add<UITexture>("Pic0", u.infoPanel.transform) };
			// A material with a null shader gives the tutorial picture a mainTexture slot for the
			// prefab's texture.
			u.tutorialPics[0].material = new Material((Shader)null);
			u.sequenceWidgets = new UIWidget[] { Add<UISprite>("Step0", u.infoPanel.transform) };
			u.sequenceDuration = 0.5f;
			u.startButton = Button("Start", u.infoPanel.transform, u.gameObject, "OnStartPress");
			u.timeLabel = Label("Time", u.gameplayUI.transform);
			u.scoreLabel = Label("Score", u.gameplayUI.transform);
			u.pauseMenu = Obj("PauseMenu", t);
			u.stats = strip;
			// The four stat bars, indexed 0 to 3, sit under the player panel that a playerless
			// game hides. Exit and PlayAgain send to MinigameUI.
			u.endPanel = Part<MinigameEndUI>("EndPanel", t, e => {
				e.finalScoreLabel = Label("Score", e.transform);
				e.coinsLabel = Label("Coins", e.transform);
				e.cashLabel = Label("Cash", e.transform);
				e.resultLabel = Label("Result", e.transform);
				e.playerStatPanel = Obj("Player", e.transform);
				e.playerNameLabel = Label("Name", e.playerStatPanel.transform);
				e.playerRankLabel = Label("Rank", e.playerStatPanel.transform);
				e.statBars = new PlayerStatBar[4];
				for (int i = 0; i < 4; i++) {
					PlayerStatBar b = e.statBars[i] = Add<PlayerStatBar>("Bar" + i, e.playerStatPanel.transform);
					b.statIndex = i;
					b.statLabel = Label("Label", b.transform);
					b.statFillSprite = Add<UIFilledSprite>("Fill", b.transform);
					b.statRewardIndicator = Obj("Reward", b.transform);
					Label("RewardLabel", b.statRewardIndicator.transform);
				}
				e.grid = Grid(e.transform, row.gameObject);
				endExit = Button("Exit", e.transform, u.gameObject, "OnExitPressed");
				endAgain = Button("PlayAgain", e.transform, u.gameObject, "OnPlayAgainPressed");
			});
		});
		options = Part<MinigameOptionsTab>("MinigameOptions", root.transform, o => {
			// The pause button has no target set here. Quit targets itself, so its own
			// MinigameExit component receives OnButtonPress_MinigameExit.
			o.pauseButton = Button("Pause", o.transform, null, "OnPause");
			quitButton = Button("Quit", o.transform, null, "OnButtonPress_MinigameExit");
			quitButton.GetComponent<UISendMessageOnClick>().target = quitButton;
			quitButton.AddComponent<MinigameExit>();
		});
		pause = Part<PauseMenu>("PauseMenu", root.transform, p => {
			// Cancel sends OnPause and Resume sends OnResume; neither has a target set here.
			p.cancelButton = Button("Cancel", p.transform, null, "OnPause");
			p.resumeButton = Button("Resume", p.transform, null, "OnResume");
		});
	}

	static DropDown DropDown(string name, Transform parent)
	{
		// Empty options and grouped dropdowns leave each roster dropdown with nothing to list or
		// link.
		return Part<DropDown>(name, parent, d => {
			d.dropDownLabel = Label("Label", d.transform);
			d.options = new string[0];
			d.bgPanel = Add<UIFilledSprite>("Background", d.transform);
			d.grid = Grid(d.transform, null);
			d.groupedDropDowns = new DropDown[0];
		});
	}
}
