/*
 * Abstract base for the minigames: subclasses supply the type, the stat category, StartMinigame,
 * the score and the win, and may override the time, the stats and the rewards. Start puts the game
 * in PREGAME, and subclasses move it through PLAYING and POSTGAME. Pausing toggles Time.timeScale
 * between 0 and 1 and only takes effect while PLAYING. Completing or restarting logs an analytics
 * event and passes the minigame itself to Manager_Game.
 */
using UnityEngine;

public abstract class Minigame : Recieves_Callback {
	public enum MinigameType {
		BALL_PUMP,
		THREE_POINT_SHOOTOUT,
		LOCKER_MATCHUP,
		BACKBOARD_BREAKER,
		HALLWAY_RUNNER,
		WATER_TOWER,
		PASS_IT,
		THEATER,
		TIPOFF,
		SIMULATION_GAME,
		STARS,
		TEST
	}
	
	/************
	MINIGAME STATES
	 *Used to determine the progression of the minigame
	*************/
	public enum miniGameStates {
		PREGAME,
		PLAYING,
		POSTGAME
	}
	/// <summary>
	/// Read and written by subclasses directly, as well as through MiniGameState.
	/// </summary>
	protected miniGameStates miniGameState;

	public Manager_Game.Environment environment;

	public Manager_UI uiManager;

	public string[] tutorialText;
	public Texture[] tutorialPics;

	//for the unlocking screen
	public int unlockCost;

	public class MinigameStat {
		public string statName;
		public int statValue;

		public MinigameStat() {}

		public MinigameStat(string newName, int newValue) {
			statName = newName;
			statValue = newValue;
		}
	}
	public class MinigameReward {
		public int Reward_coin;
		public int Reward_cash;
		public int statIncrease_ballhandling;
		public int statIncrease_blocking;
		public int statIncrease_rebounding;
		public int statIncrease_shooting;

		public MinigameReward(int cashReward, int coinReward,
							  int ballHandlingIncrease, int blockingIncrease, int reboundingIncrease, int shootingIncrease) {
			Reward_cash = cashReward;
			Reward_coin = coinReward;
			statIncrease_ballhandling = ballHandlingIncrease;
			statIncrease_blocking = blockingIncrease;
			statIncrease_rebounding = reboundingIncrease;
			statIncrease_shooting = shootingIncrease;
		}
	}
	/// <summary>
	/// Filled by subclasses and handed out by the default GetRewards.
	/// </summary>
	protected MinigameReward reward;

	protected bool isPaused;
	
	public miniGameStates MiniGameState {
		get {return miniGameState; }
		set {miniGameState = value; }
	}
	
	public bool IsPaused {
		get { return isPaused; }
		set { isPaused = value; }
	}
	
	public abstract MinigameType minigameType {
		get;
	}

	public abstract string statBoostCatagory {
		get;
	}

	// Use this for initialization
	public virtual void Start () {
		// Every minigame begins in PREGAME; if no UI manager was assigned, the game manager's
		// shared one is used.
		MiniGameState = miniGameStates.PREGAME;

		if (uiManager == null)
			uiManager = Manager_Game.uiManager;
	}
	
	public abstract void StartMinigame();
	
	public abstract int GetScore();
	public abstract bool GetWin();
	public virtual float GetTime() { return 0; }

	public virtual MinigameStat[] GetStats() { return null; }

	/// <summary>
	/// Returns the stored reward, which is null unless a subclass has filled it.
	/// </summary>
	public virtual MinigameReward GetRewards() {
		return reward;
	}

	/// <summary>
	/// Subclasses add Time.deltaTime to this while PLAYING, giving seconds of active play for
	/// analytics.
	/// </summary>
	protected float analyticGameTime;

	public virtual void OnMinigameComplete() {
		GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, "EXIT MINIGAME", minigameType.ToString(), 1);
		// Pays, saves and returns to the environment without the minigame's screens, as
		// MinigameExit leaves them; a standalone scene has no Manager_Game.
		if (Manager_Game.instance) {
			Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.MINIGAME_OPTIONS);
			Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.MINIGAME_PAUSEMENU);
			Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.MINIGAME_UI);
			Manager_Game.instance.OnMinigameComplete(this);
		}
	}

	/// <summary>
	/// Acts as a toggle: a call while time is already stopped resumes the game instead.
	/// </summary>
	public virtual void OnPause() {
		if (miniGameState != miniGameStates.PLAYING)
			return;

		if (Time.timeScale == 0)
			OnResume();
		else {
			Time.timeScale = 0;
			isPaused = true;
		}
	}

	public virtual void OnResume() {
		// Resuming always restores a time scale of 1, not whatever the scale was before the pause.
		Time.timeScale = 1;
		isPaused = false;
	}

	public virtual void OnRestart() {
		GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, "REPLAY MINIGAME", minigameType.ToString(), 1);

		// Uses Manager_Game.instance without a check, so a game manager must be present.
		Manager_Game.instance.OnMinigameRestart(this);
	}

	public float GetAnalyticGameTime() {
		return analyticGameTime;
	}
}
