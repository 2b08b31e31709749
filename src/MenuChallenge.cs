/*
 * Shows a received challenge and lets the player accept it. Setup stores the challenge in
 * Manager_Game.instance, and accepting opens the named minigame in receiving-challenge mode.
 */
using UnityEngine;

public class MenuChallenge : UI_Element
{
	public UILabel mainText;
	
	private Challenge currentChallenge;
	
	public override UI_ElementTypes UI_ElementType
	{
		get { return UI_ElementTypes.MENU_CHALLENGE; }	
	}
	
	public override void DisplayUIElement ( bool active )
	{
		base.DisplayUIElement(active);
		if(active)
		{
			cam.gameObject.SetActiveRecursively(true);
		}
	}
	
	
	/// <summary>
	/// If the challenger isn't found in the saved accounts, the text and game state are left
	/// untouched, although currentChallenge is still stored.
	/// </summary>
	public void Setup(Challenge recievedChallenge)
	{
		currentChallenge = recievedChallenge;
		FSAccount challenger = FSSave.Data.FindByChatID(recievedChallenge.challenger_ID);
		if(challenger != null)
		{
			mainText.text = challenger.name + " has challenged you in " + recievedChallenge.challenge_Name.ToString().Replace("_", " ") + " with a score of " + recievedChallenge.score_target + ". Do you accept the challenge?";
			Manager_Game.instance.ChallengeID = challenger;
			Manager_Game.instance.currentChallenge = recievedChallenge;
		}
	}
	
	/// <summary>
	/// Relies on Setup having run. challenge_Name must match a Minigame.MinigameType name exactly,
	/// or Enum.Parse throws.
	/// </summary>
	void PressedYes()
	{
		MenuMinigames mg = (MenuMinigames)Manager_UI.GetUIElement(UI_ElementTypes.MENU_MINIGAMES)[0];
		Manager_Game.instance.minigameMode = Manager_Game.MinigameMode.RECEIVING_CHALLENGE;
		mg.selectionType = MenuMinigames.MinigameSelection.NORMAL;
		mg.SetMinigame((int)System.Enum.Parse(typeof(Minigame.MinigameType), currentChallenge.challenge_Name));
	}
	
	void PressedNo()
	{
		PressedCancel();
	}
	
	public override void PressedCancel()
	{
		DisplayUIElement(false);
	}
}
