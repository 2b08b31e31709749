/*
 * Minigame that hands play to the scene's non-opponent PlayerController and only reports its
 * outcome. StartMinigame links that controller back to this minigame, sets the state to PLAYING
 * and hides the wheel of the minigame UI. Win, score and rewards all follow the controller's
 * gameWon flag, and pause and resume are forwarded to the controller around the base class's
 * time-scale handling.
 */
using UnityEngine;

public class DummyStarsGame : Minigame {

	public PlayerController gameController;

	public static DummyStarsGame instance;

	public void Start() {
		base.Start();

		// The static instance is set on every Start, so it holds whichever DummyStarsGame started
		// last.
		instance = this;
	}

	public void Update() {
		if (this.MiniGameState == miniGameStates.PLAYING)
			analyticGameTime += Time.deltaTime;
	}

	public override MinigameType minigameType {
		get { return MinigameType.STARS; }
	}

	public override void StartMinigame() {
		PlayerController[] players = (PlayerController[])FindObjectsOfType(typeof(PlayerController));
		// If several controllers are not opponents, the last one the loop finds is the one kept.
		foreach (PlayerController pc in players) {
			if (!pc.isOpponent) {
				gameController = pc;
				gameController.linkedMinigame = this;
			}
		}

		this.MiniGameState = miniGameStates.PLAYING;

		// Takes the first registered MINIGAME_UI element, so at least one must exist when this
		// runs.
		MinigameUI ui = (MinigameUI)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MINIGAME_UI)[0];
		ui.wheelUI.SetActiveRecursively(false);
	}

	public override int GetScore() {
		// The score is 1 for a win and 0 otherwise.
		if (GetWin())
			return 1;
		return 0;
	}

	public override bool GetWin() {
		// With no linked controller, the game counts as won.
		if (gameController != null)
			return gameController.gameWon;
		return true;
	}

	public override void OnCallback() {}
	public override void OnCallback(int playerChoice) {}

	public override string statBoostCatagory {
		get { return "Shooting"; }
	}

	/// <summary>
	/// A win pays 1000 coins and 6 shooting; a loss returns null rather than an empty reward.
	/// </summary>
	public override MinigameReward GetRewards() {
		Debug.Log(gameController);
		if (GetWin()) {
			Debug.Log("Return Win");
			return new MinigameReward(0, 1000, 0, 0, 0, 6);
		}
		else
			return null;
	}

	public override void OnPause() {
		base.OnPause();

		// Only when the base paused; a second OnPause resumes through OnResume.
		if (gameController != null && isPaused)
			gameController.Pause();

		Manager_UI.EnableUIElement(UI_Element.UI_ElementTypes.MINIGAME_PAUSEMENU);
	}

	public override void OnResume() {
		// The controller restores the scale it stored at pause, which base.OnPause had already
		// zeroed, so the base's 1 is set last.
		if (gameController != null)
			gameController.Resume();

		base.OnResume();
	}
}
