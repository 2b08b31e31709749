/*
 * Fills an upgrade dialog for one building, showing its collection interval, revenue and thumbnail
 * beside the next upgrade level's values, plus the upgrade cost. SetBuilding must run first, since
 * it stores the building that the repair handlers later act on. Those handlers repair it, refresh
 * an open building info panel and hide this dialog.
 */
using UnityEngine;

public class BuildingUpgrade : UI_Element {

	public UILabel				menuTitle;
	
	public UISprite				currentSprite;
	public UILabel				currentPayout;
	public UILabel				currentHours;
	public UILabel				currentMinutes;
	public UILabel				currentSeconds;
	
	public UISprite				newSprite;
	public UILabel				newPayout;
	public UILabel				newHours;
	public UILabel				newMinutes;
	public UILabel				newSeconds;
	
	public UILabel				upgradeCost;
	
	Building					curBuilding;
	
	//----------------------------------------------------------------
	public override UI_ElementTypes			UI_ElementType { get { return UI_ElementTypes.BUILDING_UPGRADE;			}	}
	//----------------------------------------------------------------

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void		SetBuilding(Building b)
	{
		curBuilding = b;
		
		upgradeCost.text = b.GetUpgradeCost().ToString();
		
		menuTitle.text = "UPGRADE " + b.buildingName + "?";
		
		currentHours.text = string.Empty;
		currentMinutes.text = string.Empty;
		currentSeconds.text = string.Empty;
		
		// collectionInterval is read as fractional hours: the fractional part of each unit times
		// 60 gives the next unit, and any value under 10 gets a leading zero. For 1.5 this gives
		// "01", then 0.5 * 60 = 30 minutes as "30", then 0 seconds as "00".
		float remaining = b.collectionInterval;
		if (b.collectionInterval < 10)
		{
			currentHours.text += "0";
		}
		currentHours.text += Mathf.FloorToInt(b.collectionInterval).ToString();
		remaining -= Mathf.FloorToInt(remaining);
		if (remaining * 60.0f < 10)
		{
			currentMinutes.text += "0";
		}
		currentMinutes.text += Mathf.FloorToInt(remaining*60).ToString();
		
		remaining = remaining * 60.0f - Mathf.FloorToInt(remaining*60);
		if (remaining < 0)
		{
			remaining = 0;
		}
		
		
		if (remaining * 60.0f < 10)
		{
			currentSeconds.text += "0";
		}
		currentSeconds.text += Mathf.FloorToInt(remaining*60).ToString();
		
		currentPayout.text = b.GetRevenue().ToString();
		
		// Uses the thumbnail name as it is when the atlas lists it, otherwise uses it under the
		// "buildings/" prefix.
		if (currentSprite.atlas.GetListOfSprites().Contains(b.GetThumbnail()))
		{
			currentSprite.spriteName = b.GetThumbnail();
		}
		else
		{
			currentSprite.spriteName = "buildings/" + b.GetThumbnail();
		}
			
		
		// The next level shows the same interval; only its sprite and revenue use the level after
		// GetUpgradeLevel.
		newHours.text = currentHours.text;
		newMinutes.text = currentMinutes.text;
		newSeconds.text = currentSeconds.text;
		
		Debug.Log("SettingSprite Name: " + b.GetThumbnail(b.GetUpgradeLevel()+1));
		if (newSprite.atlas.GetListOfSprites().Contains(b.GetThumbnail(b.GetUpgradeLevel()+1)))
		{
			newSprite.spriteName = b.GetThumbnail(b.GetUpgradeLevel()+1);
		}
		else
		{
			newSprite.spriteName = "buildings/" + b.GetThumbnail(b.GetUpgradeLevel()+1);
		}
		
		newPayout.text = b.GetRevenue(b.GetUpgradeLevel()+1).ToString();
	}
	
	void		RepairConfirmed()
	{
		curBuilding.Repair();
		
		// Takes the first registered building info element and refreshes it only if its object is
		// active.
		BuildingInfo info = (BuildingInfo)Manager_UI.GetUIElement(UI_ElementTypes.BUILDING_INFO)[0];
		if (info.gameObject.active)
		{
			info.UpdateUIElement();
		}
		DisplayUIElement(false);
	}
	
	void		RepairCanceled()
	{
		DisplayUIElement(false);
	}
}
