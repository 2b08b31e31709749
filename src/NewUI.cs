/*
 * Runs the single-scene menu flow by switching root panels on and off: main menu, HUD, pause, game
 * over, profile, store, settings and level page. OnStartNewGame zeroes the per-game counters on
 * StandaloneGameManager. ShowGameOver folds those counters into the lifetime totals, raises the
 * level's best shotsMade, advances LastLevelNum on a win and saves through UpdateSaveStats.
 * _quitEarly links OnQuitGame to ShowGameOver so that a quit is scored as a loss. Update drives a
 * slow-motion shooting helper on level 0.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class NewUI : MonoBehaviour {

	// instance stuff
	private static NewUI _instance = null;
	public static NewUI instance {
		get { return _instance; }
	}

	// Popup helper
	public GameObject rootHelperPopup;
	public Text labelHelper;

	// accessible roots
	public GameObject rootMainMenu;
	public GameObject rootInGameHUD;
	public GameObject rootGameOver;
	public GameObject rootProfile;
	public GameObject rootPause;
	public GameObject rootStore;
	public GameObject rootSettings;
	public GameObject rootWelcomeTutorial;
	public GameObject rootDailyReward;

	public GameObject messagePopup;
	public Text messagePopupLabel;

	// Design pieces
	public LevelPage levelPage;
	public Text labelProfileStats;
	public Text labelGameOverStats;
	public Text labelHeaderGameOver;

	// Shot system
	public GameObject rootShotGauge;
	public NewShotGauge shotGauge;

	// audio sections
	public AudioClip audioOnWin;
	public AudioClip audioOnLose;

	private bool _quitEarly;

	// Programmatically set up bindings
	public void Awake() {
		// Registers the instance and leaves only the main menu visible; the daily reward panel
		// stays up only when a reward is due.
		_instance = this;

		rootMainMenu.SetActive(true);
		rootInGameHUD.SetActive(false);
		rootGameOver.SetActive(false);
		rootProfile.SetActive(false);
		rootPause.SetActive(false);
		rootStore.SetActive(false);
		rootSettings.SetActive(false);
		rootWelcomeTutorial.SetActive(false);
		messagePopup.SetActive(false);
		rootHelperPopup.SetActive (false);
		levelPage.gameObject.SetActive(false);

		if (DailyReward.ShouldShowDailyReward ()) {
			rootDailyReward.GetComponent<DailyReward>().ShowReward();
		} else {
			rootDailyReward.SetActive(false);
		}
	}

	public void OnInGamePause() {
		// The shot gauge is hidden during pause so no shot can be charged while the minigame is
		// flagged paused.
		rootShotGauge.SetActive(false);
		rootPause.SetActive(true);
		ThreePointMinigameScript.instance.IsPaused = true;
	}

	public void ResumeGame() {
		rootShotGauge.SetActive(true);
		rootPause.SetActive(false);
		ThreePointMinigameScript.instance.IsPaused = false;
	}
	
	public void OnQuitGame() {
		rootShotGauge.SetActive(false);
		rootPause.SetActive(false);
		// Must be set before ShowGameOver runs, so the game takes the loss branch even if the win
		// condition holds; OnStartNewGame clears it.
		_quitEarly = true;
		ThreePointMinigameScript.instance.QuitGameEarly();
		ShowGameOver();
	}

	public void ResetTutorials(){
		messagePopupLabel.text = "Tutorials have been reset\nand will be shown again";
		messagePopup.SetActive(true);
		LevelManager.instance.ResetAllTutorials ();
	}

	public void ShowLevelPage() {
		messagePopup.SetActive(false);
		rootWelcomeTutorial.SetActive(false);
		rootMainMenu.SetActive(false);
		levelPage.gameObject.SetActive(true);
		levelPage.SetLevelInfo(-1);
	}


	public void OnStartNewGame() {
		rootPause.SetActive(false);
		rootMainMenu.SetActive(false);
		rootInGameHUD.SetActive(true);
		rootGameOver.SetActive(false);
		rootProfile.SetActive(false);
		rootStore.SetActive(false);
		rootShotGauge.SetActive(true);
		rootWelcomeTutorial.SetActive(false);
		messagePopup.SetActive(false);
		levelPage.gameObject.SetActive(false);
		rootHelperPopup.SetActive (false);

		// Re-enable the camera
		StandaloneGameManager.Instance.simpleRPGCamera.enabled = true;
		// Halt the tween camera
		StandaloneGameManager.Instance.SetMainCameraTween(false);

		// Reset the game counter
		StandaloneGameManager.Instance.gameShots = 0;
		StandaloneGameManager.Instance.gameShotsMade = 0;
		StandaloneGameManager.Instance.gamePerfectShotsMade = 0;
		StandaloneGameManager.Instance.lastGameTime = 0;
		_quitEarly = false;
	}

	public void ShowGameOver() {
		rootShotGauge.SetActive(false);
		rootPause.SetActive(false);
		rootMainMenu.SetActive(false);
		rootInGameHUD.SetActive(false);
		rootProfile.SetActive(false);
		rootGameOver.SetActive(true);

		StandaloneGameManager.Instance.simpleRPGCamera.enabled = false;
		StandaloneGameManager.Instance.SetMainCameraTween(true);
		// Counts every finished game, whether won, lost or quit; OnRestartGame uses this count to
		// space out ads.
		StandaloneGameManager.Instance.totalGamesPlayed++;
		if (StandaloneGameManager.Instance.CheckWinCondition() && !_quitEarly) {
			FSAudio.PlaySound(audioOnWin);
			labelHeaderGameOver.text = "You Won!";
			StandaloneGameManager.Instance.streetCredPoints += StandaloneGameManager.Instance.currentLevel.awardPoints;
			// Random.Range over 0..1 exceeds 0.75 about a quarter of the time, so a win adds one
			// fan roughly every fourth win.
			StandaloneGameManager.Instance.fans += UnityEngine.Random.Range(0.0f, 1.0f) > 0.75f ? 1 : 0;
			// A win counts the level's full timeLimit as time played.
			StandaloneGameManager.Instance.totalTimePlayed += StandaloneGameManager.Instance.currentLevel.timeLimit;
			StandaloneGameManager.Instance.totalShotsTaken += StandaloneGameManager.Instance.gameShots;
			StandaloneGameManager.Instance.totalShotsMade += StandaloneGameManager.Instance.gameShotsMade;
			StandaloneGameManager.Instance.totalPerfectShotsMade += StandaloneGameManager.Instance.gamePerfectShotsMade;
			// Keeps only the best result, so a weaker replay never lowers the stored shotsMade.
			if (StandaloneGameManager.Instance.gameShotsMade > StandaloneGameManager.Instance.currentLevel.shotsMade) {
				StandaloneGameManager.Instance.currentLevel.shotsMade = StandaloneGameManager.Instance.gameShotsMade;
			}
			labelGameOverStats.text = string.Format("Shots Attempted:   {0}\n\nShots Made:   {1}\n\nPoints Gained:   {2}\n\n<b>Total Points:   {3}</b>",
			                                        StandaloneGameManager.Instance.gameShots, StandaloneGameManager.Instance.gameShotsMade, StandaloneGameManager.Instance.currentLevel.awardPoints, StandaloneGameManager.Instance.streetCredPoints);
			Analytics.CustomEvent("WonLevel", new System.Collections.Generic.Dictionary<string, object>
			                      {
				{ "shotsMade" , StandaloneGameManager.Instance.gameShotsMade },
				{ "shotsTaken"  , StandaloneGameManager.Instance.gameShots },
				{ "perfectShots", StandaloneGameManager.Instance.gamePerfectShotsMade }
			});
			
			// Put the next level into play
			int levelNum = PlayerPrefs.GetInt("LastLevelNum") + 1;
			if (levelNum < LevelManager.instance.levels.Length) {
				PlayerPrefs.SetInt("LastLevelNum", levelNum);
			}
		} else {
			labelHeaderGameOver.text = "Game Over!";
			StandaloneGameManager.Instance.totalShotsTaken += StandaloneGameManager.Instance.gameShots;
			StandaloneGameManager.Instance.totalShotsMade += StandaloneGameManager.Instance.gameShotsMade;
			StandaloneGameManager.Instance.totalPerfectShotsMade += StandaloneGameManager.Instance.gamePerfectShotsMade;
			if (StandaloneGameManager.Instance.gameShotsMade > StandaloneGameManager.Instance.currentLevel.shotsMade) {
				StandaloneGameManager.Instance.currentLevel.shotsMade = StandaloneGameManager.Instance.gameShotsMade;
			}

			
			FSAudio.PlaySound(audioOnLose);
			// Truncated to an int and clamped at zero: timeLimit 60 with getTimer 45.5 adds 14
			// seconds.
			int deltaTime = (int)(StandaloneGameManager.Instance.currentLevel.timeLimit
					- ThreePointMinigameScript.instance.getTimer);
			if (deltaTime < 0) deltaTime = 0;
			StandaloneGameManager.Instance.totalTimePlayed += deltaTime;
			labelGameOverStats.text = string.Format("Shots Attempted:   {0}\n\nShots Made:   {1}",
			                                        StandaloneGameManager.Instance.gameShots, StandaloneGameManager.Instance.gameShotsMade);
			Analytics.CustomEvent("LostLevel", new System.Collections.Generic.Dictionary<string, object>
			                      {
				{ "shotsMade" , StandaloneGameManager.Instance.gameShotsMade },
				{ "shotsTaken"  , StandaloneGameManager.Instance.gameShots },
				{ "perfectShots", StandaloneGameManager.Instance.gamePerfectShotsMade }
			});

			
		}

		// Persist (save) all the changes to the database
		StandaloneGameManager.Instance.UpdateSaveStats();
	}

	public void ShowProfile() {
		rootPause.SetActive(false);
		rootMainMenu.SetActive(false);
		rootInGameHUD.SetActive(false);
		rootGameOver.SetActive(false);
		rootProfile.SetActive(true);
		rootStore.SetActive(false);

		// 125 seconds becomes 2 minutes and 5 seconds and is displayed as 02:05.
		int minutes = StandaloneGameManager.Instance.totalTimePlayed / 60;
		int seconds = StandaloneGameManager.Instance.totalTimePlayed - minutes * 60;
		labelProfileStats.text = string.Format("Total Shots Attempted:   {0}\nTotal Shots Made:   {1}\nTotal Play Time:   {2:00}:{3:00}\nLifetime Points:   {4}\nCurrent Fans:   {5}",
		                                       StandaloneGameManager.Instance.totalShotsTaken, StandaloneGameManager.Instance.totalShotsMade, minutes, seconds, StandaloneGameManager.Instance.streetCredPoints, StandaloneGameManager.Instance.fans);
	}

	public void ShowStore() {
		rootPause.SetActive(false);
		rootMainMenu.SetActive(false);
		rootInGameHUD.SetActive(false);
		rootGameOver.SetActive(false);
		rootProfile.SetActive(false);
		rootStore.SetActive(true);
	}
	
	public void HideProfile() {
		rootMainMenu.SetActive(true);
		rootInGameHUD.SetActive(false);
		rootGameOver.SetActive(false);
		rootProfile.SetActive(false);
	}
	
	public void HideStore() {
		rootMainMenu.SetActive(true);
		rootInGameHUD.SetActive(false);
		rootGameOver.SetActive(false);
		rootProfile.SetActive(false);
		rootStore.SetActive(false);
	}
	
	public void ShowSettings() {
		rootPause.SetActive(false);
		rootMainMenu.SetActive(false);
		rootInGameHUD.SetActive(false);
		rootGameOver.SetActive(false);
		rootProfile.SetActive(false);
		rootSettings.SetActive(true);
	}
	
	public void BackToMenu() {
		rootMainMenu.SetActive(true);
		rootInGameHUD.SetActive(false);
		rootGameOver.SetActive(false);
		rootProfile.SetActive(false);
		rootStore.SetActive(false);
		rootSettings.SetActive(false);
		levelPage.gameObject.SetActive(false);
	}

	public void OnRestartGame() {
		// Show ads before or after a number of games
		try {
			int gamesBetweenAds = StandaloneGameManager.Instance.gamesBetweenAds;
			// The > 0 test comes first, so a zero setting both turns ads off and avoids a modulo
			// by zero. With 3, an ad shows after games 3, 6, 9 when one is ready. Any exception is
			// swallowed so the scene still reloads.
			if (gamesBetweenAds > 0 && StandaloneGameManager.Instance.totalGamesPlayed % gamesBetweenAds == 0 &&
			    Advertisement.IsReady ()) {
				Advertisement.Show ();
			}
		} catch {

		}

		// Restart reloads the whole scene by name rather than resetting the panels in place.
		SceneManager.LoadScene ("ThreePointMinigame_Standalone");
	}

	private void Update() {
		// For learning purposes, press or long pause when shooting
		if (StandaloneGameManager.Instance.currentLevelNum == 0) {
			if (shotGauge.getShotActiveFill > 0.0f) {
				// While charging before two made shots, the game runs at half speed.
				if (StandaloneGameManager.Instance.gameShotsMade < 2) {
					rootHelperPopup.SetActive (true);
					Time.timeScale = 0.5f;
					labelHelper.text = "Hold down your finger on the shot meter until it is greater than 90%";
				}
				// This check comes second, so above 90% fill the near-freeze at 0.0125 overrides
				// the half-speed setting in the same frame, whatever the number of made shots.
				if (shotGauge.getShotActiveFill > 0.9f) {
					// Ready to shoot
					rootHelperPopup.SetActive (true);
					Time.timeScale = 0.0125f;
					labelHelper.text = "Release your finger now\nto take the shot!";
				}
			} else {
				// Hide the help, prompt again?
				if (    StandaloneGameManager.Instance.gameShots == 0 &&
					    !shotGauge.shotTaken && StandaloneGameManager.Instance.canShoot) {
					rootHelperPopup.SetActive(true);
					labelHelper.text = "Hold down your finger on the shot meter until it is greater than 90%";
				} else {
					rootHelperPopup.SetActive(false);
				}
				Time.timeScale = 1.0f;
			}
		}

		// Debug display and screenshot capabilities go here
		if (Application.isEditor && Input.GetKeyDown (KeyCode.S)) {
			CaptureScreenshot();
		}
	}

	public static void CaptureScreenshot(int scaleValue = 1) {
		DateTime t = DateTime.Now;
		// The file name uses the local time as month-day-year_hour.minute.second; scaleValue is
		// passed on as the capture scale factor.
		string timestamp = t.ToString("M-d-yyyy_hh.mm.ss");
		string filename = "3PointShootout-" + timestamp + ".png";
		Application.CaptureScreenshot(filename, scaleValue);
		Debug.Log("Screenshot added here: " + filename);
	}
}
