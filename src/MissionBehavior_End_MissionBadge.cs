using UnityEngine;

/// <summary>
/// The end behavior that shows the mission-complete badge. The badge pays the rewards when it is
/// closed, so a Mission with this behavior does not pay them itself.
/// </summary>
public class MissionBehavior_End_MissionBadge : MissionBehavior_End {

	public override void DoBehavior() {
		Manager_Game.uiManager.DisplayMissionCompleteBadge(linkedMission, this);
	}
}
