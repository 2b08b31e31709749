using UnityEngine;
using System.Collections;

[AddComponentMenu("Menus/Court Editor Menu")]
public class MenuCourtEditor : MenuBase
{	
	public GameObject categoryPrefab;
	public GameObject categoryTabs;
	public GameObject editorPanel;
		
	private TipView tips;
	
	public UILabel subMenuLabel;
	private CourtEditor editor;
	private StatStrip stats;
	
	public GameObject introMenu;
	public GameObject partMenu;
	public GameObject confirmationMenu;	
	
	public GameObject leftArrow;
	public GameObject rightArrow;
	public GameObject[] partTags;
	
	/// <summary>
	/// Nothing in this class adds to it or reads it; RebuildTags sizes the grid by GetParts.
	/// </summary>
	ArrayList displayedParts = new ArrayList();
	/// <summary>
	/// Category currently open in the part menu. It stays -1 until a category is built, and that
	/// value is what reaches the COURT_BUILD mission event.
	/// </summary>
	private int curIndex = -1;
	
	private GameCam gCam;
	private string partID;
	
	private EditorPart[] allEditorParts;
	
	private int selectedPartIndex;
	private EditorPart selectedPart;
	
	public float camScrollSpeed = 200f;
	private float camMoveMod;
	/// <summary>
	/// Distance the camera may travel right of tCamPos, which is content width minus viewport
	/// width, never below zero.
	/// </summary>
	private float camBounds;
	
	public int minDisplayed = 3;
	
	#region Highlighting
	public GameObject clickArrow;
	public CourtEditor.PartCategory curArrowCategory;
	private bool arrow = false;
	
	private ArrayList highlightCategories;
	private CourtEditor.PartCategory[] lockedCategories;
	public Color lockedColor;
	
	public CourtEditor.PartCategory[] LockedCategories
	{
		get{return lockedCategories;}
		set{lockedCategories = value;}
	}
	#endregion
	
	public override UI_Element.UI_ElementTypes UI_ElementType
	{
		get
		{
			return UI_Element.UI_ElementTypes.MENU_COURTEDITOR;
		}
	}
	
	void Awake() // called when instantiated
	{
		// Every scroll clamp and reset measures against this start position, so it must be taken
		// before any scrolling moves the camera.
		tCamPos = tCam.transform.localPosition; // set the beginning position of the camera
	}
	
	void Update()
	{
		// A zero modifier means no arrow is held. The part menu must also be showing, so the intro
		// and confirmation screens never scroll.
		if(camMoveMod == 0 || !partMenu.active){return;} // return if we're not interested
		
		Vector3 camPos = tCam.transform.localPosition; // update the camera relative to the offset we set earlier
		// At 200 units per second with the right arrow held (mod 1), a 0.05 s frame moves the
		// camera 10 units.
		camPos.x += camScrollSpeed * camMoveMod * Time.deltaTime;
		
		if(camPos.x < tCamPos.x) // clamp and toggle your buttons here so we don't go too far left
		{
			camPos.x = tCamPos.x;
			// With minDisplayed parts or fewer there is nothing to scroll, so the arrows keep
			// whatever state BuildPartEditor gave them.
			if(grid.GridInstances.Length > minDisplayed)
			{
				leftArrow.SetActiveRecursively(false);
				camMoveMod = 0;
			}
		}
		else if(grid.GridInstances.Length > minDisplayed)
		{leftArrow.SetActiveRecursively(true);}
		if(camPos.x > tCamPos.x + camBounds)
		{	
			camPos.x = tCamPos.x + camBounds; // clamp and toggle your buttons here so we don't go too far right
			rightArrow.SetActiveRecursively(false);
			camMoveMod = 0f;
		}
		else if(grid.GridInstances.Length > minDisplayed)
		{rightArrow.SetActiveRecursively(true);}
		
		tCam.transform.localPosition = camPos; // reassign the camera position
	}
	
	#region Utility Functions
	public override void DisplayUIElement(bool active, UI_Element m) // the master sets the display state
	{	
		if(active)
		{
			master = m;
			
			// Looked up lazily on first show and cached, so a CourtEditor and a main camera
			// carrying GameCam must exist by then.
			if(editor == null){editor = (CourtEditor)FindObjectOfType(typeof(CourtEditor));}
			if(gCam == null){gCam = Camera.main.GetComponent<GameCam>();}
			
			if(editor)
			{
				editor.SetAllParts();
			}
			
			this.gameObject.active = true;
		}
		else
		{
			this.gameObject.SetActiveRecursively(false);			
			if(master != null)
			{
				// On close, the master gets a cancel and the world menu is turned back on.
				master.PressedCancel();
				Manager_UI.EnableUIElement(UI_Element.UI_ElementTypes.MENU_WORLD);
			}
			grid.ClearElements();
		}
	}
	
	public override void PressedCancel() // pressed the XX
	{
		HidePartTags();
		base.PressedCancel();
	}
	
	private void PressedBack()
	{
		partMenu.SetActiveRecursively(false);
		confirmationMenu.SetActiveRecursively(false);
		grid.parentTrans.gameObject.SetActiveRecursively(false);
		grid.ClearElements();
		
		// Once the camera blend finishes, GameCam sends ShowPartTags to this object, so the tags
		// reappear only after the blend.
		Manager_Game.gameCamera.completionTarget = this.gameObject;
	    Manager_Game.gameCamera.completionMessage = "ShowPartTags";
		introMenu.SetActiveRecursively(true);
		gCam.BlendToCamera(editor.mainCamID, editor.blendTime);
		
		GetTagHighlights();
	}
	
	private void BuildPartEditor(int partID) // Sets the editor to a category of parts, Creates tabs and UIElements for that category
	{
		editor.BuildPartEditor(partID);
		curIndex = partID;
		
		// The tags are hidden here and brought back by ShowPartTags when the player returns to the
		// intro view.
		for(int i = 0; i < partTags.Length; i++)
		{
			partTags[i].SetActiveRecursively(false); // hide all the tags            
		}
		
		subMenuLabel.enabled = true;
		subMenuLabel.text = "COURT UPGRADE: ";	
		// Each category index has its own label and camera. Fountains and water share a camera,
		// nets and hoops share one, and courts and court lines use the main one. Any other index
		// gets the "BAD CATEGORY" label and no camera blend.
		switch(partID) // selects the partID as passed from Court Editor Tags
        {
            case 0:
                subMenuLabel.text += "BACKBOARDS";
				gCam.BlendToCamera(editor.backboardCamID, editor.blendTime);
                break;
            case 1:
                subMenuLabel.text += "SEATING";
				gCam.BlendToCamera(editor.benchCamID, editor.blendTime);
                break;
            case 2:
                subMenuLabel.text += "COURTS";
				gCam.BlendToCamera(editor.mainCamID, editor.blendTime);
                break;
            case 3:
                subMenuLabel.text += "FENCES";
				gCam.BlendToCamera(editor.fenceCamID, editor.blendTime);
                break;
            case 4:
                subMenuLabel.text += "FOUNTAINS";
				gCam.BlendToCamera(editor.fountainCamID, editor.blendTime);
                break;
            case 5:
                subMenuLabel.text += "LIGHTS";
				gCam.BlendToCamera(editor.lightsCamID, editor.blendTime);
                break;
            case 6:
                subMenuLabel.text += "NETS";
				gCam.BlendToCamera(editor.netCamID, editor.blendTime);
                break;
            case 7:
                subMenuLabel.text += "SCOREBOARDS";
				gCam.BlendToCamera(editor.scoreboardCamID, editor.blendTime);
                break;
            case 8:
                subMenuLabel.text += "WATER";
				gCam.BlendToCamera(editor.fountainCamID, editor.blendTime);
                break;
            case 9:
                subMenuLabel.text += "HOOPS";
				gCam.BlendToCamera(editor.netCamID, editor.blendTime);
                break;
            case 10:
                subMenuLabel.text += "COURT LINES";
				gCam.BlendToCamera(editor.mainCamID, editor.blendTime);
                break;
            case 11:
                subMenuLabel.text += "BALLS";
				gCam.BlendToCamera(editor.ballCamID, editor.blendTime);
                break;
			default:
				subMenuLabel.text += "BAD CATEGORY";
				break;
		}
		
		// One grid element is made per part, and SetupPanels reads the same GetParts array by
		// index, so the two lengths must match.
		grid.InstantiateElements(editor.GetParts().Length);
		SetupPanels();
		
		// For example, content 900 wide in a 600-wide viewport gives camBounds 300. Content 400
		// wide gives a negative value, which is clamped to 0.
		float trueBounds = NGUIMath.CalculateRelativeWidgetBounds(grid.parentTrans).extents.x*2;
		float viewableBounds = tCam.GetComponent<UIViewport>().bottomRight.localPosition.x - tCam.GetComponent<UIViewport>().topLeft.localPosition.x;
		camBounds = trueBounds - viewableBounds;
		if(camBounds < 0)
		{
			camBounds = 0;
		}
		
		introMenu.SetActiveRecursively(false); // turn other menus on and off
		partMenu.SetActiveRecursively(true);
		
		// The right arrow is hidden only when there is too little to scroll. The left arrow is
		// always hidden because the camera is reset to the start just below.
		if(editor.GetParts().Length <= minDisplayed)
		{
			rightArrow.SetActiveRecursively(false);
		}
		leftArrow.SetActiveRecursively(false);
		tCam.transform.localPosition = tCamPos;
	}	
	#endregion
	
	public void ShowPartTags()
	{
		this.gameObject.SetActiveRecursively(true);
		confirmationMenu.SetActiveRecursively(false);
		partMenu.SetActiveRecursively(false);
		for(int i = 0; i < partTags.Length; i++)
		{
            // Only the tag set for the current level stays visible. The highlight pass below also
            // indexes partTags by curLevel, so that index must be in range.
            if(i != FSUtility.curLevel)
            {
                partTags[i].SetActiveRecursively(false);
            }
		}
		
		GetTagHighlights();
		
		clickArrow.SetActiveRecursively(arrow); // if a click arrow has been activated
	}
	
	public void HidePartTags()
	{
		this.gameObject.SetActiveRecursively(false);
	}
	
	protected void BuyConfirm()
	{
		// The index is copied once so that the part and its grid item are read from the same slot.
		int lastSelected = selectedPartIndex; // store a local version of relevant global variables since they could be changed as we move around the menus
		EditorPart ePart = editor.GetParts()[lastSelected].GetComponent<EditorPart>();
		EditorItem eItem = grid.GridInstances[lastSelected].GetComponent<EditorItem>();
		
		partID = ePart.partID; // string used to check against list of owned parts
		
		bool allClear = true;
		
		// An owned part is applied again without charging. Only unowned parts go through spending,
		// mission events and the stat refresh.
		if(!FSSave.DoesOwnPart(partID)) // if not owned, don't send duplicate messages
		{		
			// Currency 0 means coins, any other cash; a part is paid only in its own currency,
			// and the failure message names it.
			if(ePart.partCurrency == 0 && ePart.partCost <= FSSave.GetCoach().GetCoins()) // if they use coins
			{
				FSSave.GetCoach().SpendCoins(ePart.partCost); // spend coins
				FSSave.NewCourtPart(partID); // add part to list
				// Free parts count for the specific-part mission but not the category build
				// mission.
				if(ePart.partCost > 0) // only if it cost us something
				{
					Manager_Game.mManager.SendMissionEvent(Mission.MissionType.COURT_BUILD, curIndex);
				}
				eItem.SetOwned(true);
                Manager_Game.mManager.SendMissionEvent(Mission.MissionType.COURT_BUILD_SPECIFC, ePart.partID);
			}
			else if(ePart.partCurrency != 0 && ePart.partCost <= FSSave.GetCoach().GetCash()) // or cash
			{
				FSSave.GetCoach().SpendCash(ePart.partCost);
				FSSave.NewCourtPart(partID);
				if(ePart.partCost > 0) // check to see if we actually spent anything
				{
					Manager_Game.mManager.SendMissionEvent(Mission.MissionType.COURT_BUILD, curIndex);
				}
				eItem.SetOwned(true);
                Manager_Game.mManager.SendMissionEvent(Mission.MissionType.COURT_BUILD_SPECIFC, ePart.partID);
			}
			else
			{ // if they don't have enough of either, the buy operation fails
				Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Sorry, but you don't have enough "+(ePart.partCurrency == 0 ? "coins" : "cash")+" to buy this part.", "OK", null);
				allClear = false;
			}
			
			if(stats == null)
			{
				stats = (StatStrip)FindObjectOfType(typeof(StatStrip));
			}
			stats.RefreshValues();
		}
		
		// The part is applied only when it was already owned or has just been paid for. After a
		// failed buy the preview stays and the confirmation menu stays open.
		if(allClear) // if the buy operation passes, then actually change the part
		{
			editor.EditPart(partID);
			confirmationMenu.SetActiveRecursively(false);
		}
	}
	
	private void BuyCancel()
	{
		confirmationMenu.SetActiveRecursively(false);
		// Undoes the preview that PressedPanelButton applied through DemoPart.
		editor.DemoPartReset(selectedPart);
	}	
	
	#region Events
	protected override void PressedPanelButton(int id)
	{
		EditorPart ePart = editor.GetParts()[id].GetComponent<EditorPart>(); // ID refers to the position in the array, only demo it if unowned
		// A part whose renderer is already enabled is not previewed, and a press while the
		// confirmation menu is open is ignored.
		if(ePart.gameObject.GetComponentInChildren<Renderer>().enabled)
		{
			return;
		}
		if(confirmationMenu.active)
		{
			return;
		}
		
		selectedPartIndex = id; // if we're still here, save off the relevant data to our variables for the confirmation menu
		selectedPart = ePart;
		// Ball IDs leave out the court name. SetupPanels must build the same IDs, because it
		// checks category BALLS rather than index 11.
		if(curIndex != 11) // the balls category (11) is unique as its only change
		{
			partID = editor.GetBaseName()+editor.courtName+ePart.partName; // local reference to the partID, a unique identifier, class generated on instantiate based on category, resider, and partname
		}
		else
		{
			partID = editor.GetBaseName()+ePart.partName;
		}
			
		confirmationMenu.SetActiveRecursively(true); // show the confirmation screen
		confirmationMenu.GetComponent<CourtPartConfirm>().SetEditorPart(ePart, partID);
		editor.DemoPart(ePart);
	}
	
	public void PressedEditorPart(int partType) // when you select a court tag from the main screen
	{
		BuildPartEditor(partType);
	}
	#endregion
	
	public override void RebuildTags()
	{
		grid.InstantiateElements(editor.GetParts().Length);
		SetupPanels();
	}
	
	/// <summary>
	/// Binds each grid slot to the part at the same index. It assumes the grid was just built with
	/// GetParts().Length elements.
	/// </summary>
	protected override void SetupPanels() // Create NGUI UIElements based off of the defined part type of the selected tag
	{		
		EditorPart[] parts = editor.GetParts();
		EditorItem eItem;
		EditorPart ePart;
		string iconPath;
		string partName;
		for(int i = 0; i < parts.Length; i++)
		{			
			ePart = parts[i];
			if(ePart.category == CourtEditor.PartCategory.BALLS) // balls are unique
			{
				partName = editor.GetBaseName()+ePart.partName;
			}
			else
			{
				partName = editor.GetBaseName()+editor.courtName+ePart.partName;
			}
		 	
			// For example, category NETS with part name "Chain" gives "court parts/NETS/Chain".
			iconPath = "court parts/"+ePart.category.ToString()+"/"+ePart.partName; // path to the material of the preview
						
			eItem = grid.GridInstances[i].GetComponent<EditorItem>();
			eItem.Setup(this.gameObject, i, iconPath, ePart, partName);
			// Keyed as EditorCategory reads it, with the court name for balls too.
			FSSave.AddSeenPart(editor.GetBaseName()+editor.courtName+ePart.partName);
		}
		FSSave.Save();
	}
	
	public IEnumerator TipTimeout()
	{
		yield return new WaitForSeconds(2f);
		// tips is never assigned in this class, so this coroutine needs it set before it runs.
		tips.DisplayUIElement(false);
	}
	
	/// <summary>
	/// pressed is 1 on press and anything else on release.
	/// </summary>
	private void PressedRightArrow(int pressed) 
	{	
		if(pressed == 1)
		{
			camMoveMod = 1;
		}
		else if(camMoveMod > 0) // only cancel the move if we were already moving, this avoids conflicts when one button is lifted while another is still down
		{
			camMoveMod = 0;
		}
	}
	private void PressedLeftArrow(int pressed)
	{
		if(pressed == 1)
		{
			camMoveMod = -1;
		}
		else if(camMoveMod < 0) // only cancel the move if we were already moving, this avoids conflicts when one button is lifted while another is still down
		{
			camMoveMod = 0;
		}
	}
	private void ClickedRightArrow() // snap movements to the next object
	{
		Vector3 camPos = tCam.transform.localPosition;
		camPos.x += grid.normalOffset.x;
		// One click moves one grid step. Within 10 units of the right end the camera snaps to the
		// end instead of stopping just short of it.
		if(camPos.x > tCamPos.x + camBounds - 10f) // if this object is basically at the end, just snap to the end otherwise its a fast bump
		{
			camPos.x = tCamPos.x + camBounds;
			rightArrow.SetActiveRecursively(false);
			camMoveMod = 0f;
		}
		leftArrow.SetActiveRecursively(true);
		tCam.transform.localPosition = camPos;
	}
	private void ClickedLeftArrow() // snap movements to the next object
	{
		Vector3 camPos = tCam.transform.localPosition;
		camPos.x -= grid.normalOffset.x;
		if(camPos.x < tCamPos.x + 10f) // if this object is basically at the end, just snap to the end otherwise its a fast bump
		{
			camPos.x = tCamPos.x;
			if(grid.GridInstances.Length > minDisplayed)
			{
				leftArrow.SetActiveRecursively(false);
				camMoveMod = 0f;
			}
		}
		rightArrow.SetActiveRecursively(true);
		tCam.transform.localPosition = camPos;
	}
	
	private void GetTagHighlights ()
	{		
		if(highlightCategories == null)
		{
			highlightCategories = new ArrayList();
		}
		// Rebuilt on every call from the active COURT_BUILD missions. A category is listed once
		// while any of its objectives is still below its threshold.
		highlightCategories.Clear();
		for(int i = 0; i < Manager_Game.mManager.activeMissions.Length; i++) // loop through active missions
		{
			if(Manager_Game.mManager.activeMissions[i].missionType != Mission.MissionType.COURT_BUILD)
			{
				continue;
			}
			
			Mission_CourtBuild m = (Mission_CourtBuild)Manager_Game.mManager.activeMissions[i];
			
			for(int j = 0; j < m.types.Length; j++) // check the active mission's outstanding objectives
			{
				if((int)m.MyData.progress[j] < m.threshold[j] && !highlightCategories.Contains((int)m.types[j]))
				{
					highlightCategories.Add((int)m.types[j]); // and make note of which tabs should be highlighted becuase of a CourtBuild mission
				}
			}
		}
		
		// Only the current level's tags are recoloured. Each tag button's int value is compared
		// against a category number.
		UISendIntMessageOnClick[] button = partTags[FSUtility.curLevel].GetComponentsInChildren<UISendIntMessageOnClick>();
		for(int i = 0; i < button.Length; i++)
		{
			button[i].gameObject.GetComponent<ToggleButton>().TurnOnOff(highlightCategories.Contains(button[i].valueToSend));
			if(button[i].valueToSend == (int)curArrowCategory && arrow)
			{
				clickArrow.transform.position = button[i].gameObject.transform.position;
			}
			
			// A non-empty lockedCategories acts as an allow list. Tags not in it lose their
			// collider and take lockedColor, with each sprite keeping its own alpha.
			if(lockedCategories != null && lockedCategories.Length > 0){ // check the overrides to see if tabs should be locked
				bool unlocked = false;
				for(int j = 0; j < lockedCategories.Length; j++)
				{
					if((int)lockedCategories[j] == button[i].valueToSend)
					{
						unlocked = true;
						break;
					}
				}
				if(!unlocked)
				{
					button[i].GetComponent<Collider>().enabled = false;
					UISprite[] sprites = button[i].gameObject.GetComponentsInChildren<UISprite>();
					for(int j = 0; j < sprites.Length; j++)
					{
						Color c = lockedColor;
						c.a = sprites[j].color.a;
						sprites[j].color = c;
					}
				}
				else
				{
					button[i].GetComponent<Collider>().enabled = true;
					UISprite[] sprites = button[i].gameObject.GetComponentsInChildren<UISprite>();
					for(int j = 0; j < sprites.Length; j++)
					{
						Color c = Color.white;
						c.a = sprites[j].color.a;
						sprites[j].color = c;
					}
				}
			}
			else
			{
				button[i].GetComponent<Collider>().enabled = true;
				UISprite[] sprites = button[i].gameObject.GetComponentsInChildren<UISprite>();
				for(int j = 0; j < sprites.Length; j++)
				{
					Color c = Color.white;
					c.a = sprites[j].color.a;
					sprites[j].color = c;
				}
			}
		}		
	}
	
	/// <summary>
	/// Only stored here. The arrow is shown and placed on the next ShowPartTags or GetTagHighlights
	/// call.
	/// </summary>
	public void ActivateArrow(CourtEditor.PartCategory c, bool active)
	{
		arrow = active;
		curArrowCategory = c;
	}
}
