/*
 * Holds one placed building's saved state: its IDs, rotation, state code, build and collection
 * times and house flag. SetData overwrites these fields from another instance.
 */
using System;
public class FSBuilding{
	public int buildingID;
	public int placementID;
	public int rotationUnits;
	public int buildingState;
	public DateTime builtAt;
	public DateTime collectedAt;
    public bool house;
    public string notificationURL;
	
	public FSBuilding(){
	
	}

	/// <summary>
	/// Copies field by field into this existing object, so references held elsewhere still see the
	/// update; notificationURL is not among the copied fields.
	/// </summary>
	public void SetData(FSBuilding b) {
		this.buildingID = b.buildingID;
		this.placementID = b.placementID;
		this.rotationUnits = b.rotationUnits;
		this.buildingState = b.buildingState;
		this.builtAt = b.builtAt;
		this.collectedAt = b.collectedAt;
        this.house = b.house;
	}
}
