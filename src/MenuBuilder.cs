/*
 * Drives the building store menu. Category tabs lead to a grid of one category's buildings, sorted
 * by currency and then by cost, and the camera scrolls across that grid through pressed or clicked
 * arrows. Picking a building asks Manager_Game.builder to start placing it; the result code then
 * opens either the placement confirmation or an explanatory dialog. The yes/no dialog answer comes
 * back through OnCallback, which accepts or cancels the placement and returns through PressedBack.
 * camBounds is recomputed whenever the categories or a grid open, and it caps how far right of
 * tCamPos the camera may scroll.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Menus/Builder Menu")]
public class MenuBuilder : MenuBase
{
	private StatStrip stats;
    private FSCoach coach;
	
	
	public Building.BuildingType[] lockTypes;
	private bool backupScrolling;
	public UILabel subMenuTitle;
	
	public GameObject introMenu;
	public GameObject partMenu;
	public GameObject confirmationMenu;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public GameObject categoryTabs;
	public GameObject clickArrow;
	/// <summary>
	/// Stored by ActivateArrow together with showClickArrow; only showClickArrow is applied, when
	/// the menu or categories open.
	/// </summary>
	private Building.BuildingCategory curArrowCategory;
	private bool showClickArrow = false;
	
	
	public int minDisplayed = 3;
	public float camScrollSpeed = 200;
	
	/// <summary>
	/// Scroll direction per frame: 1 moves right, -1 moves left, 0 stops; set by the arrow press
	/// handlers and cleared at either limit.
	/// </summary>
	private float camMoveMod = 0;
	/// <summary>
	/// Extra scroll distance beyond the viewport width, never negative; 0 means everything fits and
	/// no scrolling is possible.
	/// </summary>
	private float camBounds;
	/// <summary>
	/// Set when leaving a grid for the categories, so the next back press while the tabs are
	/// showing is swallowed once instead of closing the menu.
	/// </summary>
	private bool doubleClickCheck = false;
	private ArrayList displayedParts;
	/// <summary>
	/// Last category opened through OnCategoryPressed, stored as the enum's integer value.
	/// </summary>
	private int curTab = -1;
	
	
	public override UI_ElementTypes UI_ElementType
	{
		get { return UI_ElementTypes.MENU_BUILDER; }	
	}
	
	void Start()
	{
	
	    displayedParts = new ArrayList();
	}
	
	/// <summary>
	/// Captures the camera's resting position before anything scrolls; it becomes the left scroll
	/// limit and the point every reset returns to.
	/// </summary>
	void Awake()
	{
		tCamPos = tCam.transform.localPosition;
	}
	
	/// <summary>
	/// Continuous scrolling while an arrow is held. For example, with speed 200, direction 1 and a
	/// 0.02 s frame, the camera moves 4 units. It is clamped to [tCamPos.x, tCamPos.x + camBounds];
	/// hitting either end hides that arrow and stops motion.
	/// </summary>
	void Update()
	{
		if (camMoveMod == 0 || !partMenu.active)
			return;
		
		Vector3 camPos = tCam.transform.localPosition;
		camPos.x += camScrollSpeed * camMoveMod * Time.deltaTime;
		if(camPos.x < tCamPos.x)
		{
			camPos.x = tCamPos.x;
			leftArrow.SetActiveRecursively(false);
			camMoveMod = 0;
		}
		else if(grid.GridInstances == null || grid.GridInstances.Length > minDisplayed)
			leftArrow.SetActiveRecursively(true);
		
		if(camPos.x > tCamPos.x + camBounds)
		{
			camPos.x = tCamPos.x + camBounds;
			rightArrow.SetActiveRecursively(false);
			camMoveMod = 0;
		}
		else if(grid.GridInstances == null || grid.GridInstances.Length > minDisplayed)
			rightArrow.SetActiveRecursively(true);
		
		tCam.transform.localPosition = camPos;
		
	}
    
	/// <summary>
	/// Opening resets to the category view; closing notifies master and destroys the grid elements.
	/// </summary>
	public override void DisplayUIElement(bool active, UI_Element m)
	{
		if(active)
		{
			master = m;
			this.gameObject.SetActiveRecursively(true);
			confirmationMenu.SetActiveRecursively(false);
			
			OpenCategories();
			
		   backupScroll = Manager_UI.ScrollingEnabled;
		   clickArrow.SetActiveRecursively(showClickArrow);
		}
		else
		{
			this.gameObject.SetActiveRecursively(false);
			if( master != null )
				master.PressedCancel();
			grid.ClearElements();
		}
	}
	
	/// <summary>
	/// Handles the builder's result codes. 0 means placement started, so the confirmation opens. 1
	/// cancels the building already in progress and retries the same id recursively. 2 means
	/// unavailable, and 3 means insufficient funds. Any other value does nothing.
	/// </summary>
	protected override void PressedPanelButton(int id)
	{
		Debug.Log("Trying to build id: "+id);
		switch(Manager_Game.builder.startBuilding(id, false)) 
		{
		case 0:
			OpenConfirmationMenu();
			break;
		case 1:
			Manager_Game.builder.cancelBuilding();
			PressedPanelButton(id);
			break;
		case 2:
			Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Sorry, that building is not available", "OK", null);
			break;
		case 3:
			Building tempBuilding = Manager_Game.builder.GetBuildingByHash(id);
			Debug.Log("MenuBuilder: tempbuilding - "+tempBuilding+", id - "+id);
			// Looks the UI manager up in the scene if the static reference isn't set yet, before
			// the dialog below uses it.
			if (Manager_Game.uiManager == null)
            {
                Manager_Game.uiManager = (Manager_UI)GameObject.FindObjectOfType(typeof(Manager_UI));
			}
            if (tempBuilding != null)
            {
			    // A currency value of 0 is worded as coins; any other value is worded as cash.
			    Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Sorry, but you don't have enough " + ((tempBuilding.buildingCurrency == 0) ? "coins" : "cash") +
				    " to build this building.Earn currency by Playing mini games and completing missions.", "OK", null);
			}
            else
            {
                Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Sorry, but you don't have enough money to build this building. Earn currency by Playing mini games and completing missions.", "OK", null);
			}
			break;
		}
	}
	
	/// <summary>
	/// Shows the confirmation panel for the building currently being placed, and freezes world
	/// scrolling so drags don't move the map underneath.
	/// </summary>
	public void OpenConfirmationMenu()
	{
		confirmationMenu.SetActiveRecursively(true);
		confirmationMenu.GetComponent<CourtPartConfirm>().SetBuilding(Manager_Game.builder.GetActiveBuilding().GetComponent<Building>());
		Manager_UI.EnableWorldScroll(false);
	}
	
	public void PlacementSelected()
	{
		// The menu passes itself as the dialog's callback target, so the answer arrives in
		// OnCallback.
		Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Are you sure you want to build this building here?", "YES", "NO", this);
	}
	
	public void OpenIntroMenu()
	{
		confirmationMenu.SetActiveRecursively(false);
			
		partMenu.SetActiveRecursively(false);
		introMenu.SetActiveRecursively(true);
		grid.parentTrans.gameObject.SetActiveRecursively(false);
		Manager_UI.EnableWorldScroll(backupScroll);
	}
	
	/// <summary>
	/// Returns to the category tabs. The camera snaps home and the grid is hidden. The arrows start
	/// hidden; only Update's held-arrow movement can show them again. All UIStateColors in the
	/// scene reset to state 0.
	/// </summary>
	public void OpenCategories()
	{
		categoryTabs.SetActiveRecursively(true);
		UpdateCategoryNewStatus();
		clickArrow.SetActiveRecursively(showClickArrow);
		partMenu.SetActiveRecursively(true);
		introMenu.SetActiveRecursively(false);
		confirmationMenu.SetActiveRecursively(false);
		Manager_UI.EnableWorldScroll(backupScroll);
		tCam.transform.localPosition = tCamPos;
		
		
		// The scroll range is the tab strip's width minus the viewport width. For example, tabs
		// 900 wide in a viewport 600 wide give camBounds 300.
		float tableWidth = NGUIMath.CalculateRelativeWidgetBounds(categoryTabs.transform).extents.x*2;
		
		float camWidth = tCam.GetComponent<UIViewport>().bottomRight.localPosition.x - tCam.GetComponent<UIViewport>().topLeft.localPosition.x;
		
		camBounds = tableWidth - camWidth;
		if(camBounds < 0)	camBounds = 0;
		
		leftArrow.SetActiveRecursively(false);
		rightArrow.SetActiveRecursively(false);
		subMenuTitle.text = "BUILDING CATEGORIES";
		foreach(UIStateColors colors in (UIStateColors[])FindObjectsOfType(typeof(UIStateColors)))
		{
			colors.currentState = 0;
		}
		grid.parentTrans.gameObject.SetActiveRecursively(false);
	}
	
	public override void RebuildTags()
	{
		base.RebuildTags();
		
		// Creates one grid element per unlocked building, but SetupPanels fills them from
		// displayedParts.
		grid.InstantiateElements(Manager_Game.builder.UnlockedBuildings.Count);
		SetupPanels();
	}
	
	void BuyConfirm()
	{
		confirmationMenu.SetActiveRecursively(false);
		
		OpenIntroMenu();
	}
	
	void BuyCancel()
	{
		Manager_Game.builder.cancelBuilding();
		OpenCategories();
	}
	
	/// <summary>
	/// Fills grid instances by displayedParts position, so the grid must hold at least
	/// displayedParts.Count instances. Each shown building's name hash is recorded as seen, and the
	/// save is written once after the loop rather than per building.
	/// </summary>
	protected override void SetupPanels()
	{
		for(int i = 0; i < displayedParts.Count; i++)
		{
			grid.GridInstances[i].GetComponent<BuildingButton>().Setup(this.gameObject, (Building)displayedParts[i]);
			FSSave.AddSeenBuilding(((Building)displayedParts[i]).buildingName.StableHashCode());
		}
		FSSave.Save();
		
		foreach(UIStateColors colors in (UIStateColors[])FindObjectsOfType(typeof(UIStateColors)))
		{
			colors.currentState = 0;
		}
	}
	
	/// <summary>
	/// Asks every StoreCategory in the scene to refresh its new-buildings marker, which lets tabs
	/// reflect buildings marked seen by SetupPanels.
	/// </summary>
	private void UpdateCategoryNewStatus()
	{
		StoreCategory[] cats = (StoreCategory[])GameObject.FindObjectsOfType(typeof(StoreCategory));
		foreach(StoreCategory cat in cats)
		{			
			cat.CheckForNewBuildings();
		}
	}
	
	/// <summary>
	/// Builds the sorted list for one category by insertion. A building goes before the first entry
	/// with a higher currency value, or with the same currency and a higher cost; otherwise it is
	/// appended. Equal entries keep their arrival order. For example, inserting coins 200 into
	/// [coins 100, coins 300, cash 5] places it at index 1.
	/// </summary>
	private void OnCategoryPressed(int category)
	{
		categoryTabs.SetActiveRecursively(false);
		displayedParts.Clear();
		curTab = category;
		
		int index = 0;
		for(int i = 0; i < Manager_Game.builder.VisibleBuildings.Count; i++)
		{
			if((int)((Building)Manager_Game.builder.VisibleBuildings[i]).category == category)
			{
				// The default is the end of the list, used when no existing entry sorts after this
				// building.
				index = displayedParts.Count;
				
				for(int j = 0; j < displayedParts.Count; j++)
				{
					Building building = (Building)Manager_Game.builder.VisibleBuildings[i];
					if(building.buildingCurrency == ((Building)displayedParts[j]).buildingCurrency && building.buildingCost < ((Building)displayedParts[j]).buildingCost
						|| building.buildingCurrency < ((Building)displayedParts[j]).buildingCurrency)
					{
						index = j;
						break;
					}
				}
				
				displayedParts.Insert(index, Manager_Game.builder.VisibleBuildings[i]);
			}
		}
		
		grid.parentTrans.gameObject.SetActiveRecursively(true);
		grid.InstantiateElements(displayedParts.Count);
		SetupPanels();
		tCam.transform.localPosition = tCamPos;
		rightArrow.SetActiveRecursively(grid.GridInstances.Length > minDisplayed);
		leftArrow.SetActiveRecursively(false);
		
		float tableWidth;
		// With a positive grid.tableWidth, the content spans ceil(count / tableWidth) steps of
		// nextRowOffset.x. For example, 7 items with tableWidth 2 give 4 steps. Otherwise each
		// item takes one normalOffset.x.
		if(grid.tableWidth > 0)
		{
			tableWidth = Mathf.CeilToInt ( (float)grid.GridInstances.Length/grid.tableWidth) * grid.nextRowOffset.x;
		}
		else
		{
			tableWidth = grid.GridInstances.Length * grid.normalOffset.x;
			
		}
		
		
		float camWidth = tCam.GetComponent<UIViewport>().bottomRight.localPosition.x - tCam.GetComponent<UIViewport>().topLeft.localPosition.x;
		
		camBounds = tableWidth - camWidth;
		if(camBounds < 0)	camBounds = 0;
		
		// Most titles are the enum name with underscores shown as spaces; PARKS_REC is spelled out
		// because its name wouldn't read well that way.
		if(category != ((int)Building.BuildingCategory.PARKS_REC))
		{
			subMenuTitle.text = ((Building.BuildingCategory)category).ToString().Replace('_', ' ');
		}
		else
		{
			subMenuTitle.text = "PARKS & RECREATION";
		}
	}
	
	/// <summary>
	/// With the grid hidden, the categories are showing, so back closes the whole menu unless
	/// doubleClickCheck swallows this press. With the grid showing, back returns to the categories
	/// and cancels any building in progress.
	/// </summary>
	private void PressedBack()
	{
		if(!grid.parentTrans.gameObject.active)
		{
			if(doubleClickCheck)
			{
				doubleClickCheck = false;
				return;
			}
			PressedCancel();
		}
		else
		{
			doubleClickCheck = true;
			grid.parentTrans.gameObject.SetActiveRecursively(false);
			OpenCategories();
			Manager_Game.builder.cancelBuilding();
		}
		
		confirmationMenu.SetActiveRecursively(false);
		
		Manager_UI.EnableWorldScroll(backupScroll);
	}
	
	private void PressedBackIntro()
	{
		Manager_Game.builder.cancelBuilding();
		OpenCategories();
	}
	
	/// <summary>
	/// A pressed value of 1 starts scrolling right. Any other value stops only rightward motion, so
	/// releasing this arrow can't cancel a leftward scroll.
	/// </summary>
	private void PressedRightArrow(int pressed)
	{
		if(pressed == 1)
		{	
			camMoveMod = 1;
		}
		else if(camMoveMod > 0)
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
		else if(camMoveMod < 0)
		{
			camMoveMod = 0;
		}
	}
	
	/// <summary>
	/// Steps one nextRowOffset.x to the right. Landing within 10 units of the right limit snaps
	/// exactly to it and hides the right arrow.
	/// </summary>
	private void ClickedRightArrow()
	{
		Vector3 camPos = tCam.transform.localPosition;
		camPos.x += grid.nextRowOffset.x;
		if(camPos.x > tCamPos.x + camBounds - 10)
		{
			camPos.x = tCamPos.x + camBounds;
			rightArrow.SetActiveRecursively(false);
			camMoveMod = 0;
		}
		leftArrow.SetActiveRecursively(true);
		tCam.transform.localPosition = camPos;
	}
	
	/// <summary>
	/// Steps one column left; landing within 10 units of home snaps to tCamPos and hides the left
	/// arrow.
	/// </summary>
	private void ClickedLeftArrow()
	{
		Vector3 camPos = tCam.transform.localPosition;
		camPos.x -= grid.nextRowOffset.x;
		if(camPos.x < tCamPos.x + 10)
		{
			camPos.x = tCamPos.x;
			leftArrow.SetActiveRecursively(false);
			camMoveMod = 0;
		}
		rightArrow.SetActiveRecursively(true);
		tCam.transform.localPosition = camPos;
	}
	
	/// <summary>
	/// A choice of 0 accepts the placement and any other value cancels it; both paths then run
	/// PressedBack to leave the placement view.
	/// </summary>
	public override void OnCallback(int playerChoice)
	{
		if(playerChoice == 0)
		{
			Manager_Game.builder.AcceptBuildingPosition();
			PressedBack();
		}
		else
		{
			Manager_Game.builder.cancelBuilding();
			PressedBack();
		}
	}
	
	public void PlaceClickTag(Vector3 pos)
	{
	}
	
	public void PlaceClickTagCategory(int cat)
	{
	}
	public void PlaceClickTagObject(GameObject obj, Vector3 offset)
	{
	}
	public void HideClickTag()
	{
	}
	
	/// <summary>
	/// Only records the request; the arrow's visibility is applied the next time the menu or its
	/// categories open.
	/// </summary>
	public void ActivateArrow(Building.BuildingCategory c, bool active)
	{
		showClickArrow = active;
		curArrowCategory = c;
	}
}
