/*
 * Shows a compact popup for the selected building with one countdown label, rushing with no dialog
 * and demolishing with no confirmation. SetData stores the building and hides the popup for shops,
 * and Update then rebuilds the countdown every frame. PressedCancel hides the popup, turns off the
 * builder's accept mode and tells the building its info closed.
 */
using UnityEngine;

public class BuildingPopup : UI_Element {

	public UILabel title;
		
	public UILabel counterTitle;
	public UILabel counter;

	public GameObject rushButton;
	public UILabel rushTitle;
	public UILabel rushCostValue;

	bool rushLock;

	bool cancelLock;

	Building curBuilding; 	// Global selected building.
	FSBuilding curData;
	
	/// <summary>
	/// In disrepair this is not updated and keeps its last value.
	/// </summary>
	System.TimeSpan infoTime;

	public override UI_ElementTypes UI_ElementType {
		get { return UI_ElementTypes.BUILDING_POPUP; }
	}

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		if (curBuilding != null && curData != null) {
			if (curData.buildingState == (int)Building.BuildingState.CONSTRUCTION) {
				infoTime = curBuilding.GetBuildAt() - System.DateTime.Now;
				counterTitle.text = "CONSTRUCTED IN:";
			} else if (curData.buildingState == (int)Building.BuildingState.DISREPAIR) {
				counterTitle.text = "N/A";
			} else {
				infoTime = curBuilding.GetCollectAt() - System.DateTime.Now;
				counterTitle.text = "COLLECT IN:";
			}
			
			// Reads the building's own state, not curData, and shows NOW! once the collection time
			// has passed.
			if (infoTime.TotalSeconds < 0 && curBuilding.buildingState == Building.BuildingState.DEFAULT) {
				counter.text = "NOW!";
			} else if (curBuilding.buildingState == Building.BuildingState.DISREPAIR) {
				counter.text = string.Empty;
			} else {
				// Hours are not padded, and days count as hours, so 26 hours shows as "26:MM:SS".
				counter.text = ((int)infoTime.TotalHours).ToString() +":";
				if (infoTime.Minutes < 10) {
					counter.text += "0";	
				}
				counter.text += infoTime.Minutes.ToString() + ":";
				if (infoTime.Seconds < 10) {
					counter.text += "0";	
				}
				counter.text += infoTime.Seconds.ToString();
			}	
		}
		
	}

	public void SetData(Building b) {
		curBuilding = b;
		curData = b.GetData();
		title.text = b.buildingName;
		// A shop hides the popup as soon as its data is set.
		if(b.buildingType == Building.BuildingType.SHOP) {
			gameObject.SetActiveRecursively(false);
		}
	}

	public override void DisplayUIElement(bool active, UI_Element m) {
		if (active) {
			gameObject.SetActiveRecursively(true);
	            
			
		}
		else {
			gameObject.SetActiveRecursively(false);
			
		}
	}
	
	public void HitRush() {
		Debug.Log ("spending some cash");
		// Unlike BuildingInfo, this rushes with no dialog. It silently does nothing when cash is
		// short or rushLock is set.
		if (FSSave.GetCoach().GetCash() >= curBuilding.GetRushCost() && !rushLock) {
			FSSave.GetCoach().SpendCash(curBuilding.GetRushCost());
			curBuilding.Rush();
			((StatStrip)FindObjectOfType(typeof(StatStrip))).RefreshValues();
			FSSave.Save();
		}
	}	
	
	public void OnDestroyPress () {
		Debug.Log ("BuildingInfo: Destroying Building!");
		// Destroys at once with no confirmation, turns the placement's collider back on, then
		// closes through PressedCancel. cancelLock can keep the popup open even after the building
		// is destroyed.
		Manager_Game.builder.DestroyBuilding(curBuilding);
		Placement p = Manager_Game.builder.GetPlacement(curBuilding.GetData().placementID);
		if(p != null)
			p.GetComponent<Collider>().enabled = true;
		PressedCancel();
	}


	public override void PressedCancel() {
		if(cancelLock)
			return;

		DisplayUIElement(false, null);
		((Builder)FindObjectOfType(typeof(Builder))).AcceptMode = false;
		// Unlike BuildingInfo, there is no rotation save and no scene-load check before
		// InfoClosed.
		if (curBuilding != null) {
	            curBuilding.InfoClosed();
	        }
	}
	
	//accept the current position
	public void PressedAccept() {
		// As in BuildingInfo, zero saved buildings close the popup, and the builder accepts the
		// position either way.
		if(FSSave.BuildingCount() == 0) {
			PressedCancel();
		} else {
			DisplayUIElement(true, master);
		}
		((Builder)FindObjectOfType(typeof(Builder))).AcceptBuildingPosition();
	}
}
