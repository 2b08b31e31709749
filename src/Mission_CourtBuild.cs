/*
 * Tracks a mission that counts court part purchases per part category and completes once every
 * category's count reaches its threshold. A saved progress record holds one integer slot per
 * threshold, and slot i pairs with types[i] and threshold[i]. Purchase events increment the
 * matching slot, are saved at once, and then every slot is checked. The first Update after the
 * mission becomes active and incomplete asks the scene's CourtEditor which categories are already
 * complete and sends a COURT_BUILD event for each through Manager_Game.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Represents a mission to buy a thershold of each part category type.
/// </summary>
public class Mission_CourtBuild : Mission
{
	/// <summary>
	/// Represents the amount of each type of part category.
	/// </summary>
	public int[] threshold;
	
	/// <summary>
	/// Each court part category can have a different threshold.
	/// </summary>
	public CourtEditor.PartCategory[] types;
	
	/// <summary>
	/// Set after the first check so that CheckIfComplete runs at most once per instance.
	/// </summary>
	private bool initialUpdate = false;
	
	/// <summary>
	/// Gets the type of the mission.
	/// </summary>
	/// <value>The type of the mission.</value>
	public override MissionType missionType { get{ return MissionType.COURT_BUILD; } }
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start()
	{
		base.Start();
	}
	
	void Update()
	{
		// While the mission is inactive this test fails and is repeated every frame until the
		// mission activates.
		if(!initialUpdate && isActive && !isComplete)
		{
            CheckIfComplete();
			initialUpdate = true;
		}
	}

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
            // A mission with an empty threshold array gets zero slots.
            for (int i = 0; i < threshold.Length; i++)
            {
                progressList.Add(0);
            }
            myData.progress = progressList.ToArray();

            FSSave.AddMission(myData);
            // The record was just added to the save, so this second call finds it by missionID and
            // does not add it again.
            SetData(myData); // the timers as for a saved record
        }
    }

    public override void OnMissionEvent( MissionType mType, object data )
	{
		if(mType == missionType)
		{
            Debug.Log("Mission_CourtBuild: OnMissionEvent - "+(int)data);

			if(myData.completed)
				return;
			
			// The event data must be a boxed int category, or this cast throws.
			int partCategory = (int)data;

			// With no types, every purchase counts toward slot 0, which exists only if threshold
			// has at least one entry.
			if(types.Length == 0)
			{
				myData.progress[0] = (int)myData.progress[0]+1;
			}
			
			for(int i = 0; i < types.Length; i++)
			{
				if((int)types[i] == partCategory)
				{
					myData.progress[i] = (int)myData.progress[i]+1;
				}
			}

            // Progress is written to the saved record before the completion check, so partial
            // counts persist.
            FSSave.GetMission(missionID).SetData(myData);
            FSSave.Save();
			
			// Example: thresholds {2,1} and progress {2,0} return here; a later purchase in
			// category 1 gives {2,1} and completes.
			for(int i = 0; i < threshold.Length; i++)
			{
				if((int)myData.progress[i] < threshold[i])
					return;
			}
			
			MissionComplete();
        }
    }
	
	/// <summary>
	/// Gets the current progress toward completing the mission.
	/// </summary>
	/// <returns>The progress value.</returns>
	public override float GetProgressValue()
	{
		int maxVal = 0;
		for(int i = 0; i < threshold.Length; i++)
		{
			maxVal += threshold[i];
		}
		int currentVal = 0;
		// Each slot is capped at its threshold, so surplus in one category cannot cover another:
		// thresholds {2,3} and progress {5,1} give 3 of 5, or 0.6.
		for(int i = 0; i < myData.progress.Length; i++)
		{
			if((int)myData.progress[i] > threshold[i])
			{
				currentVal += threshold[i];
			}else
			{
				currentVal += (int)myData.progress[i];
			}
		}
		return Mathf.Clamp01((float)currentVal/maxVal);
	}

	private void CheckIfComplete()
	{
        CourtEditor courtEd = (CourtEditor)FindObjectOfType(typeof(CourtEditor));

        // The check is not retried if no CourtEditor exists, because Update sets initialUpdate
        // regardless.
        if (courtEd == null)
        {
            return;
        }

		for(int i = 0; i < types.Length; i++)
		{
            if(courtEd.CheckCategoryComplete(types[i]))
			{
				Manager_Game.mManager.SendMissionEvent(MissionType.COURT_BUILD, (int)types[i]);
			}
		}
	}
	
	/// <summary>
	/// Gets the human-readable progress string, used to display progress.
	/// </summary>
	/// <returns>The progress string.</returns>
	public override string GetProgressString()
	{
        // Only this method guards against missing data; GetProgressValue reads myData.progress
        // directly.
        if(myData == null)
		{
			return("NOT STARTED");
		}

		int maxVal = 0;
		int currentVal = 0;
		
		for(int i = 0; i < threshold.Length; i++)
		{
			maxVal+=threshold[i];
		}
		
		for(int i = 0; i < myData.progress.Length; i++)
		{
			int slotProgress = (int)myData.progress[i];
			if(slotProgress > threshold[i])
			{
				slotProgress = threshold[i];
			}
			currentVal += slotProgress;
		}
		
		return(currentVal.ToString()+" OF "+maxVal.ToString()+" PARTS BOUGHT");
	}
}
