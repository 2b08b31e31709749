/*
 * Fills one roster row for a player: name, rank, portrait, one stat bar, and practice and
 * view-stats buttons that send the player's ID to the object passed to Setup. Setup chooses the
 * button mode in this order: training, injured, then the roster's selection state. While training
 * or injured, Update overwrites the stat label every frame with a countdown to the player's
 * training end time. EndPractice restores the button and redraws the bar.
 */
using UnityEngine;

public class PlayerPart : MonoBehaviour{

	public enum RosterSlot
	{
		OCCUPIED,
		AVAILABLE,
		LOCKED
	};

	public UILabel nameLabel;
	public UILabel rankLabel;
	public UILabel statLabel;
	public float maxStatValue = 100;
	public GameObject practiceButton;
	public UILabel practiceButtonLabel;
	public UISendIntMessageOnClick practiceButtonMessage;
	public GameObject viewStatsButton;
	public UIFilledSprite statFillSprite;
	public UISprite playerPortrait;

	GameObject tooltip;
	MenuRoster roster;
	RosterSlot slotType;


	public FSPlayer player;
	bool isPracticing = false;
	System.DateTime practiceEndTime;

	int displayStat = 0;


	public void Setup(GameObject callback, FSPlayer data, int displayStat)
	{
		this.player = data;
		this.nameLabel.text = data.GetName();
		this.displayStat = displayStat;

		ShowLevel(data.teamLevel, data.race, rankLabel, playerPortrait);

		DisplayStatBar();

		// roster must be set here, before the selection-state checks below read it; ShowTooltip
		// also depends on it.
		roster = callback.GetComponent<MenuRoster>();
		practiceButton.GetComponent<UISendIntMessageOnClick>().valueToSend = data.playerID;
		practiceButton.GetComponent<UISendIntMessageOnClick>().target = callback;

		viewStatsButton.GetComponent<UISendIntMessageOnClick>().valueToSend = data.playerID;
		viewStatsButton.GetComponent<UISendIntMessageOnClick>().target = callback;


		// Training is tested first, so a player who is both training and injured gets the cancel
		// button.
		if(player.IsTraining())
		{
			SetPractice();
		}
		else if(player.playerState.Equals((int)FSPlayer.playerStates.INJURED))
		{
			SetInjured();
		} else if(roster.SelectionState == MenuRoster.PlayerSelectionState.SIM){
			SetSelectedSim(false);
		} else if(roster.SelectionState == MenuRoster.PlayerSelectionState.MINIGAME) {
			practiceButtonLabel.text = "PLAY";
		} else {
			practiceButtonLabel.text = "PRACTICE";
		}
	}

	/// <summary>
	/// The rank label and portrait of a player of the given team level and race.
	/// </summary>
	public static void ShowLevel(int teamLevel, int race, UILabel rankLabel, UISprite playerPortrait)
	{
		// The sprite name is built as "player/", a level word, then the race number, so a college
		// player of race 2 gets "player/college2". If teamLevel matches no case, the label keeps
		// its old text and the name is "player/" plus the race.
		playerPortrait.spriteName = "player/";
		switch(teamLevel)
		{
		case (int)TeamData.Levels.STREET:
			rankLabel.text = "STREET";
			playerPortrait.spriteName += "highschool";
			break;
		case (int)TeamData.Levels.HIGH_SCHOOL:
			rankLabel.text = "HIGH SCHOOL";
			playerPortrait.spriteName += "highschool";
			break;
		case (int)TeamData.Levels.COLLEGE:
			rankLabel.text = "COLLEGE";
			playerPortrait.spriteName += "college";
			break;
		case (int)TeamData.Levels.PROFESSIONAL:
			rankLabel.text = "PROFESSIONAL";
			playerPortrait.spriteName += "pro";
			break;
		}
		playerPortrait.spriteName += race.ToString();
	}

	//Used for roster using sim
	public void Setup(GameObject callback, FSPlayer data, int displayStat, int msgValue)
	{
		// The full Setup writes the player ID first; these lines then replace it with msgValue on
		// both buttons.
		Setup(callback, data, displayStat);
		practiceButton.GetComponent<UISendIntMessageOnClick>().valueToSend = msgValue;
		viewStatsButton.GetComponent<UISendIntMessageOnClick>().valueToSend = msgValue;
	}



	public void ShowTooltip(bool on)
	{
		roster.ShowTooltip(player, on);
	}

	void DisplayStatBar()
	{
		int statValue;
		if(displayStat == PlayData.OVERALL_STAT)
		{
			// The overall stat is divided by 4 and floored, so 250 shows as 62 and fills the bar
			// to 0.62.
			statValue = Mathf.FloorToInt(player.GetMinStats()[displayStat] / 4f);
		}
		else
		{
			statValue = player.GetMinStats()[displayStat];
		}

		// A stat of 130 fills the bar completely while the label still reads 130.
		statFillSprite.fillAmount = Mathf.Clamp01(statValue / 100f);

		switch(displayStat)
		{
		case PlayData.SHOOTING_STAT:
			statLabel.text = "SHOOTING " + statValue;
			break;
		case PlayData.DEFENSE_STAT:
			statLabel.text = "BLOCKING " + statValue;
			break;
		case PlayData.HANDLE_STAT:
			statLabel.text = "BALL HANDLING " + statValue;
			break;
		case PlayData.REBOUND_STAT:
			statLabel.text = "REBOUNDING " + statValue;
			break;
		case PlayData.OVERALL_STAT:
			statLabel.text = "OVERALL STATS " + statValue;
			break;
		}
	}

	public void SetPractice()
	{
		practiceButtonLabel.text = "CANCEL";
		practiceButton.GetComponent<Collider>().enabled = true;
		// Sends clicks to the cancel handler; EndPractice switches this back to
		// PressedPanelButton.
		practiceButtonMessage.functionName = "OnPracticeCancelButton";
		isPracticing = true;
		practiceEndTime = player.trainingCompleteTime;
	}

	public void SetInjured()
	{
		practiceButtonLabel.text = "INJURED";
		// The button can't be clicked, and isPracticing makes Update show the countdown to
		// trainingCompleteTime.
		practiceButton.GetComponent<Collider>().enabled = false;
		isPracticing = true;
		practiceEndTime = player.trainingCompleteTime;
	}

	public void SetSelectedSim(bool selected)
	{
		practiceButtonLabel.text = selected ? "REMOVE" : "ADD";
	}

	public void EndPractice()
	{
		isPracticing = false;
		practiceButtonLabel.text = "PRACTICE";
		practiceButton.GetComponent<Collider>().enabled = true;
		practiceButtonMessage.functionName = "PressedPanelButton";
		// Redraws the bar because Update had been writing the countdown into statLabel.
		DisplayStatBar();

	}

	public void Update()
	{
		if(isPracticing)
		{
			System.TimeSpan timeRemaining = practiceEndTime - System.DateTime.Now;
			// Fields are not zero-padded, so 1 day, 2 hours, 5 minutes and 9 seconds shows as
			// 1:2:5:9.
			statLabel.text = timeRemaining.Days + ":" + timeRemaining.Hours + ":" + timeRemaining.Minutes + ":" + timeRemaining.Seconds;
		}
	}
}
