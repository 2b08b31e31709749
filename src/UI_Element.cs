/*
 * Base for UI screens and widgets: subclasses report their kind through UI_ElementType and are
 * shown or hidden through DisplayUIElement, with empty virtual hooks for cancel, callbacks and
 * updates to override.
 */
using UnityEngine;

public abstract class UI_Element : Recieves_Callback
{
	public enum UI_ElementTypes
	{
		CARD,
		BACKGROUND_PANEL,
		BUILDING_INFO,
		BUILDING_POPUP,
		DIALOG_VIEW,
		MENU_BUILDER,
		MENU_COURT,
		MENU_COURTEDITOR,
		MENU_FRIENDS,
		MENU_MISSIONS,
		MENU_ROSTER,
		MENU_SIM,
		MENU_WORLD,
		MENU_PHONE,
		MENU_MINIGAMES,
		MENU_LEVELSELECT,
		MENU_CASH,
		MENU_CHAT,
		MENU_CHALLENGE,
		MENU_CHALLENGE_SELECT,
		MINIGAME_PAUSEMENU,
		MINIGAME_OPTIONS,
		MINIGAME_END,
		MISSION_COMPLETE,
		STAT_STRIP,
		TIP_VIEW,
		TOOL_TIP,
		TEST_MINIGAME,
		YES_NO_DIALOG,
		MINIGAME_UI,
		TROPHY_ROOM_UI,
		ABSTRACT,
		BUILDING_UPGRADE
	}

	public Camera cam;
	protected UI_Element master;

	public abstract UI_ElementTypes UI_ElementType {
		get;
	}

	public virtual void PressedCancel ()
	{
	}

	public virtual void DisplayUIElement (bool active)
	{
		// Forwards with a null element, so a subclass only needs to override the two-argument form
		// to cover both calls.
		DisplayUIElement (active, null);
	}

	public virtual void DisplayUIElement (bool active, UI_Element m)
	{
		if (gameObject != null) {
			// Activates or deactivates this object together with all its children.
			gameObject.SetActiveRecursively (active);
		}
	}

	public override void OnCallback ()
	{
	}

	public override void OnCallback (int playerChoice)
	{
	}

	public virtual void UpdateUIElement ()
	{
	}
}
