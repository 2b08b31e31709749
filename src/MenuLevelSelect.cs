/*
 * Drives the level map: LevelButton styles each sign by comparing its level with
 * FSSave.GetLevelReached and FSUtility.curLevel, and MenuLevelSelect turns a pressed sign into an
 * environment load. Showing the menu puts the phone menu in its map state and enables it. On
 * OnPhoneOut the map object is shown and every button reruns Setup, so locks and markers follow
 * saved progress.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour 
{
	public int level;
	
	public GameObject lockedSprite;
	public UISprite fgSprite;
	public Color selectedColor;
	public Color otherColor;
	
	public GameObject youAreHere;
	public GameObject locationMarker;
	
	public void Setup()
	{
		// Locked while saved progress is below this sign, e.g. reached 2 leaves level 3 locked and
		// level 2 open.
		lockedSprite.SetActiveRecursively(FSSave.GetLevelReached() < level);
		youAreHere.SetActiveRecursively(FSUtility.curLevel == level); // show markers for current location
		// Reads youAreHere.active as set on the line above, so these two lines must stay in this
		// order.
		locationMarker.SetActiveRecursively(!youAreHere.active); // sometimes youre at a location you already unlocked, so hide locationmarker
		if(FSUtility.curLevel == level){fgSprite.color = selectedColor;} // match their color to the screen
		else{fgSprite.color = otherColor;}		
	}
}

public class MenuLevelSelect : UI_Element 
{
	public LevelButton[] buttons;
	
	public GameObject mapObject;
	
	bool backupScroll = true;
	
	public override UI_Element.UI_ElementTypes UI_ElementType
	{
		get
		{
			return UI_Element.UI_ElementTypes.MENU_LEVELSELECT;
		}
	}
	
	public override void DisplayUIElement(bool active, UI_Element m)
	{
		if(active)
		{
			master = m;
	        this.gameObject.active = true;	
			((MenuPhoneMessages)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_PHONE)[0]).menuState = MenuPhoneMessages.MenuState.MAP; // activate the map
			Manager_UI.EnableUIElement(UI_Element.UI_ElementTypes.MENU_PHONE);
		}
		else
		{
			this.gameObject.SetActiveRecursively(false);
			if(master != null)
			{
				master.PressedCancel();
			}
		}
	}
	
	private void OnSignPressed(int level)
	{
		if(FSSave.GetLevelReached() < level)
		{ // its only clickable in game if you can already get there
			Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Sorry, but you haven't unlocked that level yet.", "OK", null);
			return;
		}
		
		// The menu, map and phone are closed before the level check below.
		DisplayUIElement(false);
		mapObject.SetActiveRecursively(false);
		
		MenuPhoneMessages phone = (MenuPhoneMessages)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_PHONE)[0];
		phone.DisplayUIElement(false);
		
		Manager_UI.EnableWorldScroll(true);
		// Only levels 0, 2 and 3 are mapped; any other value closes the menus and loads nothing.
		switch(level)
		{
			case 0:
				// If the chosen environment is already current, the menus stay closed but no
				// reload happens.
				if(Manager_Game.currentEnvironment == Manager_Game.Environment.Street){return;}
				Manager_Game.LoadEnvironment(Manager_Game.Environment.Street);
				break;
			
			case 2:
				if(Manager_Game.currentEnvironment == Manager_Game.Environment.College){return;}
				Manager_Game.LoadEnvironment(Manager_Game.Environment.College);
				break;
			case 3:
				if(Manager_Game.currentEnvironment == Manager_Game.Environment.Professional){return;}
				Manager_Game.LoadEnvironment(Manager_Game.Environment.Professional);
				break;
		}
	}
	
	public void OnPhoneOut() // some buttons poll the status of the player records, build the menu again when out
	{
		mapObject.SetActiveRecursively(true);	
		
		for(int i = 0; i < buttons.Length; i++)
		{
			buttons[i].Setup();
		}
	}
}
