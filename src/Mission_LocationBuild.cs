using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Represents a mission to build at a location on the city grid
/// </summary>
public class Mission_LocationBuild : Mission{
	
	/// <summary>
	/// An array represent the grid locations on which buildings must be built to complete this mission.
	/// </summary>
	public int[] lots;
	
	/// <summary>
	/// The number of lots which must be built upon for this mission to be complete
	/// </summary>
	public int threshold;
	
	/// <summary>
	/// If provided, the building type which must be used to complete this mission. Otherwise, any building type can be used.
	/// </summary>
	public Building.BuildingType type;
	
	/// <summary>
	/// When set, unlocking counts lots that already hold a matching building.
	/// </summary>
	public bool checkOnUnlock;

	/// <summary>
	/// Gets the type of the mission.
	/// </summary>
	/// <value>The type of the mission.</value>
	public override MissionType missionType { get{ return MissionType.LOCATION_BUILD; } }
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start(){
		base.Start();
	}

    /// <summary>
    /// Raises the mission event event.
    /// </summary>
    /// <param name="mType">M type.</param>
    /// <param name="data">Data.</param>
    public override void OnMissionEvent( MissionType mType, object data )
	{
		if(mType.Equals(missionType))
		{
			
			if(myData.completed)
				return;

			// For this mission type the event data is the building's save record, and its type is
			// looked up through the Builder.
			FSBuilding building = (FSBuilding)data;

			Debug.Log("MissionID: "+missionID);
         
							
			Builder tempBuilder = (Builder)FindObjectOfType(typeof(Builder));
			if(type == Building.BuildingType.NONE || type == tempBuilder.GetBuildingByHash(building.buildingID).buildingType)
			{
				for(int i = 0; i < lots.Length; i++)
				{
					if(lots[i] == building.placementID)
					{
						// The slot toggles, so a second event for the same lot clears it again.
						if((int)myData.progress[i] == 0)
						{
							myData.progress[i] = 1;
						}else
						{
							myData.progress[i] = 0;
						}
					}
				}
			}
			// Filled lots are counted, so threshold can be lower than the number of lots.
			int filledLots = 0;
			for(int i = 0; i < myData.progress.Length; i++)
			{
				filledLots+=(int)myData.progress[i];
			}
			
			if(filledLots < threshold)
				return;
			
			MissionComplete();
		}
	}

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="m">M.</param>
    public override void SetData(FSMission m)
    {
        myData = m;
        
        if (m != null)
        {
            bool missionStoredAlready = false;
            foreach (FSMission savedMission in FSSave.Data.missions)
            {
                if (savedMission.missionID == missionID)
                {
                    missionStoredAlready = true;
                    break;
                }
            }

            if (!missionStoredAlready)
            {
                FSSave.AddMission(myData);
            }

            if (!m.expired && !m.completed)
            {
				if(timeLimitHours > 0 )
				{
					willExpireAt = FSUtility.ConvertToLocalTime(myData.startedAt).AddHours(timeLimitHours);
				}
				else
				{
                	willExpireAt = myData.startedAt.AddYears(999);
				}
            }
            else if (m.expired && repeatable)
            {
                willActivateAt = FSUtility.ConvertToLocalTime(myData.expiredAt).AddHours(reactivateTime);
            }
            
            isActive = m.active;
            isComplete = m.completed;
        }
        else
        {
            myData = new FSMission();
            myData.active = isActive;
            myData.completed = isComplete;
            myData.expired = false;
            myData.missionID = missionID;
            myData.startedAt = FSUtility.ConvertToUTCTime(DateTime.Now);
            myData.expiredAt = FSUtility.ConvertToUTCTime(DateTime.Now);
            myData.progress = new object[0];
            
            List<object> progressList = new List<object>();
            for (int i = 0; i < lots.Length; i++)
            {
                progressList.Add(0);
            }
            myData.progress = progressList.ToArray();

            FSSave.AddMission(myData);
            SetData(myData); // the timers as for a saved record
        }
    }
	
	/// <summary>
	/// Gets the current progress toward completing the mission.
	/// </summary>
	/// <returns>The progress value.</returns>
	public override float GetProgressValue()
	{
		int currentVal = 0;
		for(int i = 0; i < myData.progress.Length; i++)
		{
			currentVal += (int)myData.progress[i];
		}
		// Filled lots over threshold. For example, 2 filled with a threshold of 3 gives 0.67.
		return Mathf.Clamp01((float)currentVal/threshold);
	}

	/// <summary>
	/// Gets the human-readable progress string, used to display progress.
	/// </summary>
	/// <returns>The progress string.</returns>
	public override string GetProgressString()
	{
		int currentVal = 0;
		for(int i = 0; i < myData.progress.Length; i++)
		{
			currentVal += (int)myData.progress[i];
		}
		return(currentVal.ToString()+" OF "+threshold.ToString()+" LOTS FILLED");
	}

    /// <summary>
    /// Unlocks the mission.
    /// </summary>
    public override void UnlockMission()
    {
        base.UnlockMission();

        if (checkOnUnlock)
        {
            int filledLots = 0;
            for(int i = 0; i < lots.Length; i++)
            {
                FSBuilding savedBuilding = FSSave.GetBuilding(lots[i]);
                if (savedBuilding != null)
                {
                    // A lot counts if it holds a building of the required type, or any building
                    // when type is NONE.
                    if (Manager_Game.builder.GetBuildingByHash(savedBuilding.buildingID).buildingType == type || type == Building.BuildingType.NONE)
                    {
                        myData.progress[i] = 1;
                        filledLots++;
                    }
                }
            }

            if (filledLots >= threshold)
            {
                MissionComplete();
            }
        }
    }
}
