using System;
using System.IO;
using UnityEngine;

// The host's part of the start: the scenes of the start path and the services on this machine,
// then the player's two presses on the main menu (log in, START), stepping frames until the Street
// environment is loaded and its world menu shown. The game's own log goes to standard output;
// lines starting with "host:" are what this program saw change (scene, game mode, managers).

string saveFolder = Path.Combine(Path.GetTempPath(), "game-example", "save");
EngineHost.PersistentDataPath = saveFolder;
Console.WriteLine("host: save and PlayerPrefs in " + saveFolder);

using ChallengeServer challengeServer = new ChallengeServer();
Manager_Game.URL_challengeServer = challengeServer.Start();
Console.WriteLine("host: challenge server at " + Manager_Game.URL_challengeServer);

Scenes.Register();
Application.LoadLevel("MainMenu");
Step(2);

MainMenu.instance.facebook_login.SendMessage("OnClick");
for (int i = 0; i < 600 && !MainMenu.instance.startButton_Collider.enabled; i++)
	Step(1);
if (!MainMenu.instance.startButton_Collider.enabled) {
	Console.Error.WriteLine("host: START was not enabled after logging in");
	return 1;
}
Console.WriteLine("host: pressing " + MainMenu.instance.startButton_Label.text);
MainMenu.instance.startbutton.SendMessage("OnClick");

for (int frame = 0; frame < 3000; frame++) {
	Step(1);
	UI_Element[] world = Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD);
	if (Application.loadedLevelName == "HighSchool" && Manager_Game.CurrentGameMode == Manager_Game.GameMode.ENVIRONMENT
		&& world != null && world[0].gameObject.activeInHierarchy) {
		Console.WriteLine("host: Street environment shown with the world menu; coach " + FSSave.Data.account.name
			+ ", save " + Path.Combine(saveFolder, "savefile.json") + ", " + EngineHost.Errors.Count + " errors");
		return EngineHost.Errors.Count == 0 ? 0 : 1;
	}
}
Console.Error.WriteLine("host: the Street environment was not shown within 3000 frames");
return 1;

// Steps frames, printing the scene, game mode and newly registered managers when they change.
static void Step(int frames)
{
	for (int i = 0; i < frames; i++) {
		string before = State();
		EngineHost.Step();
		string after = State();
		if (after != before)
			Console.WriteLine("host: " + after);
	}
}

static string State()
{
	string managers = "";
	if (Manager_Game.managerInits != null)
		for (int i = 0; i < Manager_Game.managerInits.Length; i++)
			if (Manager_Game.managerInits[i])
				managers += " " + (Manager_Game.ManagerType)i;
	return "scene " + Application.loadedLevelName + ", mode " + Manager_Game.CurrentGameMode + ", managers registered:" + managers;
}
