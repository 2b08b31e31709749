using UnityEngine;

/// <summary>
/// On the first visit of an environment, starts the linked mission.
/// </summary>
public class MissionBehavior_FirstMissionInLevel : MissionBehavior {

	public override void DoBehavior() {
		linkedMission.UnlockMission();
	}
}
