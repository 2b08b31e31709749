/*
 * Lists the games in the game manager's minigameList in a grid and starts the one the player
 * picks. RebuildTags refills displayedGames, sizes the grid to match, and then has SetupPanels
 * give each panel its Minigame and index. When selectionType is CHALLENGE, games whose type is in
 * excludeFromChallenges are left out of the list. A panel press goes to SetMinigame, which stores
 * a scene name and then either opens the roster so a player can be chosen or loads the minigame
 * directly. PressedUnlock and OnCallback share unlockingGame: the first records which game the
 * purchase dialog is about, and the second spends the cash.
 */
using UnityEngine;
using System.Collections;

public class MenuMinigames : MenuBase {
	
	public enum MinigameSelection{NORMAL,CHALLENGE};
	public UILabel menuTitle;
	public MinigameSelection selectionType;
	public Minigame.MinigameType[] excludeFromChallenges;
	private ArrayList displayedGames = new ArrayList();
	/// <summary>
	/// Index into displayedGames of the game whose unlock dialog is open. It is -1 until
	/// PressedUnlock sets it, and OnCallback reads it.
	/// </summary>
	private int unlockingGame = -1;
	
	public override UI_ElementTypes UI_ElementType{
		get{
			return UI_ElementTypes.MENU_MINIGAMES;
		}
		
	}
			
	public override void DisplayUIElement(bool active,UI_Element m){
		base.DisplayUIElement(active,m);
		// On hiding, the selection resets to NORMAL, so a later opening shows the full list unless
		// a caller sets CHALLENGE again.
		if(active){
			
			if(selectionType==MinigameSelection.NORMAL)
				menuTitle.text = "GAMES";
			else if(selectionType==MinigameSelection.CHALLENGE)
				menuTitle.text="CHOOSE THE CHALLENGE GAME";
			
			
			
			((MenuWorld)Manager_UI.GetUIElement(UI_ElementTypes.MENU_WORLD)[0]).State = MenuWorld.subMenus.subMinigames;
		}
		else
			selectionType = MinigameSelection.NORMAL;
	}
	
	protected override void SetupPanels(){
		for(int i = 0;i<displayedGames.Count;i++){
			// Panel i pairs with displayedGames[i]. RebuildTags sizes the grid to
			// displayedGames.Count before calling this, so the indexes line up.
			grid.GridInstances[i].GetComponent<MinigamePanel>().Setup(gameObject,(Minigame)displayedGames[i],i);
		}
	}
	
	public override void RebuildTags(){
		
		tCam.transform.localPosition = tCamPos;
		
		displayedGames.Clear();
		for(int i = 0;i<Manager_Game.instance.minigameList.Length;i++){
			if(selectionType == MinigameSelection.CHALLENGE)
			{
				bool excluded = false;
				
				// Duplicate entries in excludeFromChallenges are harmless because the flag is only
				// ever set to true. For example, one excluded type in a list of five games leaves
				// four challenge panels.
				foreach(Minigame.MinigameType mt in excludeFromChallenges)
				{
					if(mt.Equals(Manager_Game.instance.minigameList[i].minigameType))
						excluded = true;
				}
				if(!excluded)
					displayedGames.Add(Manager_Game.instance.minigameList[i]);
			}
			else
				displayedGames.Add(Manager_Game.instance.minigameList[i]);
				
		}
		grid.InstantiateElements(displayedGames.Count);
		SetupPanels();
	}
		
	protected override void PressedPanelButton(int id){
		if(id <0)return;
		
		SetMinigame(id);
	}
	
	private void PressedUnlock(int id){
		if(id<0)return;
		
		// This only checks the price. The cash is spent in OnCallback once the dialog returns a
		// choice.
		if(FSSave.GetCoach().cash < ((Minigame)displayedGames[id]).unlockCost){
			Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY,"Sorry, you don't have enough cash to unlock this game.","OK"
												,null);
		}
		else{
			Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY,"Would you like to unlock this minigame for "+ ((Minigame)displayedGames[id]).unlockCost +" cash?","YES","NO",this);
			unlockingGame = id;
		}
		
	}
	
	public override void OnCallback(int playerChoice){
		// A choice of 0 spends the cost of the game at unlockingGame, marks it unlocked, and
		// saves. It then refreshes the stat strip and rebuilds the panels so the unlock shows.
		if(playerChoice == 0){
			FSSave.SpendCash(((Minigame)displayedGames[unlockingGame]).unlockCost);
			FSSave.SetUnlockedMinigame((Minigame)displayedGames[unlockingGame],true);
			FSSave.Save();
			
			((StatStrip)Manager_UI.GetUIElement(UI_ElementTypes.STAT_STRIP)[0]).RefreshValues();
			RebuildTags();
		}
	}
	
	public override void PressedCancel(){
		base.PressedCancel();
		// Leaving the menu clears any SENDING_CHALLENGE mode that SetMinigame may have set.
		Manager_Game.instance.minigameMode = Manager_Game.MinigameMode.NORMAL;
	}
	
	public void SetMinigame(int id)
	{
		if(selectionType==MinigameSelection.CHALLENGE)
			Manager_Game.instance.minigameMode = Manager_Game.MinigameMode.SENDING_CHALLENGE;
		
		// The id is the panel index, mapped to scene names by fixed numbers. Ids 5 and any
		// unlisted id keep the previous Minigame_Static. Id 9 runs a simulated court game and
		// returns without loading a scene.
		switch(id){
			case 0:
				Manager_Game.Minigame_Static = "BallPump";
				break;
			case 1:
				Manager_Game.Minigame_Static = "ThreePointMinigame";
				break;
			case 2:
				Manager_Game.Minigame_Static = "LockerMatchup";
				break;
			case 3:
				Manager_Game.Minigame_Static = "BackboardBreaker";
				break;
			case 4:
				Manager_Game.Minigame_Static = "Runner";
				break;
			case 5:
				break;
			case 6:
				Manager_Game.Minigame_Static = "PassIt";
				break;
			case 10:
				Manager_Game.Minigame_Static = "Stars";
				break;
			case 7:
				Manager_Game.Minigame_Static = "Theater";
				break;
			case 9:
				DisplayUIElement(false);
				if(((MenuCourt)Manager_UI.GetUIElement(UI_ElementTypes.MENU_COURT)[0]).PressedSim())
				{
					((MenuWorld)Manager_UI.GetUIElement(UI_ElementTypes.MENU_WORLD)[0]).State = MenuWorld.subMenus.subCourt;
				}
				return;
			default:
				break;
		}
		
		// If a player is available and the roster action is allowed, the roster opens in MINIGAME
		// selection mode. Otherwise the stored minigame loads at once with no current player.
		if(FSSave.PlayerAvailableForGame() && UserActionLock.CheckAction(UserActionLock.UserAction.OPEN_ROSTER)){
			
			((MenuRoster)Manager_UI.GetUIElement(UI_ElementTypes.MENU_ROSTER)[0]).SelectionState = MenuRoster.PlayerSelectionState.MINIGAME;
			((MenuWorld)Manager_UI.GetUIElement(UI_ElementTypes.MENU_WORLD)[0]).PressedRoster();
		}else{
			Manager_Game.instance.MinigameCurrentPlayer = null;
			Manager_Game.loadMinigame(Manager_Game.Minigame_Static);
		}
		
	}	
}
