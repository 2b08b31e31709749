/*
 * Store category button that shows a lock and disables its collider while locked, and shows a
 * "new" tag when this category holds a building not yet seen.
 */
using UnityEngine;

public class StoreCategory : MonoBehaviour {


	public GameObject newTag;
	public UISprite lockSprite;
	public bool isLocked = false;
	public Building.BuildingCategory category;
	// Use this for initialization
	void Start () {

		lockSprite.gameObject.active = isLocked;
		GetComponent<Collider>().enabled = !isLocked;
	}
	
	// Update is called once per frame
	void Update () {

		// Reapplied every frame, so setting isLocked directly takes effect on the next frame.
		lockSprite.gameObject.active = isLocked;
		GetComponent<Collider>().enabled = !isLocked;
	}


	public void SetLocked(bool locked)
	{
		isLocked = locked;
		lockSprite.gameObject.active = locked;
		GetComponent<Collider>().enabled = !locked;
	}

	public void CheckForNewBuildings()
	{
		Builder builder = (Builder)FindObjectOfType(typeof(Builder));
		GameObject[] buildings = builder.availableBuildings;
		newTag.SetActiveRecursively(false);

		if(isLocked)
		{
			return;
		}
		foreach(GameObject buildingObject in buildings)
		{
			Building b = buildingObject.GetComponent<Building>();
			
			// "HOME" is skipped; the first unseen match, checked by the StableHashCode of its
			// name, shows the tag and ends the scan.
			if(b != null && b.category == category && b.buildingName != "HOME")
			{
				bool unseen = !FSSave.CheckSeenBuilding(b.buildingName.StableHashCode());
				
				if(unseen == true)
				{
					newTag.SetActiveRecursively(true);
					return;
				}
			}
		}
	}
}
