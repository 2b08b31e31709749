/*
 * Drives the game's start-up through a stepped engine host: it registers the scenes with a local
 * challenge server, loads the main menu, presses buttons by message and steps frames until a scene
 * and game mode appear. RunUntil is the shared stepping loop, and it records each distinct scene
 * name into scenesSeen so tests can compare whole load orders. The start helpers build on one
 * another in a fixed order: scenes and server first, then the main menu, then log-in and START.
 * Other tests drive the save round trip, the dialog queue, screens by type, notification timing,
 * the standalone transfer and the cheat chord directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 5: the save, the start-up flow, the dialogs and screens. The start path is the example's
/// (Scenes): the main menu, log in, START, the game scene with its managers, the Loading scene and
/// the environments.
/// </summary>
public class StartupTests : GameTest
{
	/// <summary>
	/// Set only by RegisterScenes; tests that never register scenes leave it null.
	/// </summary>
	ChallengeServer server;
	/// <summary>
	/// Kept across every RunUntil call in a test, so a test that checks a full load order clears it
	/// first, as Job04 and the restart test do.
	/// </summary>
	readonly List<string> scenesSeen = new List<string>();

	/// <summary>
	/// Stops the challenge server before the base teardown runs. The null check covers tests such
	/// as Job11 to Job14, which never start a server.
	/// </summary>
	public override void Dispose()
	{
		if (server != null)
			server.Dispose();
		base.Dispose();
	}

	// ---- the start path ----

	/// <summary>The start path's scenes and the challenge server they talk to.</summary>
	void RegisterScenes()
	{
		// The server starts before any scene loads so that the URL is already in the static field
		// when the managers read it.
		server = new ChallengeServer();
		Manager_Game.URL_challengeServer = server.Start();
		// Done after the URL is set, so scenes built from these registrations see the server's
		// address.
		Scenes.Register();
	}

	/// <summary>The start path; then the main menu opens.</summary>
	void Boot()
	{
		// Always registers the scenes before loading, because LoadLevel needs "MainMenu" to be
		// registered.
		RegisterScenes();
		Application.LoadLevel("MainMenu");
		Frames(2);
	}

	static void Press(GameObject button)
	{
		// Unity's SendMessage calls OnClick on each component of the button object, standing in
		// for a real click.
		button.SendMessage("OnClick");
	}

	static void Press(DialogBox dialog, int button)
	{
		// The index is a position in the dialog's buttons array, so 0 is the first button and 1
		// the second.
		Press(dialog.buttons[button]);
	}

	/// <summary>A save whose Street environment was seen, so a start goes straight to Street.</summary>
	static void SaveStreetSeen()
	{
		// Index 0 is Street. Job04 loads Environment.Street into the scene "HighSchool", and Job03
		// reads getLevelFirstSeen(0) after reaching it.
		WriteSaveFile(data => data.levelFirstSeen[0] = true);
	}

	/// <summary>Steps frames until done, noting each scene loaded; false if it never was.</summary>
	bool RunUntil(Func<bool> done)
	{
		// The condition is checked before each step, so a condition that is already true costs no
		// frames. At most 1500 frames pass before the loop gives up.
		for (int i = 0; i < 1500 && !done(); i++) {
			EngineHost.Step();
			// A scene is noted only when it differs from the last one noted. For example, ten
			// frames in Loading followed by HighSchool add just "Loading" and then "HighSchool".
			if (scenesSeen.Count == 0 || scenesSeen[scenesSeen.Count - 1] != Application.loadedLevelName)
				scenesSeen.Add(Application.loadedLevelName);
		}
		// Checked once more after the loop, so the result is true even when the last allowed step
		// is the one that met the condition.
		return done();
	}

	static bool InEnvironment(string scene)
	{
		// All four conditions must hold. The scene is loaded, the mode is ENVIRONMENT, the world
		// menu is registered and its object is active. The scene name alone is not enough, since
		// the scene can load before its managers set the mode or show the menu.
		return Application.loadedLevelName == scene && Manager_Game.CurrentGameMode == Manager_Game.GameMode.ENVIRONMENT
			&& Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD) != null && World.gameObject.activeSelf;
	}

	/// <summary>Logs in, presses START and runs until the Street environment shows its world menu.</summary>
	void StartCareer()
	{
		// Log-in must come first: Job01 shows that the start button's collider is enabled only
		// once signed in.
		Press(MainMenu.instance.facebook_login);
		Frames(1);
		Press(MainMenu.instance.startbutton);
		// The Street environment's scene is named "HighSchool". On failure, the message lists
		// every scene seen so far.
		Assert.True(RunUntil(() => InEnvironment("HighSchool")), "Street was not reached: " + string.Join(", ", scenesSeen));
		Frames(1);
	}

	void ToStreet()
	{
		SaveStreetSeen();
		Boot();
		StartCareer();
	}

	static T Element<T>(UI_Element.UI_ElementTypes type) where T : UI_Element
	{
		// Takes the first element registered for the type and casts it. A wrong type throws
		// InvalidCastException.
		return (T)Manager_UI.GetUIElement(type)[0];
	}

	static MenuWorld World { get { return Element<MenuWorld>(UI_Element.UI_ElementTypes.MENU_WORLD); } }
	static DialogBox Dialog { get { return Element<DialogBox>(UI_Element.UI_ElementTypes.DIALOG_VIEW); } }

	static bool Shown(UI_Element.UI_ElementTypes type)
	{
		// activeSelf reads only the object's own flag, so an element under an inactive parent
		// still counts as shown.
		return Manager_UI.GetUIElement(type)[0].gameObject.activeSelf;
	}

	/// <summary>A sender of dialogs, keeping the buttons it was told of.</summary>
	class Sender : Recieves_Callback
	{
		/// <summary>
		/// Records each button index in the order the callbacks arrive, which lets Job12 check
		/// which sender received which answer.
		/// </summary>
		public readonly List<int> choices = new List<int>();
		public override void OnCallback() { }
		public override void OnCallback(int playerChoice) { choices.Add(playerChoice); }
	}

	// ---- jobs ----

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Job01_MainMenuOpensWithVersionTitlesAndTheLoginOrStandalonePanel(bool alreadySignedIn)
	{
		// In the signed-in case, the log-in happens before the menu loads, so the menu opens
		// already in the signed-in state.
		if (alreadySignedIn)
			Facebook_EasyFB.login();
		RegisterScenes();
		Application.LoadLevel("MainMenu");
		Frames(1);
		// The name is set after the first frame and read after the next one. The test expects the
		// title label to pick up a change made after the menu starts.
		MainMenu.instance.standAloneGameName = "THREE POINT";
		Frames(1);

		MainMenu menu = MainMenu.instance;
		Assert.Equal("v" + Manager_Game.version, menu.versionNumber.text);
		Assert.Equal("THREE POINT", menu.titleLabels[0].text);
		// The two panels are opposites: the log-in button shows only when signed out, and the
		// standalone options and the start collider only when signed in.
		Assert.Equal(!alreadySignedIn, menu.facebook_login.activeSelf);
		Assert.Equal(alreadySignedIn, menu.standaloneOptions.activeSelf);
		Assert.Equal(alreadySignedIn, menu.startButton_Collider.enabled);
		Assert.Empty(EngineHost.Errors);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Job02_LogInFillsTheAccountKeepsTheSaveAndEnablesStart_ExceptAChosenOnesSave(bool chosen)
	{
		// The save starts with 7 coins so the test can tell a kept save from a wiped one.
		WriteSaveFile(data => data.coach.coins = 7);
		Facebook_EasyFB.PlayerId = "555";
		Facebook_EasyFB.PlayerName = "Pat Coach";
		Facebook_EasyFB.Friends.Add(new Facebook_EasyFB.Friend("777", "Sam Friend"));
		if (chosen)
			WipeSaveData.theChosenOnes = new string[] { "555" };
		Boot();

		Press(MainMenu.instance.facebook_login);
		Frames(1);

		MainMenu menu = MainMenu.instance;
		Assert.Equal("Pat Coach", menu.facebookInfo_Name.text);
		Assert.True(menu.startButton_Collider.enabled);
		Assert.Equal("START GAME", menu.startButton_Label.text);
		Assert.False(menu.facebook_login.activeSelf);
		Assert.True(menu.facebook_logout.activeSelf);
		FSData saved = SavedData();
		// The log-in writes the account id and the friend list into the save file, not just into
		// memory.
		Assert.Equal("555", saved.account.facebookId);
		Assert.Equal("777", saved.account.friends[0].xmppNode);
		Assert.Equal(chosen ? 0 : 7, FSSave.Data.coach.coins);
		Assert.Equal(chosen ? 0 : 7, saved.coach.coins);
		Assert.Empty(EngineHost.Errors);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Job03_StartRegistersEveryManagerThenPlaysTheIntroOnlyUntilStreetIsSeen(bool streetSeen)
	{
		// Without a Street-seen save, the start path goes through VideoScene, which the assertion
		// at the end checks.
		if (streetSeen)
			SaveStreetSeen();
		Boot();
		StartCareer();

		// Every manager's init flag must be set by the time Street shows its world menu.
		Assert.All(Manager_Game.managerInits, b => Assert.True(b));
		Assert.NotNull(Manager_Game.uiManager);
		Assert.NotNull(Manager_Game.mManager);
		Assert.NotNull(Manager_Game.pManager);
		Assert.NotNull(Manager_Game.facebookManager);
		Assert.NotNull(Manager_Game.challengeManager);
		// The purchase manager must be parented under the game manager's net layer object.
		Assert.Same(Manager_Game.instance.parent_NetLayer.transform, Manager_Game.iapManager.transform.parent);
		Assert.Equal(!streetSeen, scenesSeen.Contains("VideoScene"));
		// The first visit marks Street seen in the save, so the next start skips the intro.
		Assert.True(SavedData().getLevelFirstSeen(0));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Job04_EnvironmentLoadsThroughLoading_SaveReloaded_ManagersTold_DefaultOrSavedUISetShown()
	{
		ToStreet();
		// Checks the state after the first arrival at Street, before the reload below.
		Assert.True(Manager_Game.builder.enabled);
		Assert.NotNull(Manager_Game.mManager.currentEnvironmentMissions);
		foreach (UI_Element.UI_ElementTypes type in new[] { UI_Element.UI_ElementTypes.BACKGROUND_PANEL, UI_Element.UI_ElementTypes.MENU_WORLD, UI_Element.UI_ElementTypes.STAT_STRIP, UI_Element.UI_ElementTypes.MENU_FRIENDS })
			Assert.True(Shown(type), type + " hidden");
		Assert.False(Shown(UI_Element.UI_ElementTypes.DIALOG_VIEW));

		// The save file is what the environment loads; a change made since is dropped.
		FSSave.Data.coach.cash = 55;
		// Only this saved value, 55, reaches the file. Setting 1 afterwards changes memory alone,
		// so after the reload the environment shows 55.
		FSSave.Save();
		FSSave.Data.coach.cash = 1;
		// A UI set saved before leaving is the one shown again (here without the stat strip).
		Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.STAT_STRIP);
		// Turning everything off after disabling the stat strip leaves a saved set without it, as
		// Job13 shows with lastElementSet.
		Manager_UI.DeactivateAllUIElements();
		// As after a standalone court, which leaves the flag set: Street has no court manager.
		Manager_Game.instance.standaloneCourt = true;
		// Cleared so that scenesSeen holds only this reload's path. The expected list starts with
		// "HighSchool", because a step passes before the Loading scene replaces it.
		scenesSeen.Clear();
		Manager_Game.LoadEnvironment(Manager_Game.Environment.Street);
		Assert.True(RunUntil(() => InEnvironment("HighSchool")));

		// Loading an environment from inside one always passes through the Loading scene.
		Assert.Equal(new[] { "HighSchool", "Loading", "HighSchool" }, scenesSeen.ToArray());
		Assert.Equal(55, FSSave.Data.coach.cash);
		Assert.True(Shown(UI_Element.UI_ElementTypes.MENU_FRIENDS));
		Assert.False(Shown(UI_Element.UI_ElementTypes.STAT_STRIP));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Job05_SwitchEnvironmentThroughTheDialog_HighSchoolLoadsItsSceneCourtHS()
	{
		ToStreet();
		// Registered before the dialog opens so that the HighSchool environment's scene, Court_HS,
		// exists when the load reaches it.
		EngineHost.RegisterScene("Court_HS", Scenes.Environment);

		Manager_Game.instance.SendMessage("LoadEnvironmentDialog");
		Assert.True(Shown(UI_Element.UI_ElementTypes.DIALOG_VIEW));
		Assert.Equal("Which environment would you like to go to?", Dialog.textLabel.text);
		// The range keeps only the first four labels, so the check ignores any further buttons the
		// dialog has.
		Assert.Equal(new[] { "HighSchool", "College", "Professional", "Cancel" }, Array.ConvertAll(Dialog.buttonLabels, l => l.text)[..4]);
		// Button 0 is "HighSchool", which should set curLevel to 1 and mark level 1 seen in the
		// save file.
		Press(Dialog, 0);

		Assert.True(RunUntil(() => InEnvironment("Court_HS")), "scenes: " + string.Join(", ", scenesSeen));
		Assert.Equal(Manager_Game.Environment.HighSchool, Manager_Game.currentEnvironment);
		Assert.Equal(1, FSUtility.curLevel);
		Assert.True(SavedData().getLevelFirstSeen(1));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Job06_ReturnToMainMenu_NoStays_ReloadWarningLeavesAndClearsTheManagers()
	{
		ToStreet();

		World.SendMessage("PressedMainMenu");
		Assert.Equal("Are you sure you want to return to the main menu?", Dialog.textLabel.text);
		// Button 1 is the refusal, so after five frames the game must still be in Street with its
		// world menu.
		Press(Dialog, 1);
		Frames(5);
		Assert.True(InEnvironment("HighSchool"));

		// This warning offers a single RELOAD button. Button 1 is hidden, so there is no way to
		// stay.
		Manager_Game.instance.LoadMainMenuWarning();
		Assert.Equal("The save file has been updated on another device. You must reload the game", Dialog.textLabel.text);
		Assert.Equal("RELOAD", Dialog.buttonLabels[0].text);
		Assert.False(Dialog.buttons[1].activeSelf);
		Press(Dialog, 0);
		Assert.True(RunUntil(() => Application.loadedLevelName == "MainMenu"));
		Frames(1);

		// Compared with == rather than Assert.Null because Unity's overloaded equality reports
		// destroyed objects as null even though the reference still exists.
		Assert.True(Manager_Game.instance == null);
		// Every manager must register again; only the save is, as the main menu loaded it, and the
		// challenge manager, which the main menu holds too.
		for (int i = 0; i < Manager_Game.managerInits.Length; i++)
			Assert.Equal(i == (int)Manager_Game.ManagerType.SERVER || i == (int)Manager_Game.ManagerType.CHALLANGE, Manager_Game.managerInits[i]);
		// The main menu's own singleton must be back once the game manager is gone.
		Assert.NotNull(MainMenu.instance);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Job07_TrophyRoomShowsTheUnlockedTrophies_UnlockingSaves()
	{
		SaveStreetSeen();
		Boot();
		// The trophy room scene builds two multi-tier trophies. The builder trophy lists
		// BUILDER_LV_01, which is unlocked below; the mogul trophy lists only MOGUL_LV_00, which
		// is still locked when the room opens.
		EngineHost.RegisterScene("TrophyRoom", delegate {
			Trophy_MultiTier builder = new GameObject("BuilderTrophy").AddComponent<Trophy_MultiTier>();
			builder.IDs = new[] { Manager_Trophy.TrophyIDs.BUILDER_LV_00, Manager_Trophy.TrophyIDs.BUILDER_LV_01 };
			builder.trophyMaterials = new Material[0];
			Trophy_MultiTier mogul = new GameObject("MogulTrophy").AddComponent<Trophy_MultiTier>();
			mogul.IDs = new[] { Manager_Trophy.TrophyIDs.MOGUL_LV_00 };
			mogul.trophyMaterials = new Material[0];
		});
		// The GUI scene is registered again with a TrophyRoomUI added beside the standard
		// interface.
		EngineHost.RegisterScene("GUI", delegate {
			Scenes.Gui();
			Child<TrophyRoom>(GameObject.Find("GUI").transform, "TrophyRoomUI");
		});
		StartCareer();
		// Unlocked after reaching Street and before the visit, so the room should show the builder
		// trophy.
		FSSave.UnlockTrophy("BUILDER_LV_01");

		World.SendMessage("PressedTrophiesButton");
		Assert.Equal("Do you want to visit the Trophy Room?", Dialog.textLabel.text);
		Press(Dialog, 0);
		Assert.True(RunUntil(() => Application.loadedLevelName == "TrophyRoom"));
		Frames(1);

		Assert.True(GameObject.Find("BuilderTrophy") != null);
		// GameObject.Find skips inactive objects, so this holds whether the locked trophy was
		// destroyed or only deactivated.
		Assert.True(GameObject.Find("MogulTrophy") == null);
		Assert.True(Shown(UI_Element.UI_ElementTypes.TROPHY_ROOM_UI));
		Assert.False(Shown(UI_Element.UI_ElementTypes.MENU_WORLD));

		// Unlocking through the trophy manager must reach the save file at once, which SavedData
		// reads.
		Manager_Game.tManager.UnlockTrophy(Manager_Trophy.TrophyIDs.MOGUL_LV_00);
		Assert.Contains("MOGUL_LV_00", SavedData().unlockedTrophies.ToArray());
		Element<TrophyRoom>(UI_Element.UI_ElementTypes.TROPHY_ROOM_UI).PressedCancel();
		// Cancel leads back to Street with its world menu shown again.
		Assert.True(RunUntil(() => InEnvironment("HighSchool")));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Job08_PlayIntroFromTheMainMenuThenStreet()
	{
		SaveStreetSeen();
		Boot();
		Press(MainMenu.instance.facebook_login);
		Frames(1);

		Press(MainMenu.instance.playIntroButton);
		Assert.True(RunUntil(() => InEnvironment("HighSchool")), "scenes: " + string.Join(", ", scenesSeen));

		// The intro is replayed even though Street is already marked seen. Every scene change goes
		// through Loading, and the path runs through CoreGameplay on its way to Street.
		Assert.Equal(new[] { "MainMenu", "Loading", "VideoScene", "Loading", "CoreGameplay", "Loading", "HighSchool" }, scenesSeen.ToArray());
		Assert.Contains(EngineHost.Log, line => line.StartsWith("VideoPlayer: Playing"));
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>The main menu with its own dialog, notification bar, challenge menu and transfer panel.</summary>
	void BootFullMainMenu()
	{
		RegisterScenes();
		// The MainMenu scene is registered again on top of RegisterScenes's version. It builds the
		// standard scene and then adds the parts the later tests drive.
		EngineHost.RegisterScene("MainMenu", delegate {
			Scenes.MainMenuScene();
			MainMenu menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
			DialogBox_MainMenu dialog = Inactive<DialogBox_MainMenu>(menu, "Dialog", delegate (DialogBox_MainMenu d) { d.dialog = Obj(d, "Panel"); });
			dialog.titleLabel = Child<UILabel>(dialog.dialog.transform, "Title");
			dialog.textLabel = Child<UILabel>(dialog.dialog.transform, "Text");
			// There are two buttons: index 0 is the one Job09 expects to read "YES", and index 1
			// the other choice.
			dialog.buttons = new GameObject[2];
			dialog.buttonLabels = new UILabel[2];
			for (int i = 0; i < 2; i++) {
				dialog.buttons[i] = Child<UISendIntMessageOnClick>(dialog.dialog.transform, "Button" + i).gameObject;
				dialog.buttonLabels[i] = Child<UILabel>(dialog.buttons[i].transform, "Label");
			}
			menu.challengeMenu = Child<MenuChallenge_Standalone>(menu, "ChallengeMenu").gameObject;
			CurrencyTransfer transfer = Make<CurrencyTransfer>("CurrencyTransfer");
			// Uses the same file name as the winnings file written in Job10, so the menu reads
			// what the standalone component saved.
			transfer.saveFileName = "transfer.dat";
			menu.transferLabel = Child<UILabel>(menu, "TransferLabel");
			menu.transferSprite = Child<UISprite>(menu, "TransferSprite");
			// Built inactive; Job10 expects TransferPressed to show it. The texts set here are the
			// ones Job10 compares against.
			menu.transferPanel = Inactive<TransferPanel>(menu, "TransferPanel", delegate (TransferPanel panel) {
				panel.parentMenu = menu;
				panel.coinLabels = new[] { Child<UILabel>(panel, "Coins") };
				panel.cashLabels = new[] { Child<UILabel>(panel, "Cash") };
				panel.infoLabel = Child<UILabel>(panel, "Info");
				panel.preTransferText = "MOVE YOUR WINNINGS?";
				panel.postTransferText = "DONE";
				panel.transferButton = Obj(panel, "Transfer");
				panel.mainMenuButton = Obj(panel, "Back");
			});
		});
		Application.LoadLevel("MainMenu");
		Frames(2);
	}

	[Fact]
	public void Job09_LogOutClearsTheLocalSaveAndSignsOut()
	{
		BootFullMainMenu();
		Press(MainMenu.instance.facebook_login);
		Frames(1);
		// Log-in writes the save file to disk, which gives the log-out something to delete.
		Assert.True(File.Exists(Path.Combine(dataPath, "savefile.json")));

		Press(MainMenu.instance.facebook_logout);
		DialogBox_MainMenu dialog = DialogBox_MainMenu.instance;
		Assert.True(dialog.dialog.activeSelf);
		Assert.Equal("YES", dialog.buttonLabels[0].text);
		// Button 0 is "YES"; it confirms the log-out.
		Press(dialog.buttons[0]);
		Frames(1);

		Assert.False(dialog.dialog.activeSelf);
		Assert.False(File.Exists(Path.Combine(dataPath, "savefile.json")));
		Assert.Null(FSSave.Data.account.facebookId);
		Assert.False(Facebook_EasyFB.isLoggedIn);
		Assert.True(MainMenu.instance.facebook_login.activeSelf);
		Assert.False(MainMenu.instance.facebook_logout.activeSelf);
		// Log-out clears the name label to an empty string and swaps the log-in and log-out
		// buttons back.
		Assert.Equal("", MainMenu.instance.facebookInfo_Name.text);

		// signed in again, START shows and starts the career
		Press(MainMenu.instance.facebook_login);
		Frames(1);
		Assert.True(MainMenu.instance.startbutton.activeSelf);
		// After a log-out and a fresh log-in, the save has been deleted and recreated. START must
		// still lead to Street.
		Press(MainMenu.instance.startbutton);
		Assert.True(RunUntil(() => InEnvironment("HighSchool")), "Street was not reached: " + string.Join(", ", scenesSeen));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Job10_TransferMovesStandaloneWinningsIntoTheCareerSave()
	{
		// An older build's longer file in another format is replaced whole, leaving no stale bytes.
		using (BinaryWriter old = new BinaryWriter(File.Create(Path.Combine(dataPath, "transfer.dat")))) {
			// The old layout is a leading int followed by four key/value pairs. That is longer
			// than the new file, so any leftover bytes would show up when it is read back.
			old.Write(0);
			foreach (string key in new[] { "Coins", "Cash", "BestScore", "BestStreak" }) { old.Write(key); old.Write(7); }
		}
		// What the standalone game left: its winnings file.
		CurrencyTransfer earned = Make<CurrencyTransfer>("Standalone");
		earned.saveFileName = "transfer.dat";
		// One frame passes before the totals are set, so anything the component does on its first
		// frame runs before the values below.
		Frames(1);
		earned.TotalCoins = 30;
		earned.TotalCash = 5;
		earned.SaveFile();
		// Destroyed so that only the main menu's own transfer component handles the file
		// afterwards.
		UnityEngine.Object.Destroy(earned.gameObject);
		BootFullMainMenu();
		Press(MainMenu.instance.facebook_login);
		Frames(1);

		MainMenu.instance.TransferPressed();
		TransferPanel panel = MainMenu.instance.transferPanel;
		Frames(1);
		Assert.True(panel.gameObject.activeSelf);
		// The panel shows the 30 coins read from the file, not the coins in the career save.
		Assert.Equal("30", panel.coinLabels[0].text);
		Assert.Equal("MOVE YOUR WINNINGS?", panel.infoLabel.text);
		panel.OnTransferConfirmPressed();

		// After the transfer, the panel shows 0 and the career save holds 30 coins and 5 cash.
		Assert.Equal("0", panel.coinLabels[0].text);
		Assert.Equal("DONE", panel.infoLabel.text);
		Assert.True(panel.mainMenuButton.activeSelf);
		FSData saved = SavedData();
		Assert.Equal(30, saved.coach.coins);
		Assert.Equal(5, saved.coach.cash);
		// A fresh component reads the file again. The expected 0 means the transfer emptied the
		// file on disk too.
		CurrencyTransfer reread = Make<CurrencyTransfer>("Reread");
		reread.saveFileName = "transfer.dat";
		Frames(1);
		Assert.Equal(0, reread.TotalCoins);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Job11_NotificationBarTimedFixedAndError()
	{
		MainMenu_NotificationBar bar = Make<MainMenu_NotificationBar>("NotificationBar");
		bar.notificationText = Child<UILabel>(bar, "Text");
		bar.errorDialogBox = Obj(bar, "ErrorBox");
		bar.errorText = Child<UILabel>(bar.errorDialogBox.transform, "ErrorText");
		Frames(1);
		// The bar must hide itself on its first frame.
		Assert.False(bar.gameObject.activeSelf);

		MainMenu_NotificationBar.DisplayNotification("Saved");
		Assert.True(bar.gameObject.activeSelf);
		Assert.Equal("Saved", bar.notificationText.text);
		// Still shown at 4.5 seconds and hidden at 5.5, so a timed notification lasts between
		// those two times.
		EngineHost.Run(4.5f);
		Assert.True(bar.gameObject.activeSelf);
		EngineHost.Run(1f);
		Assert.False(bar.gameObject.activeSelf);

		MainMenu_NotificationBar.DisplayFixedNotification("Waiting");
		// A fixed notification has no timeout: it is still up after 10 seconds.
		EngineHost.Run(10f);
		Assert.True(bar.gameObject.activeSelf);

		MainMenu_NotificationBar.DisplayNotification_Error("No server");
		Assert.True(bar.errorDialogBox.activeSelf);
		Assert.Equal("No server", bar.errorText.text);
		// Answering the error box with choice 0 closes it.
		bar.OnCallback(0);
		Assert.False(bar.errorDialogBox.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>The interface scene alone (loaded beside the others, as the game does), with a save to show.</summary>
	static void LoadGui()
	{
		// Gives the screens a save to read when the test has not made one.
		if (FSSave.Data == null)
			FSSave.Data = new FSData();
		Scenes.Register();
		// The additive load keeps the scenes already open, as the game itself loads the interface.
		Application.LoadLevelAdditive("GUI");
		Frames(2);
	}

	[Fact]
	public void Job12_DialogsQueueAndTheChosenButtonReachesTheSender()
	{
		LoadGui();
		Sender first = new GameObject("First").AddComponent<Sender>();
		Sender second = new GameObject("Second").AddComponent<Sender>();

		Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.CITY_PLANNER, "Build here?", "OK", first);
		// The second dialog is queued behind the first. The labels checked next still belong to
		// the first one.
		Manager_Game.uiManager.DisplayDialog("TITLE", "Pick one", null, "LEFT", "RIGHT", second);
		// The actor CITY_PLANNER is shown as the title "CITY PLANNER".
		Assert.Equal("CITY PLANNER", Dialog.titleLabel.text);
		Assert.Equal("Build here?", Dialog.textLabel.text);
		// Only one button was given, so button 1 is hidden.
		Assert.False(Dialog.buttons[1].activeSelf);

		Press(Dialog, 0);
		// Only the first sender receives choice 0. The dialog then stays open to show the queued
		// second dialog.
		Assert.Equal(new[] { 0 }, first.choices.ToArray());
		Assert.True(Shown(UI_Element.UI_ElementTypes.DIALOG_VIEW));
		Assert.Equal("TITLE", Dialog.titleLabel.text);
		Assert.Equal("RIGHT", Dialog.buttonLabels[1].text);
		Assert.True(Dialog.buttons[1].activeSelf);

		Press(Dialog, 1);
		Assert.Equal(new[] { 1 }, second.choices.ToArray());
		Assert.False(Shown(UI_Element.UI_ElementTypes.DIALOG_VIEW));
		// Once the queue is empty, the dialog closes and the manager stops reporting a
		// notification in progress.
		Assert.False(Manager_Game.uiManager.isDisplayingNotification);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Job13_ScreensAreRegisteredHiddenAndShownByType()
	{
		FSSave.Data = new FSData();
		// A fans value of 12 lets the test see the stat strip's first label fill from the save.
		FSSave.Data.coach.fans = 12;
		LoadGui();
		foreach (UI_Element.UI_ElementTypes type in new[] { UI_Element.UI_ElementTypes.MENU_WORLD, UI_Element.UI_ElementTypes.STAT_STRIP, UI_Element.UI_ElementTypes.DIALOG_VIEW })
			Assert.False(Shown(type));

		Manager_UI.EnableUIElement(new[] { UI_Element.UI_ElementTypes.STAT_STRIP, UI_Element.UI_ElementTypes.BACKGROUND_PANEL });
		Assert.True(Shown(UI_Element.UI_ElementTypes.STAT_STRIP));
		Assert.Equal("12", Element<StatStrip>(UI_Element.UI_ElementTypes.STAT_STRIP).values[0].GetComponent<UILabel>().text);
		Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.BACKGROUND_PANEL);
		Assert.False(Shown(UI_Element.UI_ElementTypes.BACKGROUND_PANEL));

		Manager_UI.DeactivateAllUIElements();
		Assert.False(Shown(UI_Element.UI_ElementTypes.STAT_STRIP));
		// Deactivating everything records the set that was showing at that moment. The background
		// panel was disabled just before, so only STAT_STRIP is recorded.
		Assert.Equal(new[] { UI_Element.UI_ElementTypes.STAT_STRIP }, Manager_UI.lastElementSet);
		Manager_UI.RestoreLastUIElementSet();
		Assert.True(Shown(UI_Element.UI_ElementTypes.STAT_STRIP));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Job14_SaveAndLoadGiveBackWhatWasSaved_SessionDatesToo()
	{
		DateTime session = new DateTime(2024, 3, 9, 18, 30, 15, DateTimeKind.Local);
		FSSave.Data = new FSData();
		FSData data = FSSave.Data;
		data.account.facebookId = "555";
		data.account.friends = new[] { new FSAccount { facebookId = "777", xmppNode = "777" } };
		data.coach.CollectCash(40);
		data.coach.CollectCoins(3);
		data.levelFirstSeen[2] = true;
		data.LastSession = session;
		data.LastRewardSession = session.AddDays(-2);
		FSSave.SetLevelReached(2);
		FSSave.SetPlay(3);
		// The building time is stored through the UTC conversion; the check at the end converts it
		// back and must get the same local time.
		FSSave.NewBuilding(new FSBuilding { buildingID = 11, placementID = 4, builtAt = FSUtility.ConvertToUTCTime(session) });
		FSSave.NewPlayer(new FSPlayer { playerID = 2, teamLevel = 0, shooting = 9 });
		FSSave.AddMission(new FSMission { missionID = 8, completed = true });
		FSSave.NewCourtPart("HOOP_2");
		FSSave.GetPartBank(0)["HOOP"] = "HOOP_2";
		FSSave.UnlockTrophy("SOCIAL_LV_00");
		FSSave.AddUnlockedBuilding(99);
		FSSave.Save();
		// Cleared so the checks below can only see what Load reads from the file.
		FSSave.Data = null;

		FSSave.Load();
		data = FSSave.Data;
		Assert.Equal("777", data.account.friends[0].xmppNode);
		Assert.Equal(new[] { 40, 3 }, new[] { data.coach.cash, data.coach.coins });
		Assert.True(data.getLevelFirstSeen(2));
		Assert.Equal(2, FSSave.GetLevelReached());
		Assert.True(FSSave.GetPlay(3));
		// Only play 3 was set, so play 2 must read false.
		Assert.False(FSSave.GetPlay(2));
		Assert.Equal(11, FSSave.GetBuilding(4).buildingID);
		Assert.Equal(session, FSUtility.ConvertToLocalTime(FSSave.GetBuilding(4).builtAt));
		Assert.Equal(9, FSSave.GetPlayer(2).shooting);
		Assert.True(FSSave.GetMission(8).completed);
		Assert.True(FSSave.DoesOwnPart("HOOP_2"));
		Assert.Equal("HOOP_2", FSSave.GetPartBank(0)["HOOP"]);
		Assert.Contains("SOCIAL_LV_00", data.unlockedTrophies.ToArray());
		Assert.True(FSSave.CheckUnlockedBuilding(99));
		// Session times must come back exactly as set.
		Assert.Equal(session, data.LastSession);
		Assert.Equal(session.AddDays(-2), data.LastRewardSession);
	}

	[Theory]
	[InlineData("555", 10)]
	public void Job15_CheatsOnlyForAWhitelistedAccount(string account, int cashGiven)
	{
		BootFullMainMenu();
		StatStrip strip = Make<StatStrip>("StatStrip");
		strip.values = new[] { Child<UILabel>(strip, "Fans").gameObject, Child<UILabel>(strip, "Coins").gameObject, Child<UILabel>(strip, "Cash").gameObject };
		CHEATER cheater = Make<CHEATER>("Cheater");
		// Only account "555" is on the cheat list of the component added for this test.
		cheater.theChosenOnes = new[] { "555" };
		Facebook_EasyFB.PlayerId = account;
		Press(MainMenu.instance.facebook_login);
		Frames(1);

		// Holding C, A, S and H together for one frame triggers the cheat.
		void Chord(bool held) {
			foreach (KeyCode key in new[] { KeyCode.C, KeyCode.A, KeyCode.S, KeyCode.H })
				EngineHost.SetKey(key, held);
		}
		Chord(true);
		Frames(1);
		Chord(false);

		// With account "555", 10 cash is added, saved to the file and shown in the strip's third
		// label.
		Assert.Equal(cashGiven, FSSave.Data.coach.cash);
		Assert.Equal(cashGiven, SavedData().coach.cash);
		Assert.Equal(cashGiven > 0 ? cashGiven.ToString() : "", strip.values[2].GetComponent<UILabel>().text);

		// logged out, the other account signs in on the same main menu: the chord follows it
		Press(MainMenu.instance.facebook_logout);
		Press(DialogBox_MainMenu.instance.buttons[0]);
		// Signs in as the other account on the same menu. With the data given, "556" signs in and
		// the expected cash is 10 - 10 = 0.
		Facebook_EasyFB.PlayerId = account == "555" ? "556" : "555";
		Press(MainMenu.instance.facebook_login);
		Frames(1);
		Chord(true);
		Frames(1);

		Assert.Equal(10 - cashGiven, FSSave.Data.coach.cash);
		Assert.Equal(10 - cashGiven, SavedData().coach.cash);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- faults mended for issue 5 ----

	[Fact]
	public void StartUpWaitsForTheSave_ThenLeavesOnceLoadRegistersIt()
	{
		RegisterScenes();
		FSSave.Data = new FSData();
		FSSave.Data.levelFirstSeen[0] = true;
		// The save is set in memory only; FSSave.Load has not run yet.
		Application.LoadLevel("CoreGameplay");
		// After 120 frames the game is still in STARTUP in CoreGameplay, so start-up waits for the
		// save.
		Frames(120);
		Assert.Equal("CoreGameplay", Application.loadedLevelName);
		Assert.Equal(Manager_Game.GameMode.STARTUP, Manager_Game.CurrentGameMode);

		// Once Load runs, start-up goes on to Street.
		FSSave.Load();
		Assert.True(RunUntil(() => InEnvironment("HighSchool")));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ReturnToMainMenuThenStartAgain_StreetIsReachedWithEveryManagerAndOneInterface()
	{
		ToStreet();
		World.SendMessage("PressedMainMenu");
		// Button 0 confirms the return to the main menu.
		Press(Dialog, 0);
		Assert.True(RunUntil(() => Application.loadedLevelName == "MainMenu"));
		Frames(1);
		Assert.Equal("START GAME", MainMenu.instance.startButton_Label.text);
		Assert.True(MainMenu.instance.startButton_Collider.enabled);

		// Cleared so a failure message lists only this second start's scenes.
		scenesSeen.Clear();
		Press(MainMenu.instance.startbutton);
		Assert.True(RunUntil(() => InEnvironment("HighSchool")), "Street was not reached: " + string.Join(", ", scenesSeen));

		Assert.All(Manager_Game.managerInits, b => Assert.True(b));
		// The challenge manager the main menu kept must be the same instance the game registers.
		Assert.Same(Manager_Challenges.instance, Manager_Game.challengeManager);
		// Exactly one world menu is registered, so a second start does not leave a second
		// interface behind.
		Assert.Single(Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD));
		Assert.Empty(EngineHost.Errors);
	}
}
