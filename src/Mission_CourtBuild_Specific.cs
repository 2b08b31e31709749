using UnityEngine;
using System;

/// <summary>
/// Represents a mission to buy a specific part - used for the tutorial mission
/// </summary>
public class Mission_CourtBuild_Specific : Mission{
	
	/// <summary>
	/// The part to buy.
	/// </summary>
	public string partID;
	
	/// <summary>
	/// Gets the type of the mission.
	/// </summary>
	/// <value>The type of the mission.</value>
	public override MissionType missionType { get{ return MissionType.COURT_BUILD_SPECIFC; } }

    /// <summary>
    /// Unlocks the mission.
    /// </summary>
    public override void UnlockMission()
    {
        base.UnlockMission();

        // A part already owned at unlock completes the mission at once, because its purchase event
        // has already passed.
        if (FSSave.DoesOwnPart(partID))
        {
            MissionComplete();
        }
    }
	
	/// <summary>
	/// Raises the mission event event.
	/// </summary>
	/// <param name="mType">M type.</param>
	/// <param name="data">Data.</param>
	public override void OnMissionEvent( MissionType mType, object data ){
		// For this mission type the event data must be the part ID as a string.
		if(mType.Equals(missionType) && ((string)data).Equals(partID))
		{
			MissionComplete();
		}
	}
}
