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
		Manager_Game.instance.Picker.AddCurrentPlayerToRoster();
	}
}
