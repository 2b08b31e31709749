/*
 * Runs the play-selection screen of a simulated game. Opening it builds an offensive and a
 * defensive grid from the Playbook, numbers the plays and works out how far each grid can scroll.
 * The user picks one play per side; once both picks are owned, confirming hands them to SimManager
 * for TeamA, calculates the quarter and shows outcome panels. NextQuarter returns to the pickers
 * until quarter 4 is reached, then shows the stat gains, and PressedNextStats closes the screen,
 * enables the court menu and ends the game. Plays that are not owned can be bought through a
 * confirm dialog, and the purchase completes in PurchaseConfirmed.
 */
using UnityEngine;

public class MenuSim : UI_Element {
	
	Playbook playbook;
	StatStrip stats;
		
	public GameObject defensePanel;
	public GameObject offensePanel;
		
	public UILabel defenseTip;
	public UILabel offenseTip;
	
	public Camera tCamOffense;
	public Camera tCamDefense;
	
	/// <summary>
	/// Start positions of the two grid cameras, captured in Start. Scrolling is measured from them,
	/// and Open puts the cameras back on them.
	/// </summary>
	Vector3 tCamPosOffense;
	Vector3 tCamPosDefense;
	
	builderCam bCam;
	public GameObject confirmButton;
	public GameObject resultsPanel;
	public GameObject statsPanel;
	
	//Updated when a play is selected and is used to prevent setting of play until both offense and defense have been selected
	Play curOffensePlay;
	Play curDefensePlay;
	
	public GridInstantiater gridOffense;
	public GridInstantiater gridDefense;

	//Manager for running the game
	SimManager simManager;
	
	public ResultsScreen teamAStats;
	public ResultsScreen teamBStats;
	
	public UILabel resultsPanelTitle;
	
	public GameObject winnerTag;
	public GameObject loserTag;
	
	public UILabel teamAName;
	public UILabel teamBName;

	public SimOutcomePanel offOutcomePanel;
	public SimOutcomePanel defOutcomePanel;

	public CourtPlayerManager courtPlayers;

	//Info object with the player icon instructing user to select a play
	public GameObject infoObject;
	public ScrollIndicator offensiveScrollIndicator;
	public ScrollIndicator defensiveScrollIndicator;

	public GameObject offenseRightArrow;
	public GameObject offenseLeftArrow;

	public GameObject defenseRightArrow;
	public GameObject defenseLeftArrow;

	/// <summary>
	/// Play waiting for the purchase dialog's answer; PurchaseConfirmed spends its cost and marks
	/// it owned.
	/// </summary>
	Play purchasePlay;
	
	bool needsTip;
	
	MenuCourt courtMenu;
	
	/// <summary>
	/// How far right of its start each grid camera may scroll, worked out in Open; 0 when the grid
	/// fits inside the view.
	/// </summary>
	float camBoundsOffense;
	float camBoundsDefense;
	
	AIPicker picker;
	
	// Use this for initialization
	void Start () {		
		bCam = (builderCam) FindObjectOfType(typeof(builderCam));
		cam.enabled = false;
		
		// These are captured before anything can scroll, so they are the left-most camera
		// positions that the scroll methods clamp to.
		tCamPosOffense = tCamOffense.transform.localPosition;
		tCamPosDefense = tCamDefense.transform.localPosition;
		
		picker = (AIPicker) FindObjectOfType(typeof(AIPicker));
		
		confirmButton.SetActiveRecursively(false);
		
		confirmButton.SetActiveRecursively(false);
		resultsPanel.SetActiveRecursively(false);
		statsPanel.SetActiveRecursively(false);
		
		defensePanel.SetActiveRecursively(false);
		offensePanel.SetActiveRecursively(false);
		
		winnerTag.SetActiveRecursively(false);
		loserTag.SetActiveRecursively(false);
		
		courtMenu = (MenuCourt) FindObjectOfType (typeof(MenuCourt));
		
		// Everything stays hidden and both grid cameras stay off until Open.
		tCamOffense.enabled = false;
		tCamDefense.enabled = false;
	}
	
	public override UI_Element.UI_ElementTypes UI_ElementType{
		get{return UI_ElementTypes.MENU_SIM; }
	}
	
	public override void DisplayUIElement(bool active, UI_Element m)
	{
		if(active){
			// References are found on first display, so these scene objects only need to exist by
			// then.
			if(courtPlayers == null){
				courtPlayers = (CourtPlayerManager) FindObjectOfType(typeof(CourtPlayerManager));
			}
			
			if(playbook == null){
				playbook = (Playbook) FindObjectOfType (typeof(Playbook));
			}
			
			if(simManager == null){
				simManager = (SimManager) FindObjectOfType (typeof(SimManager));
			}
			
			// Open records m as master; m is then hidden, and Close later calls its PressedCancel.
			Open (m);
			
			if(m != null)
				m.DisplayUIElement( false );
		}else{
			Close ();
		}
	}
	
	//Open and close the episode menu when the button is pressed.
	void Open(UI_Element m){
		master = m;
		
		cam.enabled = true;
		gameObject.SetActiveRecursively(true);
		
		RevealPanels();
		
		tCamOffense.enabled = true;
		tCamDefense.enabled = true;
		
		// Outcome panels from an earlier quarter are hidden, and all court players are deactivated
		// while plays are being picked.
		ShowOutcome(false);

		courtPlayers.DeactivateAllPlayers();
		
		tCamOffense.transform.localPosition = tCamPosOffense;
		tCamDefense.transform.localPosition = tCamPosDefense;
		
		// The picker stays disabled while the screen is open; Close turns it back on.
		picker.enabled = false;
		
		//Generate offensive play list
		gridOffense.InstantiateElements(playbook.PlayListOffense.Count);
		
		Play curPlay;
		
		for( int i = 0; i < playbook.PlayListOffense.Count; i++) {
			curPlay = playbook.PlayListOffense[i];
			// playId is rewritten on every open: offence plays take their list position and
			// defence plays follow after them, so ownership saved by playId tells the two apart.
			curPlay.playId = i;
			
			gridOffense.GridInstances[i].GetComponent<EditorItemPlay>().Setup(tCamOffense.transform, gameObject, curPlay);
		}
		
		//Generate defensive play list
		gridDefense.InstantiateElements(playbook.PlayListDefense.Count);
		
		for( int i = 0; i < playbook.PlayListDefense.Count; i++) {
			curPlay = playbook.PlayListDefense[i];
			// For example, with 5 offensive plays those get IDs 0 to 4 and the defensive plays
			// start at 5.
			curPlay.playId = playbook.PlayListOffense.Count + i;
			
			gridDefense.GridInstances[i].GetComponent<EditorItemPlay>().Setup(tCamDefense.transform, gameObject, curPlay);
		}
		
		// No play is selected on open, so the confirm button stays hidden until PlaySelected finds
		// both sides chosen.
		curOffensePlay = null;
		curDefensePlay = null;
		
		confirmButton.SetActiveRecursively(false);
		
		resultsPanel.SetActiveRecursively(false);
		statsPanel.SetActiveRecursively(false);
		
		winnerTag.SetActiveRecursively(false);
		loserTag.SetActiveRecursively(false);
		
		// Scroll limit = grid width minus visible width. Grid extents.x 400 gives a width of 800,
		// and a view 600 wide leaves a limit of 200. A grid narrower than the view would give a
		// negative limit, which is clamped to 0 so it cannot scroll.
		float gridBounds = NGUIMath.CalculateRelativeWidgetBounds(gridOffense.parentTrans).extents.x * 2.0f;
		float viewWidth = tCamOffense.GetComponent<UIViewport>().bottomRight.localPosition.x - tCamOffense.GetComponent<UIViewport>().topLeft.localPosition.x;
		
		camBoundsOffense = gridBounds - viewWidth;
		
		if(camBoundsOffense < 0.0f){
			camBoundsOffense = 0.0f;
		}
		
		gridBounds = NGUIMath.CalculateRelativeWidgetBounds(gridDefense.parentTrans).extents.x * 2.0f;
		viewWidth = tCamDefense.GetComponent<UIViewport>().bottomRight.localPosition.x - tCamDefense.GetComponent<UIViewport>().topLeft.localPosition.x;
		
		
		camBoundsDefense = gridBounds - viewWidth;
		
		if(camBoundsDefense < 0.0f){
			camBoundsDefense = 0.0f;
		}
	}
	
	void Close(){
		// Grid items are destroyed on close and created again by the next Open.
		gridOffense.ClearElements();
		gridDefense.ClearElements();
		resultsPanel.SetActiveRecursively(false);
		statsPanel.SetActiveRecursively(false);
		
		//MAY change (change to the opponents court), but we are just display the players court for now
		if(simManager && simManager.runningSim)
			bCam.BlendTo("court");
		
		// The menu that opened this one gets a cancel, so control returns to it.
		if(master!=null)
		{
			master.PressedCancel();
		}
		
		// Restores what Open turned off: the picker, and the court players needed outside this
		// screen.
		picker.enabled = true;
		
		winnerTag.SetActiveRecursively(false);
		loserTag.SetActiveRecursively(false);
		
		if(courtPlayers){
			courtPlayers.ActivateNeededPlayers();
		}
		
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Runs at open and at the start of each quarter. It refreshes ownership on the existing grid
	/// items, clears both picks and tips, and shows the info prompt again.
	/// </summary>
	public void RevealPanels(){
		defensePanel.SetActiveRecursively(true);
		offensePanel.SetActiveRecursively(true);
		
		gridOffense.parentTrans.gameObject.SetActiveRecursively(true);
		gridDefense.parentTrans.gameObject.SetActiveRecursively(true);
		
		// GridInstances can be null before the first InstantiateElements, because Open calls this
		// before it builds the grids.
		if(gridOffense.GridInstances != null){
			for(int i = 0;i < gridOffense.GridInstances.Length; i ++){
				gridOffense.GridInstances[i].GetComponent<EditorItemPlay>().UpdateOwned();
			}
		}
		
		if(gridDefense.GridInstances != null){
			for(int i = 0;i < gridDefense.GridInstances.Length; i ++){
				gridDefense.GridInstances[i].GetComponent<EditorItemPlay>().UpdateOwned();
			}
		}
		
		ResetSelectedPlays();
		
		infoObject.SetActiveRecursively(true);
		
		defenseTip.text = string.Empty;
		offenseTip.text = string.Empty;
	}
	
	public void HidePanels(){
		defensePanel.SetActiveRecursively(false);
		offensePanel.SetActiveRecursively(false);
		
		gridOffense.parentTrans.gameObject.SetActiveRecursively(false);
		gridDefense.parentTrans.gameObject.SetActiveRecursively(false);
	}
	
	public void PlaysConfirmed(){
		// Expects both curDefensePlay and curOffensePlay to be set, as PlaySelected requires
		// before it shows the confirm button; both plays go to TeamA.
		simManager.SetPlayForTeam(curDefensePlay, simManager.TeamA);
		simManager.SetPlayForTeam(curOffensePlay, simManager.TeamA);
		UnityEngine.Debug.Log("Defense: " + simManager.TeamA.defensePlay);
		UnityEngine.Debug.Log("Offense: " + simManager.TeamA.offensePlay);
		confirmButton.SetActiveRecursively(false);
		
		// The quarter is computed before ShowOutcome so the outcome panels read its results from
		// simManager.
		simManager.CalcQuarterFull();
		
		ShowOutcome(true);
		
		HidePanels();
	}
	
	public void ShowOutcome(bool show){
		offOutcomePanel.gameObject.SetActiveRecursively(show);		
		defOutcomePanel.gameObject.SetActiveRecursively(show);		
		
		if(show){
			offOutcomePanel.UpdateValues(simManager);
			defOutcomePanel.UpdateValues(simManager);
		}
	}
	
	//Use to set page as the curPlay and deactivate the other play
	public void PlaySelected(Play play){
		// Picks are made per side: the chosen play's item is marked and its tip shown, every other
		// item on that side is unmarked, and all colours on that side are refreshed.
		if(play.offensive == true){
			curOffensePlay = play;
			
			for( int i = 0; i < gridOffense.GridInstances.Length; i++) {
				EditorItemPlay editorItemPlay = gridOffense.GridInstances[i].GetComponent<EditorItemPlay>();
				
				if(editorItemPlay.buttonPlay == play){
					editorItemPlay.isSelected = true;
					offenseTip.text = editorItemPlay.buttonPlay.tipText;
				}else{
					editorItemPlay.isSelected = false;
				}
				
				editorItemPlay.UpdateColor();
			}
		}else{
			curDefensePlay = play;
			
			for( int i = 0; i < gridDefense.GridInstances.Length; i++) {
				EditorItemPlay editorItemPlay = gridDefense.GridInstances[i].GetComponent<EditorItemPlay>();
				
				if(editorItemPlay.buttonPlay == play){
					editorItemPlay.isSelected = true;
					defenseTip.text = editorItemPlay.buttonPlay.tipText;
				}else{
					editorItemPlay.isSelected = false;
				}
				
				editorItemPlay.UpdateColor();
			}
		}
		
		// The confirm button appears only when both sides have a pick and both picked plays are
		// owned; an unowned pick keeps the prompt in place.
		if(curDefensePlay != null && curOffensePlay != null && curDefensePlay.owned && curOffensePlay.owned){
			confirmButton.SetActiveRecursively(true);
			infoObject.SetActiveRecursively(false);

		}
	}
	
	//Called from ButtonActionScript
	public bool Purchase(Play play){
		// Only checks funds and asks; coins are spent in PurchaseConfirmed. The dialog gets
		// simManager as its receiver, and purchasePlay remembers which play it is about. The
		// return value says whether the purchase was offered.
		if(FSSave.GetCoach().GetCoins() >= play.cost){
			purchasePlay = play;
			
			Manager_Game.uiManager.DisplayDialog("Payment", "would you like to purchase this play for " + play.cost + " coins?", string.Empty
				, "YES", "NO", simManager);
			
			return true;
		}else{
			Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Sorry, but you don't have enough coins for this play.", "OK", null);
			
			return false;
		}
	}
	
	//Called from manager
	public void PurchaseConfirmed(){
		// Order: spend the coins, refresh the coin display, mark the play owned, update its grid
		// item, then record its playId with FSSave and save.
		FSSave.SpendCoins(purchasePlay.cost);
		((StatStrip) Manager_UI.GetUIElement( UI_Element.UI_ElementTypes.STAT_STRIP)[0]).RefreshValues();		
		
		purchasePlay.owned = true;
		
		EditorItemPlay editorItemPlay;
		GameObject[] gridInstances;
		
		// Only the grid for the play's own side is searched.
		if(purchasePlay.offensive == true){
			gridInstances = gridOffense.GridInstances;
		}else{
			gridInstances = gridDefense.GridInstances;
		}
		
		for( int i = 0; i < gridInstances.Length; i++) {
			editorItemPlay = gridInstances[i].GetComponent<EditorItemPlay>();
			// Matched by playId, which Open set for each play.
			if(editorItemPlay.buttonPlay.playId == purchasePlay.playId){
				editorItemPlay.SetOwned (true);
				break;
			}
		}
		
		// The stored value is the playId assigned in Open.
		FSSave.SetPlay(purchasePlay.playId);
		FSSave.Save();
	}
	
	void ResetSelectedPlays(){
		// Clears both picks, so the confirm condition in PlaySelected must be met again.
		curOffensePlay = null;
		curDefensePlay = null;
		
		if(gridOffense.GridInstances != null){
			for(int i = 0; i < gridOffense.GridInstances.Length; i ++){
				EditorItemPlay editorItemPlay = gridOffense.GridInstances[i].GetComponent<EditorItemPlay>();
				editorItemPlay.isSelected =false;
				editorItemPlay.UpdateColor ();
			}
		}
		
		if(gridDefense.GridInstances != null){
			for(int i = 0; i < gridDefense.GridInstances.Length; i ++){
				EditorItemPlay editorItemPlay = gridDefense.GridInstances[i].GetComponent<EditorItemPlay>();
				editorItemPlay.isSelected = false;
				editorItemPlay.UpdateColor ();
			}
		}
	}
	
	void TransitionToResults(){
		resultsPanel.SetActiveRecursively(true);
	}
	
	public void NextQuarter(){
		ShowOutcome(false);
		
		// For quarters 1 to 3 the screen goes back to the pickers with players at tip positions.
		// Once CurQ reaches 4 the stats panel shows the growth from CalcStatGrowth and TeamA's
		// player names.
		if(simManager.CurQ < 4){
			resultsPanel.SetActiveRecursively(false);
			confirmButton.SetActiveRecursively(false);
			
			simManager.SetPlayersToTipPos();
			RevealPanels();
		}else{
			resultsPanel.SetActiveRecursively(false);
			statsPanel.SetActiveRecursively(true);
			
			int[] statGrowth = simManager.CalcStatGrowth();
			statsPanel.GetComponent<StatsEarnedPanel>().SetStatLabels(statGrowth);
			
			statsPanel.GetComponent<StatsEarnedPanel>().SetNameLabels(simManager.TeamA.players);
			
			winnerTag.SetActiveRecursively(false);
			loserTag.SetActiveRecursively(false);
		}
	}
	
	public void PressedNext(){
		RevealPanels();
	}
	
	public void PressedNextStats(){
		
		// Close runs first, so its camera blend checks simManager.runningSim before EndGame is
		// called.
		Close();
		
		Manager_UI.EnableUIElement(UI_ElementTypes.MENU_COURT);
		simManager.EndGame();
		
	}
	
	void RightOffenseClicked(){
		// Scrolls right by one grid step; a result within 10 units of the limit snaps to it and
		// hides the right arrow. With start 0, limit 200 and step 150, the first click goes to
		// 150, and the second would reach 300, which is past 190, so it snaps to 200.
		Vector3 camPos = tCamOffense.transform.localPosition;
		camPos.x += gridOffense.normalOffset.x;
		
		if(camPos.x > tCamPosOffense.x + camBoundsOffense - 10.0f){
			camPos.x = tCamPosOffense.x + camBoundsOffense;
			offenseRightArrow.SetActiveRecursively(false);
		}
		
		offenseLeftArrow.SetActiveRecursively(true);
		
		tCamOffense.transform.localPosition = camPos;
	}
	
	void LeftOffenseClicked(){
		// Mirror of the right scroll: a result within 10 units of the start snaps back there and
		// hides the left arrow, and the opposite arrow is shown again.
		Vector3 camPos = tCamOffense.transform.localPosition;
		camPos.x -= gridOffense.normalOffset.x;
		
		if(camPos.x < tCamPosOffense.x + 10){
			camPos.x = tCamPosOffense.x;
			offenseLeftArrow.SetActiveRecursively(false);
		}
		
		offenseRightArrow.SetActiveRecursively(true);
		
		tCamOffense.transform.localPosition = camPos;
	}
	
	void RightDefenseClicked(){
		// Same as the offensive scroll, but with the defensive camera, grid step and limit.
		Vector3 camPos = tCamDefense.transform.localPosition;
		camPos.x += gridDefense.normalOffset.x;
		
		if(camPos.x > tCamPosDefense.x + camBoundsDefense - 10.0f){
			camPos.x = tCamPosDefense.x + camBoundsDefense;
			defenseRightArrow.SetActiveRecursively(false);
		}
		
		defenseLeftArrow.SetActiveRecursively(true);
		
		tCamDefense.transform.localPosition = camPos;
	}
	
	void LeftDefenseClicked(){
		Vector3 camPos = tCamDefense.transform.localPosition;
		camPos.x -= gridDefense.normalOffset.x;
		
		if(camPos.x < tCamPosDefense.x + 10){
			camPos.x = tCamPosDefense.x;
			defenseLeftArrow.SetActiveRecursively(false);
		}
		
		defenseRightArrow.SetActiveRecursively(true);
		
		tCamDefense.transform.localPosition = camPos;
	}

	public void SetNeedsTip(bool t){
		needsTip = t;
	}
}
