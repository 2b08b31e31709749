/*
 * Asks the player to confirm leaving a minigame. On "Yes", it closes the minigame's options, pause
 * and main UI, sets the time scale back to 1 and reloads the current environment. The dialog
 * reports the choice back through OnCallback(int).
 */
using UnityEngine;

public class MinigameExit : Recieves_Callback 
{
	public void OnButtonPress_MinigameExit()
	{
		Debug.Log("MinigameExit: On button press");
		Manager_Game.uiManager.Override_DisplayDialogBox(string.Empty, "Are you sure you want to quit this minigame?          (All unsaved progress will be lost)", string.Empty, "Yes", "No", this);
	}
	
	public override void OnCallback()
	{

	}
	
	public override void OnCallback( int playerChoice )
	{
		if( playerChoice == 0 ) // The player has chosen "Yes"
		{
			Manager_UI.DisableUIElement( UI_Element.UI_ElementTypes.MINIGAME_OPTIONS );
			Manager_UI.DisableUIElement( UI_Element.UI_ElementTypes.MINIGAME_PAUSEMENU );
			Manager_UI.DisableUIElement( UI_Element.UI_ElementTypes.MINIGAME_UI );
			
			Time.timeScale = 1.0f;
			Manager_Game.LoadEnvironment( Manager_Game.currentEnvironment );
		}
	}
}
