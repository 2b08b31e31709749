using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Represents a mission to build a number of buildings of the given types
/// </summary>
public class Mission_CityBuild : Mission
{
	/// <summary>
	/// Behavior to run when construction of a matching building starts while the mission is still incomplete.
	/// </summary>		
	public MissionBehavior OnConstructionBehavior;
	
	/// <summary>
	/// The amount of each type of building which needs to be built.
	/// </summary>
	public int[] threshold;
	
	/// <summary>
	/// Each type represents a different threshold.
	/// </summary>
	public Building.BuildingType[] types;
	
	/// <summary>
	/// When no types are given, only houses are counted if this is set.
	/// </summary>
	public bool anyHouse = false;
	
	public int[] data;

	/// <summary>
	/// Gets the type of the mission.
	/// </summary>
	/// <value>The type of the mission.</value>
	public override MissionType missionType { get{ return MissionType.CITY_BUILD; } }
	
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
		// Events for other mission types are ignored.
		if(mType.Equals(missionType))
		{
            // A completed mission neither counts progress nor runs its construction behavior
            // again.
            if(myData.completed)
				return;
			
			// For this mission type the event data must be a Building; any other object makes the
			// cast throw.
			Building building = (Building)data;
			// When construction starts, only the behavior runs. Progress is counted only when the
			// event arrives with the building in some other state.
			if(OnConstructionBehavior != null && building.buildingState == Building.BuildingState.CONSTRUCTION)
			{
				// With no types listed, every construction start runs the behavior.
				if(types.Length == 0)
				{
					OnConstructionBehavior.DoBehavior();
				}
				
				for(int i = 0; i < types.Length; i++)
				{
					if(types[i] == building.buildingType)
					{
						// The behavior runs once for each threshold still unmet, so one event can
						// trigger it several times.
						for(int z = 0; z < threshold.Length; z++)
						{
							if(myData.progress.Length > 0 && (int)myData.progress[z] < threshold[z])
							{
								OnConstructionBehavior.DoBehavior();
							}
						}
					}
				}
			}else if(building.buildingState != Building.BuildingState.CONSTRUCTION)
			{
				Debug.Log("MissionID: "+missionID);
				// With no types listed, all progress goes into slot 0, and anyHouse narrows that
				// count to houses.
				if(types.Length == 0)
				{
					if(!anyHouse || building.isHouse)
					{
						myData.progress[0] = (int)myData.progress[0]+1;
					}
				}
				// progress[i] pairs with types[i] and threshold[i], so the three arrays are
				// expected in the same order.
				for(int i = 0; i < types.Length; i++)
				{
					if(types[i] == building.buildingType)
					{
						if(myData.progress.Length > 0)
						{
							myData.progress[i] = (int)myData.progress[i]+1;
						}
					}
				}
				
				// Every slot must reach its threshold, and the first short slot returns early.
				// With an empty progress array nothing returns here and the mission completes.
				for(int i = 0; i < threshold.Length; i++)
				{
					if(myData.progress.Length > 0 && (int)myData.progress[i] < threshold[i])
						return;
				}
				
				MissionComplete();
			}	
		}
	}

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="m">M.</param>
    public override void SetData(FSMission m)
    {
        myData = m;
        
        // For restored data, the record is added to the save if its ID is not there yet, then the
        // timers are derived from it.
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
					// startedAt is kept in UTC and converted to local time before the limit is
					// added. For example, a start at 10:00 local with a 24 hour limit expires at
					// 10:00 the next day.
					willExpireAt = FSUtility.ConvertToLocalTime(myData.startedAt).AddHours(timeLimitHours);
				}
				else
				{
                	// With no time limit, expiry is pushed 999 years out, so the mission
                	// effectively does not expire.
                	willExpireAt = myData.startedAt.AddYears(999);
				}
            }
            else if (m.expired && repeatable)
            {
                // An expired repeatable mission becomes active again reactivateTime hours after it
                // expired.
                willActivateAt = FSUtility.ConvertToLocalTime(myData.expiredAt).AddHours(reactivateTime);
            }
            
            isActive = m.active;
            isComplete = m.completed;
        }
        else
        {
            // Fresh data gets one zero counter per threshold and UTC timestamps, and is added to
            // the save at once.
            myData = new FSMission();
            myData.active = isActive;
            myData.completed = isComplete;
            myData.expired = false;
            myData.missionID = missionID;
            myData.startedAt = FSUtility.ConvertToUTCTime(DateTime.Now);
            myData.expiredAt = FSUtility.ConvertToUTCTime(DateTime.Now);
            myData.progress = new object[0];

            List<object> progressList = new List<object>();
            for (int i = 0; i < threshold.Length; i++)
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
		if(myData == null)
		{
			return(0);
		}
		
		int maxVal = 0;
		for(int i = 0; i < threshold.Length; i++){
			maxVal += threshold[i];
		}
		int currentVal = 0;
		for(int i = 0; i < myData.progress.Length; i++)
		{
			// Each slot is capped at its threshold, so overshooting one type cannot make up for
			// another. For example, thresholds {2,3} with progress {5,1} give 3 of 5, not 6.
			if((int)myData.progress[i] > threshold[i])
			{
				currentVal += threshold[i];
			}else{
				currentVal += (int)myData.progress[i];
			}
		}
		return Mathf.Clamp01((float)currentVal/maxVal);
	}

	/// <summary>
	/// Gets the human-readable progress string, used to display progress.
	/// </summary>
	/// <returns>The progress string.</returns>
	public override string GetProgressString()
	{
		if(myData == null)
		{
			return("NOT STARTED");
		}
		
		int maxVal = 0;
		int currentVal = 0;
		
		for(int i = 0; i < threshold.Length; i++){
			maxVal+=threshold[i];
		}
		
		for(int i = 0; i < myData.progress.Length; i++)
		{
			int slotProgress = (int)myData.progress[i];
			// The same per-slot cap as the progress value, so the text and the fraction agree.
			if(slotProgress > threshold[i])
			{
				slotProgress = threshold[i];
			}
			currentVal += slotProgress;
		}
		
		return(currentVal.ToString()+" OF "+maxVal.ToString()+" BUILDINGS CONSTRUCTED");
	}
}
