/*
 * Shows the recruited players as a grid of panels and routes clicks on them by a selection state.
 * In practice mode a click offers a practice dialog, in minigame mode it picks the player and
 * loads the minigame, and in sim mode it toggles the player in the court menu's game list. The
 * list comes from FSSave, is filtered by level or left unfiltered, is sorted by one stat and is
 * then bound to the grid panels. RebuildTags does all three steps, while a sort change only
 * re-sorts and rebinds. Callers set SelectionState before showing the menu, because hiding it
 * resets the state to practice.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Menus/Roster Menu")]
public class MenuRoster : MenuBase {
	public GameObject rosterPanel;
	public DropDown filterDropdown;
	public DropDown sortDropdown;
	public GameObject teamPracticeButton;
	
	public UILabel menuTitle;
	public UILabel transferLabel;
	public GameObject transferButton;

	builderCam bCam;
	int camID;
	AIPicker picker;
	/// <summary>
	/// When true, PressedCancel returns the camera to building camID and turns the picker off
	/// instead of running the base cancel, and it is cleared there.
	/// </summary>
	bool recruiting;
	
	/// <summary>
	/// Player last passed to ShowTooltip; TransferClicked acts on it.
	/// </summary>
	private FSPlayer statsPlayer;
	
	public GameObject clickArrow;
	/// <summary>
	/// Stored by ActivateArrow and applied to clickArrow only the next time the menu is shown.
	/// </summary>
	bool arrow;
	

	//Enums
	public enum PlayerMax {
		/// <summary>
		/// Every member is 10, so all four names share one underlying value; GetMaxForLevel returns
		/// them and ShowTooltip compares a level's player count against the int value.
		/// </summary>
		STREET = 10,
		HIGHSCHOOL = 10,
		COLLEGE = 10,
		PRO = 10
	}
	
	/// <summary>
	/// Decides what a panel click, the team practice button and cancel do; see PressedPanelButton,
	/// TeamPracticePressed and PressedCancel.
	/// </summary>
	public enum PlayerSelectionState{
		PRACTICE,
		MINIGAME,
		SIM
	}
	
	/// <summary>
	/// Stays -1 until Start copies FSUtility.curLevel; RosterLevelPressed ignores a press for the
	/// level already stored.
	/// </summary>
	int curRosterLevel = -1;
	/// <summary>
	/// Holds FSPlayer objects in display order; after SetupPanels, grid instance i shows element i.
	/// </summary>
	ArrayList displayedPlayers = new ArrayList();
	/// <summary>
	/// Values 0 to 3 select one level through FSSave.GetPlayersInLevel, and 4 selects every
	/// recruited player (see RebuildTags).
	/// </summary>
	int curFilter = 4;		//Initialize to no filter
	/// <summary>
	/// Index into FSPlayer.GetMinStats() that is used as the sort key and is passed to each panel's
	/// Setup.
	/// </summary>
	int curSort = 4;			//Initialize to sort by overall
	/// <summary>
	/// Player ID whose stats tooltip is open, or -1 when none is open; ViewStatsPressed toggles
	/// against it.
	/// </summary>
	int displayedIndex = -1;
	
	PlayerSelectionState selectionState=PlayerSelectionState.PRACTICE;

	public PlayerSelectionState SelectionState{
		get{return selectionState;}
		set{selectionState = value;}
	}


	public override UI_Element.UI_ElementTypes UI_ElementType{
		get{return UI_ElementTypes.MENU_ROSTER; }
	}
	// Use this for initialization
	void Start () {
		// Both lookups scan the scene once; PressedCancel uses bCam and picker later.
		bCam = (builderCam) FindObjectOfType(typeof(builderCam));
		picker = (AIPicker) FindObjectOfType(typeof(AIPicker));
		// displayedPlayers is still the empty list created with the field, so the label starts at
		// SHOW ALL (0).
		if(displayedPlayers != null){
			filterDropdown.dropDownLabel.text = "SHOW ALL (" + displayedPlayers.Count + ")";
		}else{
			filterDropdown.dropDownLabel.text = "SHOW ALL (0)";
		}
		sortDropdown.dropDownLabel.text = "OVERALL";
		curRosterLevel = FSUtility.curLevel;
	}

	public override void DisplayUIElement(bool active, UI_Element m)
	{
		// The filter follows the state the caller set: sim mode lists only the current level's
		// players, and the other modes list all recruited players (4).
		if(SelectionState == PlayerSelectionState.SIM){
			curFilter = FSUtility.curLevel;
		}else{
			curFilter = 4;
		}

		master = m;
		base.DisplayUIElement(active, m);
		if(active){
			filterDropdown.ExpandDropdown(false);
			sortDropdown.ExpandDropdown(false);

					// Each mode sets its own title. Minigame and sim hide the team practice
					// button, and sim also hides the filter dropdown so the level filter chosen
					// above stays fixed.
					switch(SelectionState){
					case PlayerSelectionState.PRACTICE:
							teamPracticeButton.GetComponentInChildren<UILabel>().text = "TEAM PRACTICE";
							menuTitle.text = "ROSTER";
							if(displayedPlayers != null){
								filterDropdown.dropDownLabel.text = "SHOW ALL (" + displayedPlayers.Count + ")";
							}else{
								filterDropdown.dropDownLabel.text = "SHOW ALL (0)";
							}
							break;
					case PlayerSelectionState.MINIGAME:
							menuTitle.text = "CHOOSE A PLAYER TO GET STAT BONUSES";
							teamPracticeButton.SetActiveRecursively(false);
							if(displayedPlayers != null){
								filterDropdown.dropDownLabel.text = "SHOW ALL (" + displayedPlayers.Count + ")";
							}else{
								filterDropdown.dropDownLabel.text = "SHOW ALL (0)";
							}
							break;	
					case PlayerSelectionState.SIM:
								teamPracticeButton.GetComponentInChildren<UILabel>().text = "BEGIN GAME";
								teamPracticeButton.SetActiveRecursively(false);
								filterDropdown.gameObject.SetActiveRecursively(false);
							menuTitle.text = "CHOOSE PLAYERS FOR THE SIMULATION GAME";
							break;	
					
					}
				
			cam.gameObject.SetActiveRecursively(true);
			// Applies the flag last set by ActivateArrow.
			clickArrow.SetActiveRecursively(arrow);
		}else{
			// Hiding always drops back to practice mode, so a caller that wants minigame or sim
			// mode sets SelectionState again before each showing.
			SelectionState = PlayerSelectionState.PRACTICE;
		}
	}

	//Returns the maximum number of players for the level
	public static PlayerMax GetMaxForLevel(int level){
		// Levels 0 to 3 all return STREET (10); any other level returns 0, which the int cast in
		// ShowTooltip reads as a cap of zero.
		switch(level){
			case 0: {return PlayerMax.STREET;}
			case 1: {return PlayerMax.STREET;}
			case 2: {return PlayerMax.STREET;}
			case 3: {return PlayerMax.STREET;}
			default: return 0;
		}
	}

	void Acquire(){
		PressedCancel();
	}
	
	public override void PressedCancel ()
	{
		((MenuWorld)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0]).State = MenuWorld.subMenus.subNone;
		
		// In sim mode the camera first blends back to the view named "last"; the world menu's
		// submenu state was already cleared just above in every mode.
		if(SelectionState == PlayerSelectionState.SIM){
			bCam.BlendTo("last");
		}		
		// While recruiting, cancel only restores the building camera, rebuilds the grid and turns
		// the picker off; the base cancel runs only when not recruiting.
		if( recruiting ){
			bCam.BlendToBuilding(camID);
			recruiting = false;
			RebuildTags();
			picker.Deactivate();
		}else{
			base.PressedCancel();
		}
	}

	public override void RebuildTags()
	{
		// Puts the panel camera back at tCamPos before the grid is rebuilt.
		tCam.transform.localPosition = tCamPos;
		
		// The list is replaced first, then sorted by the current key, then the grid is sized to
		// its count so that SetupPanels can fill panel i with player i.
		if(curFilter != 4){
			displayedPlayers = FSSave.GetPlayersInLevel(curFilter);
		}else{
			displayedPlayers = FSSave.GetRecruitedPlayers();
		}
		
		SortPlayers(curSort);
		
		// Instantiate all the grid elements
		grid.InstantiateElements( displayedPlayers.Count );
		
		SetupPanels();
	}

	protected override void PressedPanelButton (int id)
	{
		// id is a player ID, since it is passed to FSSave.GetPlayer. Negative ids are ignored in
		// every mode, and GetPartIndex turns the ID into the panel index that the dialogs need.
		if(selectionState == PlayerSelectionState.PRACTICE){
			if(id >= 0){
				Manager_Game.pManager.DisplayDialogBox_StartPractice(id, GetPartIndex(id));
			}
		}else if (selectionState == PlayerSelectionState.MINIGAME){
			if(id >= 0){
				// State returns to practice before PressedCancel, so the sim-only camera blend
				// there is skipped and the menu is not left in minigame mode.
				selectionState = PlayerSelectionState.PRACTICE;
				Manager_Game.instance.MinigameCurrentPlayer = FSSave.GetPlayer(id);
				PressedCancel();
				Manager_Game.loadMinigame(Manager_Game.Minigame_Static);
			}
		}else if (selectionState == PlayerSelectionState.SIM){
			if(id >= 0){
			   // Only players in the NORMAL state (not practising or injured) can be toggled
			   // for the simulation; other clicks are ignored.
			   if(FSSave.GetPlayer(id).GetPlayerState() == FSPlayer.playerStates.NORMAL){
					MenuCourt courtMenu = (MenuCourt)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_COURT)[0];
					
					// A true result marks the panel selected. A false result is treated as a
					// deselect: the player is removed from the court menu's game list and the
					// panel mark is cleared.
					if(courtMenu.AddPlayerForGame(FSSave.GetPlayer(id))){
						//Set current selection to true
						grid.GridInstances[GetPartIndex(id)].GetComponent<PlayerPart>().SetSelectedSim(true);
					}else{
						//Set current selection to false
						courtMenu.RemovePlayerForGame(FSSave.GetPlayer(id));
						grid.GridInstances[GetPartIndex(id)].GetComponent<PlayerPart>().SetSelectedSim(false);
					}	
				}			
			}
		}
	}
	
	void TeamPracticePressed(){
		
		if(selectionState == PlayerSelectionState.MINIGAME){
			
		}else if(selectionState == PlayerSelectionState.PRACTICE){
			// Team practice starts only if FSSave reports a player available; otherwise an OK-only
			// dialog explains why.
			if(FSSave.PlayerAvailableForGame()){
				Manager_Game.pManager.DisplayDialogBox_StartTeamPractice();				
			}
			else{
			   	Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Sorry, but you don't have any players available to practice right now.", "OK", null);
		
			}
		}else if(selectionState == PlayerSelectionState.SIM){
	 		// In sim mode this button, labelled BEGIN GAME by DisplayUIElement, hands control to
	 		// the court menu to start the game.
	 		MenuCourt courtMenu = (MenuCourt)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_COURT)[0];
			courtMenu.EnterMinigame();			
		}
	}
	
	protected void OnPracticeCancelButton(int id)
	{
		// Ending a practice is offered for any non-negative player ID, except in minigame mode.
		if(id >=0){
			if(selectionState != PlayerSelectionState.MINIGAME){	
				Manager_Game.pManager.DisplayDialogbox_EndPractice(id, GetPartIndex(id));
			}
		}
	}
	
	public void SetPracticeUI(int id){
		// Unlike most methods here, id is taken as a grid index, not a player ID.
		grid.GridInstances[id].GetComponent<PlayerPart>().SetPractice();
	}
	
	public void SetTeamPracticeUI(){
		for( int i = 0; i < grid.GridInstances.Length; i++) {
			// Marks each panel whose player reports IsTraining and leaves the other panels
			// unchanged.
			if(grid.GridInstances[i].GetComponent<PlayerPart>().player.IsTraining()){
				grid.GridInstances[i].GetComponent<PlayerPart>().SetPractice();
			}
		}
	}



	public void RosterLevelPressed(int level){
		if(level == curRosterLevel) return;
		 
		curRosterLevel = level;
		RebuildTags();
		
	}
	
	public int GetCurRosterLevel(){
		return curRosterLevel;
	}
	
	//For drop down
	public void OnFilterSelect(){
		// In sim mode the filter is fixed by DisplayUIElement, so selections are ignored; choosing
		// the current filter again is ignored too.
		if(SelectionState == PlayerSelectionState.SIM){
			return;
		}
		if(filterDropdown.SelectedItem == curFilter) return;
		curFilter = filterDropdown.SelectedItem;
		
		// The rebuild runs before the label is set, so the label shows the count of the new list,
		// e.g. COLLEGE (3) when FSSave returns three level-2 players.
		RebuildTags();
		
		switch(filterDropdown.SelectedItem){
			case 0:
				filterDropdown.dropDownLabel.text = "STREET (" + displayedPlayers.Count + ")"; break;
			case 1:
				filterDropdown.dropDownLabel.text = "HIGH SCHOOL (" + displayedPlayers.Count + ")"; break;
			case 2:
				filterDropdown.dropDownLabel.text = "COLLEGE (" + displayedPlayers.Count + ")"; break;
			case 3:
				filterDropdown.dropDownLabel.text = "PROFESSIONAL (" + displayedPlayers.Count + ")"; break;
			case 4:
				filterDropdown.dropDownLabel.text = "SHOW ALL (" + displayedPlayers.Count + ")"; break;
		}
	}
	
	//For drop down
	public void OnSortSelect(){
		// A sort change keeps the same list and grid size, so the panels only need re-sorting and
		// rebinding, not a full RebuildTags.
		if(sortDropdown.SelectedItem == curSort) return;
		
		SortPlayers(sortDropdown.SelectedItem);
		
		SetupPanels ();
	}
	
	void SortPlayers(int stat){
		// Bubble sort, descending by GetMinStats()[stat]. A pair swaps only when the first key is
		// strictly smaller, so ties keep their order. With keys 3, 7, 5 the first pass swaps 3 and
		// 7, then 3 and 5, giving 7, 5, 3, and the later passes make no swaps.
		curSort = stat;

		// Sort them
		FSPlayer sortedPlayer;
		for(int j = 1; j < displayedPlayers.Count; j++){		
			for(int i = 0; i < displayedPlayers.Count - 1; i++){
				if( ((FSPlayer)displayedPlayers[i]).GetMinStats()[curSort] < ((FSPlayer)displayedPlayers[i+1]).GetMinStats()[curSort] ){
					sortedPlayer = (FSPlayer)displayedPlayers[i];
					displayedPlayers[i] = displayedPlayers[i+1];
					displayedPlayers[i+1] = sortedPlayer;
				}
			}
		}
	}
	
	protected override void SetupPanels ()
	{
		// Set up the player panels
		for(int i = 0; i < displayedPlayers.Count; i++){
			// Relies on the grid holding at least displayedPlayers.Count instances, which
			// RebuildTags ensures by instantiating that many.
			grid.GridInstances[i].GetComponent<PlayerPart>().Setup(rosterPanel, (FSPlayer)displayedPlayers[i], curSort);
		}
	}
	
	public override void ShowTooltip (FSPlayer player, bool on)
	{
		// The player is kept for TransferClicked even when the tooltip is hidden with null.
		statsPlayer = player;
		
		statTooltip.SetActiveRecursively(on);
		statTooltip.GetComponent<FollowCursor>().enabled = true;
		
		if(statsPlayer != null){
			// If the player can advance, the reason label is hidden and the transfer button is
			// left as it is. Otherwise the button is hidden and the label gives the first reason
			// that matches.
			if(statsPlayer.CheckAdvancement()){
				transferLabel.gameObject.SetActiveRecursively(false);
			}else{
				transferButton.SetActiveRecursively(false);
				// For example, a level-1 player gets the full message when level 2 already holds
				// 10 players, its cap. Players at level 3 skip this check.
				if(statsPlayer.teamLevel < 3 && FSSave.GetPlayersInLevel(statsPlayer.teamLevel + 1).Count >= (int)GetMaxForLevel(statsPlayer.teamLevel + 1)){
					transferLabel.text = "THE ROSTER FOR THE NEXT LEVEL IS FULL";
				}else if (FSSave.GetLevelReached() > statsPlayer.teamLevel){
					transferLabel.text = statsPlayer.GetPointsNeeded() + " MORE POINTS TO TRANSFER";
				}
				else{
					transferLabel.text = "UNLOCK THE NEXT LEVEL TO TRANSFER";
				}
			}
		}
			
		// Setup all the player part stats bar
		if(on){
			// The bars are bound only when the tooltip is shown; hiding it leaves them on the last
			// player.
			PlayerStatBar[] bars = statTooltip.GetComponentsInChildren<PlayerStatBar>();
			for(int i = 0; i < bars.Length; i++)
				bars[i].SetPlayer(player);
		}
	}
	
	void ViewStatsPressed (int id){
		// Clicking the same player's stats again closes the tooltip, and clicking another player
		// switches it.
		if(id == displayedIndex){
			displayedIndex = -1;
			ShowTooltip(null, false);
		}
		else{
			displayedIndex = id;
			ShowTooltip(FSSave.GetPlayer(id), true);
		}
	}

	void TransferClicked(){
		if(statsPlayer != null){
			// After the transfer the panels are rebound from the current list without fetching it
			// again, then the tooltip is closed.
			statsPlayer.TransferUp();
			SetupPanels();
			
			statTooltip.SetActiveRecursively(false);
		}
	}

	public PlayerPart GetStatBar(int playerID){
		int partIndex = GetPartIndex (playerID);
		// Returns null when the grid is not built or the ID has no panel (GetPartIndex gives -1).
		if(grid.GridInstances==null || partIndex < 0 || partIndex >= grid.GridInstances.Length){
			return null;
		}else{
			return grid.GridInstances[partIndex].GetComponent<PlayerPart>();
		}
	}
	
	int GetPartIndex(int id){
		// Linear scan that compares each panel's player ID and returns the first match or -1; null
		// slots are skipped.
		if(grid.GridInstances != null){
			for(int i = 0; i < grid.GridInstances.Length; i++){
				if(grid.GridInstances[i] != null && grid.GridInstances[i].GetComponent<PlayerPart>().player.playerID == id){
					return i;
				}
			}
		}
		return -1;
	}
	
	public void ActivateArrow(bool active){
		arrow = active;
	}
}
