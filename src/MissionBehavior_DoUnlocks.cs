using UnityEngine;

/// <summary>
/// An end behavior that shows the mission-complete badge and only unlocks what the mission
/// unlocks once the badge is closed. While it is there, Mission leaves the unlocks to it.
/// </summary>
public class MissionBehavior_DoUnlocks : MissionBehavior_End_MissionBadge {

	// the badge was closed
	public override void OnCallback() {
		linkedMission.DoUnlocks(true);
		((MenuWorld)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0]).UpdateMissionNumber();
	}
}
