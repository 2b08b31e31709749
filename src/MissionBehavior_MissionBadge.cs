using UnityEngine;

/// <summary>
/// Shows the mission-complete badge for the linked mission. The badge pays the rewards when it is
/// closed, so a Mission with this behavior does not pay them itself.
/// </summary>
public class MissionBehavior_MissionBadge : MissionBehavior {

	public override void DoBehavior() {
		Manager_Game.uiManager.DisplayMissionCompleteBadge(linkedMission, this);
	}
}
