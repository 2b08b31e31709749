/*
 * Drives the selected building's info panel. SetData stores the building and its save record.
 * DisplayUIElement opens the panel and decides which of the rush, repair/upgrade and destroy
 * buttons are usable, and Update refreshes the countdown, rush cost and guide arrow every frame
 * once a building is set. The rush, destroy and repair handlers open a dialog and record in
 * callBackMode which action it asks about. OnCallback then reads that mode, carries out the action
 * when the first choice is picked, and resets the mode. Closing the panel saves only if the
 * building was rotated while open, and tells the building the info closed unless a scene load
 * began.
 */
using UnityEngine;
using System;



public class BuildingInfo : UI_Element {


	public UILabel title;

	public UILabel counterTitle;
	public UILabel counterHours;
	public UILabel counterMinutes;
	public UILabel counterSeconds;

	public GameObject rushButton;
	public UILabel rushTitle;
	public UILabel rushCostValue;

	public GameObject notifierPanel;
	public GameObject nextButton;
	public UILabel notifierLabel;

	public UILabel payoutLabel;

	public GameObject courtLoadControls;
	public GameObject[] standardBuildingControls;

	public GameObject rotationButtons;

	public ToggleButton bgToggle;

	public GameObject repairButton;
	public GameObject destroyButton;

	public GameObject clickArrow;
	public enum ArrowLocation {RUSH_BUTTON, DESTROY_BUTTON, REPAIR_BUTTON, NONE};
	/// <summary>
	/// Where SetArrow places clickArrow. ActivateArrow changes it, and the change shows on the next
	/// SetArrow call from Update or DisplayUIElement.
	/// </summary>
	public ArrowLocation curArrowLocation = ArrowLocation.NONE;

	//for cases where a modal wasn't the calling point but we need it to be
	enum callBackModes {NORMAL, RUSH, DESTROY, REPAIR, UPGRADE};

	/// <summary>
	/// Besides the tip, while this is set a confirmed rush in OnCallback costs no cash.
	/// </summary>
	bool needsTip;	//set this to have a arrow pointing to the counter (will check if user has built for the first time whether to show)
	public bool NeedsTip {
		get {return needsTip;}
		set {needsTip = value;}
	}

	/// <summary>
	/// Set by HitEnter so that closing the panel while a scene loads skips curBuilding.InfoClosed.
	/// </summary>
	bool loadingScene;

	/// <summary>
	/// When set, HitRush opens no confirmation dialog, so no rush can start from this panel.
	/// </summary>
	bool rushLock;

	/// <summary>
	/// When set, PressedCancel returns at once and the panel stays open.
	/// </summary>
	bool cancelLock;

	/// <summary>
	/// Which question the open dialog asks. It is set right after DisplayDialog, and OnCallback
	/// reads it and resets it to NORMAL.
	/// </summary>
	callBackModes callBackMode;

	Building curBuilding; 	// Global selected building.
	FSBuilding curData;

	System.TimeSpan infoTime;

	/// <summary>
	/// rotationUnits when the panel opened for a destroyable building, compared on close to decide
	/// whether to save.
	/// </summary>
	int startingRot;

	public override UI_ElementTypes UI_ElementType {
		get { return UI_ElementTypes.BUILDING_INFO; }
	}

	public AudioClip repairSound;

	// Use this for initialization
	void Start () {
	}

	void Update () {
		// Nothing updates until SetData has supplied a building.
		if (curBuilding != null && curData != null) {
			if(!curBuilding.destroyable) {
				// Now minus Now is a zero or tiny negative span, so the counter reads 00:00:00 for
				// buildings that can't be destroyed and for those in disrepair.
				infoTime = System.DateTime.Now - System.DateTime.Now;
				counterTitle.text = "PRESS BUILDING AGAIN TO ENTER COURT";
			}
			else if (curData.buildingState == (int)Building.BuildingState.CONSTRUCTION) {
				infoTime = curBuilding.GetBuildAt() - System.DateTime.Now;
				counterTitle.text = "CONSTRUCTION TIME:";
			} else if (curData.buildingState == (int)Building.BuildingState.DISREPAIR) {
				infoTime = System.DateTime.Now - System.DateTime.Now;
				counterTitle.text = "NEEDS REPAIR";
			} else {
				infoTime = curBuilding.GetCollectAt () - System.DateTime.Now;
				counterTitle.text = "COLLECT [FFD700]" + curBuilding.GetRevenue().ToString () + " COINS[-] IN:";
			}
			counterHours.text = string.Empty;
			counterMinutes.text = string.Empty;
			counterSeconds.text = string.Empty;
			// A past time gives negative parts, and each one gets a "0" pad and is clamped to 0.
			// For example, 5 minutes overdue gives "0" plus "0", so an overdue timer reads
			// 00:00:00.
			if (infoTime.TotalHours < 10) {
				counterHours.text += "0";
			}
			// The clamp only stops negative parts from showing. Whole days count as hours, so
			// 26 hours shows as "26".
			counterHours.text += Mathf.Clamp((int)infoTime.TotalHours, 0, 100);
			if (infoTime.Minutes < 10) {
				counterMinutes.text += "0";
			}
			counterMinutes.text += Mathf.Clamp(infoTime.Minutes, 0, 100);
			if (infoTime.Seconds < 10) {
				counterSeconds.text += "0";
			}
			counterSeconds.text += Mathf.Clamp(infoTime.Seconds, 0, 100);

			rushCostValue.text = curBuilding.GetRushCost().ToString();

			// Only the looks change here: the grow effect turns off and the labels turn red, but
			// the collider is left alone, so HitRush checks the cash itself.
			if (!curBuilding.destroyable || FSSave.GetCoach().GetCash() < curBuilding.GetRushCost()) {
				rushCostValue.color = Color.red;

				UIGrowOnHover rushGrow = rushButton.GetComponent<UIGrowOnHover>();
				if (rushGrow != null) rushGrow.enabled = false;

				rushTitle.text = "CAN'T RUSH";
				rushTitle.color = Color.red;
			} else {
				Color textColor = new Color(80f/255, 80f/255, 80f/255);

				rushCostValue.color = Color.white;

				UIGrowOnHover rushGrow = rushButton.GetComponent<UIGrowOnHover>();
				if (rushGrow != null) rushGrow.enabled = true;

				rushTitle.text = "COST TO RUSH";
				rushTitle.color = textColor;
			}
			// Called every frame so the arrow keeps following whichever button curArrowLocation
			// names.
			SetArrow();
		}

	}

	/// <summary>
	/// Must run before DisplayUIElement(true), which reads curBuilding's fields directly.
	/// </summary>
	public void SetData(Building b) {
		curBuilding = b;
		curData = b.GetData();
		title.text = b.buildingName;
		rushCostValue.text = b.GetRushCost().ToString();
		if (payoutLabel != null) {
			payoutLabel.text = b.GetRevenue().ToString();
		}
	}

	/// <summary>
	/// When opening, all three buttons are first enabled, then each later check may disable or
	/// re-enable one, so the last check to touch a button decides its state.
	/// </summary>
	public override void DisplayUIElement(bool active, UI_Element m) {
		if (active) {
			loadingScene = false;


			//hide the shop buildling info
			if(curBuilding && curBuilding.buildingType == Building.BuildingType.SHOP) {
				return;
			}

			// Clears the target of the click arrow on the first registered BUILDING_INFO element,
			// which need not be this instance.
			WorldToScreenSpace wts = ((BuildingInfo)Manager_UI.GetUIElement(UI_ElementTypes.BUILDING_INFO)[0]).clickArrow.GetComponent<WorldToScreenSpace>();
			wts.target = null;

			gameObject.SetActiveRecursively(true);
			EnableButton(rushButton, true);
			EnableButton(destroyButton, true);
			EnableButton(repairButton, true);

			foreach(GameObject go in standardBuildingControls)
				go.SetActiveRecursively(curBuilding.destroyable);

			courtLoadControls.SetActiveRecursively(!curBuilding.destroyable);

			BuildingLoad loader = curBuilding.GetComponent<BuildingLoad>();
			if (loader != null) {
				// With a BuildingLoad, repair is disabled once the level reached meets
				// levelRequired or while upgrades are locked. Otherwise it is enabled and labelled
				// REPAIR.
				if (FSSave.GetLevelReached() >= loader.levelRequired || !curBuilding.IsUpgradeUnlocked()) {
					EnableButton(repairButton, false);
				} else {
					EnableButton(repairButton, true);
					repairButton.GetComponentInChildren<UILabel>().text = "REPAIR";
				}
			}

			// Buildings that can't be destroyed lose rotation and destroy. Their standard controls
			// were already hidden and courtLoadControls shown above.
			if (curBuilding && !curBuilding.destroyable) {
				rotationButtons.SetActiveRecursively(false);
				EnableButton(destroyButton, false);
			}

			if(curBuilding && curBuilding.destroyable) {
				// With destroyable true, this disables repair when the building is not in
				// disrepair and has no upgrade, when the REPAIR action is locked, or when repair
				// is not unlocked.
				if ((curBuilding.destroyable && curBuilding.GetData().buildingState != (int)Building.BuildingState.DISREPAIR && !curBuilding.CheckUpgrade()) 
					|| (!UserActionLock.CheckAction(UserActionLock.UserAction.REPAIR) || 
					((!curBuilding.destroyable && curBuilding.buildingState != Building.BuildingState.DISREPAIR) 
					|| !curBuilding.IsRepairUnlocked())))
					EnableButton(repairButton, false);
				if (curBuilding.GetData().buildingState == (int)Building.BuildingState.DISREPAIR) {
					EnableButton(rushButton, false);
				}
				// An available upgrade overrides the disabling above. Otherwise the collider shows
				// whether repair stayed enabled, and only then is the label reset to REPAIR.
				if(curBuilding.CheckUpgrade()) {
					EnableButton(repairButton, true);
					repairButton.GetComponentInChildren<UILabel>().text = "UPGRADE";
				} else if (repairButton.GetComponent<Collider>().enabled) {
					repairButton.GetComponentInChildren<UILabel>().text = "REPAIR";
				}

				startingRot = curBuilding.GetData().rotationUnits;
			} else {
				EnableButton(rushButton, false);
			}

			// This runs for every building and can only disable destroy.
			if (!UserActionLock.CheckAction(UserActionLock.UserAction.DESTROY) || !Manager_Game.builder.CheckUnlockedBuilding(curBuilding)) {
				EnableButton(destroyButton, false);
			}

			if(needsTip) {
				notifierPanel.SetActiveRecursively(true);
				notifierLabel.text = 
					"WHEN YOU PLACE A BUILDING, IT WILL GO UNDER CONSTRUCTION FOR A CERTAIN AMOUNT OF TIME, INDICATED HERE.";
			}

			// World scrolling is off while the panel is open and is turned back on when it closes.
			Manager_UI.EnableWorldScroll(false);
			SetArrow();

		} else {
			gameObject.SetActiveRecursively(false);
			Manager_UI.EnableWorldScroll(true);

			//save if we  messed with rotation (NOTE this would be better in building, called when a rotation button is hit
			if (curBuilding != null) {
				// The rotation buttons don't save, so a rotation made while open is written once
				// here.
				if (curBuilding.GetData().rotationUnits != startingRot) {
					FSSave.Save();
				}

				if (!loadingScene)
					curBuilding.InfoClosed();
			}

		}
	}

	public override void UpdateUIElement () {
		base.UpdateUIElement ();
		// Re-runs DisplayUIElement with the current active state, which redoes every button check,
		// for example after a rush changes the building.
		DisplayUIElement(gameObject.active);
	}

	public void HitRush() {
		// With enough cash but rushLock set, neither branch runs and the press is ignored.
		if (FSSave.GetCoach().GetCash() >= curBuilding.GetRushCost() && !rushLock) {
			Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Rushing this building will cost " + curBuilding.GetRushCost().ToString() + " cash. Do you want to continue?", "YES", "NO", this );
			callBackMode = callBackModes.RUSH;
		} else if (FSSave.GetCoach().GetCash() < curBuilding.GetRushCost()) {
			Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Sorry, but you don't have enough cash to rush that building.", "OK");
		}
	}
	
	public void HitEnter () {
		loadingScene = true;
		curBuilding.gameObject.GetComponent<BuildingLoad>().LoadScene();
	}	

	public void OnDestroyPress () {
		Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Are you sure you want to demolish this building?", "YES", "NO", this );
		callBackMode = callBackModes.DESTROY;
	}

	public void OnRepairPress () {
		// Upgrades go straight to the BUILDING_UPGRADE element with no dialog and no callback
		// mode. Only repairs ask first.
		if(curBuilding.CheckUpgrade()) {
			((BuildingUpgrade)Manager_UI.GetUIElement(UI_ElementTypes.BUILDING_UPGRADE)[0]).SetBuilding(curBuilding);
			Manager_UI.EnableUIElement(UI_ElementTypes.BUILDING_UPGRADE);
		} else {
			Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.CITY_PLANNER, "Do you want to repair this building?", "YES", "NO", this );
			callBackMode = callBackModes.REPAIR;
		}
	}

	/// <summary>
	/// Runs after a confirmed repair. A repair may make an upgrade available, in which case the
	/// button becomes UPGRADE; otherwise it is disabled. Rush is re-enabled because disrepair had
	/// disabled it.
	/// </summary>
	void RepairOrUpgradeBuilding() {
		FSAudio.PlaySound(repairSound);
		curBuilding.Repair();
		if (curBuilding.CheckUpgrade()) {
			repairButton.GetComponentInChildren<UILabel>().text = "UPGRADE";
		}
		else EnableButton(repairButton, false);
		if(curBuilding.destroyable) {
			EnableButton(rushButton, true);
		}
	}

	public void AcceptPrompt() {
		cam.enabled = true;

		GameObject.FindGameObjectWithTag("Background Button").GetComponent<Collider>().enabled = false;
	}

	public override void PressedCancel() {
		if(cancelLock)
			return;

		DisplayUIElement(false, null);
		((Builder)FindObjectOfType(typeof(Builder))).AcceptMode = false;

	}

	//accept the current position
	public void PressedAccept() {
		// With no saved buildings the panel closes instead of opening. Either way the builder then
		// accepts the position.
		if(FSSave.BuildingCount() == 0) {
			PressedCancel();
		} else {
			DisplayUIElement(true, master);
		}
		((Builder)FindObjectOfType(typeof(Builder))).AcceptBuildingPosition();
	}

	public void SetNeedsTip(bool t) {
		needsTip = t;
	}

	public void SetRushLock(bool l) {
		rushLock = l;
	}

	public void SetCancelLock(bool l) {
		cancelLock = l;
	}

	public void OnLeftPressed() {
		curBuilding.RotateBuildingLeft (false);
	}

	public void OnRightPressed() {
		curBuilding.RotateBuildingRight (false);
	}



	//response from the modal/dialog box
	public override void OnCallback(int playerChoice) {
		// playerChoice 0 is the first button, YES. Every case resets the mode to NORMAL, and
		// NORMAL matches no case, so an answer with no pending question does nothing.
		switch(callBackMode) {
		case callBackModes.RUSH:
			if(playerChoice == 0) {
				if(!needsTip) {
					FSSave.GetCoach().SpendCash(curBuilding.GetRushCost());
				}
				curBuilding.Rush();
				// Redraws the buttons for the rushed building's new state before saving.
				UpdateUIElement();
				((StatStrip)FindObjectOfType(typeof(StatStrip))).RefreshValues();
				FSSave.Save();
			} 
			callBackMode = callBackModes.NORMAL;
			break;
		case callBackModes.DESTROY:
			if (playerChoice == 0) {
				// The panel is hidden before the building is destroyed. The placement ID is still
				// read from curBuilding afterwards to turn its placement's collider back on.
				PressedCancel();
				Manager_Game.builder.DestroyBuilding(curBuilding);
				Placement p = Manager_Game.builder.GetPlacement(curBuilding.GetData().placementID);
				if(p != null)
					p.GetComponent<Collider>().enabled = true;
			}
			callBackMode = callBackModes.NORMAL;
			break;
		case callBackModes.REPAIR:
			// A repair is not saved here, unlike an UPGRADE.
			if(playerChoice  == 0) {
				RepairOrUpgradeBuilding();
			}
			callBackMode = callBackModes.NORMAL;
			break;
		case callBackModes.UPGRADE:
			if(playerChoice == 0) {
				RepairOrUpgradeBuilding();
				FSSave.Save();
			}
			callBackMode = callBackModes.NORMAL;
			break;
		}
	}

	public void EnableButton(GameObject button, bool enable) {
		// The collider decides whether the button takes clicks, and DisplayUIElement reads it back
		// as the enabled state. Alpha 0.2 or 1 on each child widget only shows that state.
		button.GetComponent<Collider>().enabled = enable;
		foreach (UIWidget widget in button.GetComponentsInChildren<UIWidget>()) {
			Color c = widget.color;
			if (!enable)
			{
				c.a = 0.2f;
			}
			else
			{
				c.a = 1;
			}
			widget.color = c;
		}
	}

	public void ActivateArrow(ArrowLocation location, bool active) {
		if(!active) {
			curArrowLocation = ArrowLocation.NONE;
		} else {
			curArrowLocation = location;
		}
	}

	private void SetArrow() {
		switch(curArrowLocation) {
		case ArrowLocation.DESTROY_BUTTON:
			clickArrow.transform.position = destroyButton.transform.position;
			clickArrow.SetActiveRecursively(true);
			break;
		case ArrowLocation.REPAIR_BUTTON:
			clickArrow.transform.position = repairButton.transform.position;
			clickArrow.SetActiveRecursively(true);
			break;
		case ArrowLocation.RUSH_BUTTON:
			clickArrow.transform.position = rushButton.transform.position;
			clickArrow.SetActiveRecursively(true);
			break;
		case ArrowLocation.NONE:
			clickArrow.SetActiveRecursively(false);
			break;
		}

		// Runs after every case: the arrow's local z is lowered by 50 from wherever the switch
		// left it.
		Vector3 arrowPos = clickArrow.transform.localPosition;
		arrowPos.z -= 50;
		clickArrow.transform.localPosition = arrowPos;
	}

}
