using UnityEngine;

/// <summary>
/// The Stars match clock: it runs while the match is being played and, when it runs out, tells
/// the player's controller, which ends the match as a loss.
/// </summary>
public class gameTimer : MonoBehaviour {
	public float timeLimit = 180;

	private float timeLeft;
	private PlayerController player;

	void Start() {
		timeLeft = timeLimit;
		foreach (PlayerController pc in FindObjectsOfType(typeof(PlayerController))) {
			if (!pc.isOpponent)
				player = pc;
		}
	}

	void Update() {
		// The controller is linked to the minigame when the match starts; scaled time stops while
		// paused.
		if (player.gameFinished || player.linkedMinigame == null || player.linkedMinigame.MiniGameState != Minigame.miniGameStates.PLAYING)
			return;

		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0) {
			enabled = false;
			player.TimerExpired();
		}
	}
}
