using UnityEngine;

/// <summary>
/// On the first visit of an environment, marks the environment seen and starts the linked
/// mission.
/// </summary>
public class MissionBehavior_FirstMissionInLevel : MissionBehavior {

	public override void DoBehavior() {
		FSSave.Data.levelFirstSeen[(int)Manager_Game.currentEnvironment] = true;
		linkedMission.UnlockMission();
	}
}
