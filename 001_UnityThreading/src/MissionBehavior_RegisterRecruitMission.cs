using UnityEngine;

/// <summary>
/// Takes over the recruit flow for the linked mission: registered as AIPicker's acquire callback,
/// it puts the acquired player on the roster, saves and sends the roster and recruit events,
/// which AIPicker then leaves to it.
/// </summary>
public class MissionBehavior_RegisterRecruitMission : MissionBehavior {

	public override void DoBehavior() {
		Manager_Game.instance.Picker.SetAquireCallback(this);
	}

	// the player on the card was acquired
	public override void OnCallback() {
		FSPlayer player = Manager_Game.instance.Picker.getCurrentPlayer();
		FSPlayer saved = FSSave.GetPlayer(player.playerID);

		// An already saved player is updated in place; an unsaved one is added as new.
		if(saved != null) {
			saved.teamLevel = 0;
		} else {
			player.teamLevel = 0;
			FSSave.NewPlayer(player);
		}
		FSSave.Save();

		Manager_Game.mManager.SendMissionEvent(Mission.MissionType.ROSTER, player);
		Manager_Game.mManager.SendMissionEvent(Mission.MissionType.RECRUIT, player);
	}
}
