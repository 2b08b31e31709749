/*
 * Shows the rewards for a finished mission and credits them to the coach when it closes.
 * SetMission fills the labels and links the mission. Close pays coins, cash and fans, saves, and
 * clears the link so rewards are paid once. It then refreshes the stat strip and sets the world
 * menu back to subNone. Quitting while the panel is still shown pays the same rewards.
 */
using UnityEngine;

public class MissionComplete : UI_Element
{
	public UILabel missionName, rewardLabel, fansLabel, coinsLabel, cashLabel;
	private Recieves_Callback caller;
	private Mission linkedMission;
	
	public override UI_Element.UI_ElementTypes UI_ElementType
	{
		get
		{
			return UI_Element.UI_ElementTypes.MISSION_COMPLETE;
		}
	}
	
	void OnApplicationQuit()
	{
		// Covers quitting before the player closes the panel; Close would otherwise never run to
		// credit the mission.
		if (this.gameObject.active && linkedMission != null)
		{
			Debug.Log("Quitting Application: Updating Coach Values");
			FSSave.Data.coach.CollectCoins(linkedMission.reward_Coin);
			FSSave.Data.coach.CollectCash(linkedMission.reward_Cash);
			FSSave.Data.coach.CollectFans(linkedMission.reward_Fans);
			FSSave.Save();
		}
	}
	
	public override void DisplayUIElement (bool active, UI_Element m)
	{
		if (active)
		{
			Open(m);
		}
		else
		{
			Close();
		}
	}
	
	public void OnDisable()
	{
	}
	
	private void Open(UI_Element m)
	{
		if (FSAudio.Self) { FSAudio.PlaySound(FSAudio.MissionComplete); }
		
		this.gameObject.SetActiveRecursively(true);
	}
	
	private void Close() 
	{
		if (linkedMission != null)
		{
			FSSave.Data.coach.CollectCoins(linkedMission.reward_Coin);
			FSSave.Data.coach.CollectCash(linkedMission.reward_Cash);
			FSSave.Data.coach.CollectFans(linkedMission.reward_Fans);
			FSSave.Save();
			
			// Clearing the link keeps a later Close or quit from paying the same rewards again.
			linkedMission = null;
		}

		((StatStrip)Manager_UI.GetUIElement(UI_ElementTypes.STAT_STRIP)[0]).RefreshValues();		
		
		this.gameObject.SetActiveRecursively(false);
		((MenuWorld)Manager_UI.GetUIElement(UI_ElementTypes.MENU_WORLD)[0]).State = MenuWorld.subMenus.subNone;
	}
	
	public void PressedPost()
	{
		Manager_Game.facebookManager.FacebookFeedPost_Self_DialogBox("I just completed the mission " + missionName.text + " in FutureStars: Basketball Dreams! Watch as I get closer to total Basketball Dominance!", null, null, null);
		PressedNext();
	}
	
	/// <summary>
	/// Rewards are credited by Close before the notification closes and before the caller's
	/// callback runs.
	/// </summary>
	private void PressedNext()
	{
		Close();
		Manager_Game.uiManager.OnNotificationClose();
		if (caller != null)
		{
			caller.OnCallback();
		}
	}
	
	public void SetMission(Mission m, Recieves_Callback callbackSource)
	{
		if (!this.gameObject.active) this.gameObject.SetActiveRecursively(true);
		linkedMission = m;
		caller = callbackSource;
		missionName.text = m.missionTitle;
		// Cleared first, so a separator is added only before the second section; for two unlocked
		// missions the text is the heading then each title on its own line.
		rewardLabel.text = string.Empty;
		fansLabel.text = m.reward_Fans.ToString();
		cashLabel.text = m.reward_Cash.ToString();
		coinsLabel.text = m.reward_Coin.ToString();
		
		if (m.unlock_Mission != null && m.unlock_Mission.Length > 0)
		{
			if (rewardLabel.text != string.Empty) { rewardLabel.text += "\n\n"; }
			rewardLabel.text += "YOU HAVE UNLOCKED NEW MISSIONS:";
			for (int j = 0; j < m.unlock_Mission.Length; j++)
			{
				rewardLabel.text += "\n";
				rewardLabel.text += m.unlock_Mission[j].missionTitle;
			}
		}
		if (m.unlock_Buidling != null && m.unlock_Buidling.Length > 0)
		{
			if (rewardLabel.text != string.Empty) { rewardLabel.text += "\n\n"; }
			rewardLabel.text += "YOU HAVE UNLOCKED NEW BUILDINGS:";
			for (int j = 0; j < m.unlock_Buidling.Length; j++)
			{
				rewardLabel.text += "\n";
				rewardLabel.text += m.unlock_Buidling[j].buildingName;
			}
		}
	}
}
