/*
 * Simulation-type minigame with no play of its own: starting and callbacks do nothing, it always
 * reports a win with score 0, and its stat category is Shooting.
 */
using UnityEngine;

public class DummySimGame : Minigame {

	public override MinigameType minigameType {
		get { return MinigameType.SIMULATION_GAME; }
	}

	public override string statBoostCatagory {
		get { return "Shooting"; }
	}

	public override void StartMinigame() {}
	public override int GetScore() { return 0; }
	public override bool GetWin() { return true; }
	public override void OnCallback() {}
	public override void OnCallback(int playerChoice) {}

}
