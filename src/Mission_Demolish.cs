using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Represents a mission to remove a building - buildings removed are tracked as CurrentProgress
/// </summary>
public class Mission_Demolish : Mission{
	
	/// <summary>
	/// When set, threshold holds placement IDs rather than counts, and each progress slot is a 0 or
	/// 1 flag.
	/// </summary>
	public bool locationBased = false;
	/// <summary>
	/// The building types which must be removed.
	/// </summary>
	
	public Building.BuildingType[] types;
	
	/// <summary>
	/// For each building type, players need to remove this value. For location based missions, the placements to clear.
	/// </summary>
	public int[] threshold;
	
	/// <summary>
	/// When no types are given, only houses are counted if this is set.
	/// </summary>
	public bool anyHouse = false;
	
	/// <summary>
	/// Gets the type of the mission.
	/// </summary>
	/// <value>The type of the mission.</value>
	public override MissionType missionType { get{ return MissionType.DEMOLISH; } }
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start(){
		base.Start();
	}
	
	//This mission doesn't actually update
	void Update()
	{
		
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
    /// Raises the mission event event.
    /// </summary>
    /// <param name="mType">M type.</param>
    /// <param name="data">Data.</param>
    public override void OnMissionEvent( MissionType mType, object data )
	{
		if(mType.Equals(missionType)){
			
			if(myData.completed)
				return;
			
			// For this mission type the event data must be a Building.
			Building building = (Building)data;
			
			if(locationBased)
			{
				int placement = building.GetData().placementID;
				for(int i = 0; i < threshold.Length; i++)
				{
					if(threshold[i] == placement)
					{
						// The slot is set to 1 rather than incremented, so demolishing at the same
						// placement twice counts once.
						myData.progress[i] = 1;
					}
				}
				for(int i = 0; i < threshold.Length; i++)
				{
					if((int)myData.progress[i] < 1)
						return;
				}
				
				MissionComplete();
			}else
			{
				Building.BuildingType type = building.buildingType;
				
				if(types.Length == 0)
				{
					if(!anyHouse || building.isHouse)
					{
						myData.progress[0] = (int)myData.progress[0]+1;
					}
				}else
				{
					// Loops over threshold while indexing types, so types needs at least as many
					// entries as threshold.
					for(int i = 0; i < threshold.Length; i++)
					{
						if(types[i] == type)
						{
							myData.progress[i] = (int)myData.progress[i]+1;
						}
					}
				}
				
				// Every slot must reach its count before the mission completes.
				for(int i = 0; i < threshold.Length; i++)
				{
					if((int)myData.progress[i] < threshold[i])
						return;
				}
				
				MissionComplete();
			}
		}
	}
	
	/// <summary>
	/// Gets the human-readable progress string, used to display progress.
	/// </summary>
	/// <returns>The progress string.</returns>
	public override string GetProgressString()
	{
		int maxVal = 0;
		int currentVal = 0;
		
		// A location based mission counts one per placement ID.
		for(int i = 0; i < threshold.Length; i++){
			maxVal+= locationBased ? 1 : threshold[i];
		}
		
		for(int i = 0; i < myData.progress.Length; i++)
		{
			int slotProgress = (int)myData.progress[i];
			// Capped per type, so extra demolitions of one type do not add to the total shown; a
			// location flag is 0 or 1 already.
			if(!locationBased && slotProgress > threshold[i])
			{
				slotProgress = threshold[i];
			}
			currentVal += slotProgress;
		}
		
		return(currentVal.ToString()+" OF "+maxVal.ToString()+" BUILDINGS DESTROYED");
	}
}
