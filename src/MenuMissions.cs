/*
 * Shows active missions sorted into category tabs inside a panel that slides in with iTween. Start
 * caches the Manager_Mission and the tab camera's starting position, then hides everything.
 * DisplayUIElement(true) returns to the category list, and OpenTab fills the tabs through
 * UpdateDisplayedMissions, which makes a display item for each new mission through
 * AddMissionDisplay. missionButtons holds every item created, so ClearMissionDisplayItems can
 * destroy them on Back or on reopening. A click tag marker can be attached to a category, an
 * object, or the focus mission set by SetFocusMission. It is moved back under this object before
 * items are destroyed so it isn't destroyed with them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuMissions : UI_Element {
	public GameObject missionsPanel;
	public GameObject missionPrefab;
	public GameObject[] missionTabs;
	public GameObject missionTabParent;
	public float missionHeight;
	
	/// <summary>
	/// Mission id the click tag should point at; -1 means none.
	/// </summary>
	private int focusMission = -1;
	private bool closeAdvanceTutorial = false;
	
	private Manager_Mission manager;
	
	public Camera tCam;
	public GameObject categoryTabs;
	public GameObject[] categoryTabArr;
	
	public Transform hideTransform;
	public Transform showTransform;
	
	private List<GameObject> missionButtons;
	public GameObject clickTag;
	private int curTab = -1;
	public ScrollIndicator scrollIndicator;
	
	public GameObject backButton;
	public UILabel subMenuTitle;
	
	private Vector3 startCamPos;
	
	public bool CloseAdvanceTutorial{
		get{return closeAdvanceTutorial;}
		set{closeAdvanceTutorial = value;}
	}
	
	public override UI_ElementTypes UI_ElementType{
		get{
			return UI_ElementTypes.MENU_MISSIONS;
		}
		
	}
	// Use this for initialization
	void Start () {
		
		manager = (Manager_Mission)FindObjectOfType(typeof(Manager_Mission));
		
		// Everything starts hidden, and DisplayUIElement and OpenTab turn parts back on as needed.
		cam.enabled = false;
		tCam.enabled = false;
		missionsPanel.SetActiveRecursively(false);
		missionTabParent.SetActiveRecursively(false);
		clickTag.SetActiveRecursively(false);
		scrollIndicator.gameObject.SetActiveRecursively(false);
		missionButtons = new List<GameObject>();
		
		// Saved so OpenTab can put the scroll camera back at the top of each tab.
		startCamPos = tCam.transform.localPosition;
	}
	
	void Awake(){
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public override void DisplayUIElement(bool active,UI_Element m){
		if(active){
			master = m;
			missionsPanel.SetActiveRecursively(true);
			
			MissionNumber[] mnums = (MissionNumber[])FindObjectsOfType(typeof(MissionNumber));
			foreach(MissionNumber mn in mnums){
				mn.UpdateNumber();
			}
			
			HideAllMissionTabs();
			subMenuTitle.enabled = false;
			backButton.SetActiveRecursively(false);
			ClearMissionDisplayItems();
			cam.enabled = true;
			// The panel starts at hideTransform and tweens to showTransform over 0.3 s, using
			// local positions.
			missionsPanel.transform.localPosition = hideTransform.localPosition;
			iTween.MoveTo(missionsPanel,iTween.Hash("position",showTransform.localPosition,"time",.3f,"easetype",iTween.EaseType.easeOutQuad,"islocal",true));
		}
		else{

			
			
			// Closing notifies the master menu first, then disables both cameras and this whole
			// object.
			if(master != null)
				master.PressedCancel();
			missionsPanel.SetActiveRecursively(false);
			missionTabParent.SetActiveRecursively(false);
			scrollIndicator.gameObject.SetActiveRecursively(false);
			cam.enabled = false;
			tCam.enabled = false;
			gameObject.SetActiveRecursively(false);
		}
	}
	
	public override void PressedCancel(){
		DisplayUIElement(false);
	}
	
	private void OpenTab(int index){
		curTab = index;
		Debug.Log("Open Tab: "+index);
		// The camera is reset and any SpringPosition is stopped, so a previous tab's scroll offset
		// or spring motion doesn't carry over.
		tCam.transform.localPosition = startCamPos;
		SpringPosition sp = tCam.GetComponent<SpringPosition>();
		if(sp != null)
			sp.enabled = false;
		// UpdateDisplayedMissions deactivates missionsPanel when it finishes, which is why the
		// panel is switched on again right after.
		UpdateDisplayedMissions();
		missionsPanel.SetActiveRecursively(true);
		for(int i = 0;i<missionTabs.Length;i++){
			if(i == index)
				missionTabs[i].SetActiveRecursively(true);
			else
				missionTabs[i].SetActiveRecursively(false);
		}
		backButton.SetActiveRecursively(true);
		subMenuTitle.enabled = true;
		switch(index){
			case 0:
				subMenuTitle.text = "COMMUNITY";
				break;
			case 1:
				subMenuTitle.text = "SCOUTING";
				break;
			case 2:
				subMenuTitle.text = "COURTS";
				break;
			case 3:
				subMenuTitle.text = "GAMEPLAY";
				break;
			default:
				break;
		}
		categoryTabs.SetActiveRecursively(false);
		// More than five items in the open tab brings up the scroll indicator.
		MissionDisplayItem[] mis = missionTabs[index].GetComponentsInChildren<MissionDisplayItem>();
		if(mis.Length > 5){
			SetupScrollIndicator();	
		}
		
		tCam.enabled = true;
	}
	
	public void AddMissionDisplay(Mission m){
		// missionType doubles as the tab index, so missionTabs must be ordered to match the enum.
		GameObject mTab = missionTabs[(int)m.missionType];
		MissionDisplayItem[] mis = mTab.GetComponentsInChildren<MissionDisplayItem>();
		int itemCount = 0;
		if(mis != null)
			itemCount = mis.Length;
		Vector3 itemPos = Vector3.zero;
		// Each new item is placed below the existing ones. For example, with missionHeight 100 and
		// three items already in the tab, the new item sits at y = -300.
		itemPos.y = itemCount * -missionHeight;
		//position offset
		
		
		GameObject misObj = Instantiate(missionPrefab,Vector3.zero,Quaternion.identity);
		misObj.transform.parent = mTab.transform;
		misObj.transform.localScale = Vector3.one;
		misObj.transform.localPosition = itemPos;
		MissionDisplayItem mDisp = misObj.GetComponent<MissionDisplayItem>();
		mDisp.SetMission(m);
		mDisp.SetBG(mis.Length);
		missionButtons.Add(misObj);
		
		// If this is the focus mission, the tag is attached to it, and the camera moves only if
		// its tab is the open one.
		if(m.missionID == focusMission){
			FocusOnMission(mDisp.transform,curTab == (int)mDisp.MyMission.missionType );
		}
		
		foreach(MissionDisplayItem md in mis){
			// mis was read before the new item was added, so dragging turns on for the whole tab
			// only once five or more items existed before this one.
			md.gameObject.GetComponent<UIDragCamera>().enabled = mis.Length > 4;
		}
		misObj.GetComponent<UIDragCamera>().enabled = mis.Length > 4;
	}
	
	public void UpdateDisplayedMissions(){
		bool focusMissionFound = false;
		Mission[] visMissions = manager.activeMissions;
		// Existing items anywhere under this object are matched to missions by id. Only missions
		// with no matching item get a new one.
		MissionDisplayItem[] mds = GetComponentsInChildren<MissionDisplayItem>();
		
		foreach(Mission m in visMissions){
			bool found = false;
			if(m.missionID == focusMission)
				focusMissionFound = true;
			for(int i = 0;i<mds.Length;i++){
				if(mds[i].MyMission.missionID == m.missionID){
					found = true;
					// Existing items only have their check mark and background refreshed.
					mds[i].checkMark.enabled = m.MyData.completed;
					mds[i].SetBG(i);
					if(m.missionID == focusMission)
						FocusOnMission(mds[i].transform,curTab == (int)mds[i].MyMission.missionType);
					break;
				}
		
			}
			if(!found){
				AddMissionDisplay(m);
				
			}
		}
		
		missionsPanel.SetActiveRecursively(false);
		// If the focus mission is no longer among the active missions, the tag is hidden.
		if(!focusMissionFound && focusMission >= 0)
			clickTag.SetActiveRecursively(false);
	}
	
	public void BackPressed(){
		categoryTabs.SetActiveRecursively(true);
		scrollIndicator.gameObject.SetActiveRecursively(false);
		HideAllMissionTabs();
		backButton.SetActiveRecursively(false);
		subMenuTitle.enabled = false;
		ClearMissionDisplayItems();
		
	}
	
	public void HideAllMissionTabs(){
		for(int i = 0;i<missionTabs.Length;i++){
			missionTabs[i].SetActiveRecursively(false);
		}
		tCam.enabled = false;
	}
	private void ClearMissionDisplayItems(){
		// The tag may be parented to a mission item. Moving it back under this object keeps it
		// from being destroyed along with the items.
		if(focusMission >= 0)
			clickTag.transform.parent = transform;
		foreach(GameObject go in missionButtons){
			Destroy(go);
		}
		missionButtons.Clear();
	}
	
	public void PlaceClickTag(Vector3 pos){
		clickTag.transform.position = pos;
		clickTag.SetActiveRecursively(true);
	}
	public void PlaceClickTagCategory(int cat){
		// The tag sits 250 units to the right of the category tab, in the tab's local space.
		Vector3 offset = new Vector3(250,0,0);
		clickTag.transform.parent = categoryTabArr[cat].transform;
		clickTag.transform.localPosition = offset;
		clickTag.SetActiveRecursively(true);
	}
	public void PlaceClickTagObject(GameObject obj,Vector3 offset){
		clickTag.transform.parent = obj.transform;
		clickTag.transform.localPosition = offset;
		clickTag.SetActiveRecursively(true);
	}
	public void PlaceClickTagObject(Transform obj,Vector3 offset){
		clickTag.transform.parent = obj.transform;
		clickTag.transform.localPosition = offset;
		clickTag.SetActiveRecursively(true);
	}
	public void HideClickTag(){
		// The tag is returned under this object so it survives when mission items are destroyed.
		clickTag.transform.parent = gameObject.transform;
		clickTag.SetActiveRecursively(false);
	}
	
	public void SetFocusMission(int id){
		focusMission = id;
	}
	
	public void FocusOnMission(Transform missionTran,bool active){
		
		// The tag always follows the item. Only when the item's tab is open (active) does the
		// camera jump to the item's height, constrain itself to its drag bounds, and show the tag.
		PlaceClickTagObject(missionTran,new Vector3(50,0,0));
		if(active){
			
			Vector3 tc = tCam.transform.position;
			tc.y = missionTran.position.y;
			tCam.transform.position = tc;
			missionTran.GetComponent<UIDragCamera>().draggableCamera.ConstrainToBounds(true);
		}
		clickTag.SetActiveRecursively(active);
	}
	
	private void SetupScrollIndicator(){
		// With no items there are no positions to use as scroll bounds.
		if(missionButtons.Count <= 0)
			return;
		scrollIndicator.gameObject.active = true;
		// The bounds come from the world positions of the first and last created items.
		scrollIndicator.upBoundPos = missionButtons[0].transform.position;
		scrollIndicator.downBoundPos = missionButtons[missionButtons.Count-1].transform.position;
	}
	
}
