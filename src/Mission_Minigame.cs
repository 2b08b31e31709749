using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Represents a mission to complete a minigame (with an optional score threshold)
/// </summary>
public class Mission_Minigame : Mission{
	
	public string requirement_MinigameName;
	public int requirement_MinigameMinimumScore;
	
	//for any minigame
	public int threshold;
	
	/// <summary>
	/// Gets the type of the mission.
	/// </summary>
	/// <value>The type of the mission.</value>
	public override MissionType missionType { get{ return MissionType.MINIGAME; } }

    /// <summary>
    /// Raises the mission event event.
    /// </summary>
    /// <param name="mType">M type.</param>
    /// <param name="data">Data.</param>
    public override void OnMissionEvent( MissionType mType, object data )
	{
		if(mType.Equals(missionType)) //Such as minigame
		{
			if(myData.completed)
				return;
			
			// The event data is an object array: [0] the minigame name, [1] the int score, and [2]
			// the minigame type read by Mission_Minigame_Play.
			object[] dat = (object[])data;

			// An empty name accepts any minigame.
			if(requirement_MinigameName.Equals(dat[0].ToString()) || requirement_MinigameName == string.Empty)
			{
				// A play counts only if its score is at least the minimum.
				if(requirement_MinigameMinimumScore <= (int)dat[1])
				{
					myData.progress[0] = (int)myData.progress[0]+1;
					// Each counted play is saved before the completion check.
					FSSave.GetMission(missionID).SetData(myData);
					FSSave.Save();
					if((int)myData.progress[0] >= threshold)
						MissionComplete();
				}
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

            myData.progress = new object[1];
            myData.progress[0] = 0;

            FSSave.AddMission(myData);
            SetData(myData); // the timers as for a saved record
        }
    }

    /// <summary>
    /// Gets the human-readable progress string, used to display progress.
    /// </summary>
    /// <returns>The progress string.</returns>
    public override string GetProgressString(){
		int th = threshold;
		// A threshold of zero or below is shown as 1, so the text never reads "OF 0".
		if(th <= 0) th = 1;
		return(((int)myData.progress[0]).ToString()+" OF "+th.ToString()+" GAMES PLAYED");
	}
}

/// <summary>
/// Represents a mission to play specific minigame types a number of times
/// </summary>
public class Mission_Minigame_Play : Mission{
	
	/// <summary>
	/// What minigame type must be played to complete this mission
	/// </summary>
	public Minigame.MinigameType[] minigameTypes;
	
	/// <summary>
	/// How many times the minigame must be played
	/// </summary>
	public int[] minigamePlayThresholds;
	
	/// <summary>
	/// Gets the type of the mission.
	/// </summary>
	/// <value>The type of the mission.</value>
	public override MissionType missionType { get{ return MissionType.MINIGAME; } }

    /// <summary>
    /// Raises the mission event event.
    /// </summary>
    /// <param name="mType">M type.</param>
    /// <param name="data">Data.</param>
    public override void OnMissionEvent( MissionType mType, object data )
	{
		if(mType.Equals(missionType)) //Such as minigame
		{
			if(myData.completed)
				return;
			
			// The same array layout as Mission_Minigame; here only the type at index 2 is read.
			object[] dat = (object[])data;
				
				for(int i = 0; i < minigameTypes.Length; i++)
				{
					// Types are matched by their name text.
					if(minigameTypes[i].ToString().Equals(dat[2].ToString()))
					{
						myData.progress[i] = (int)myData.progress[i]+1;
						bool allThresholdsMet = true;
						for(int z = 0; z < minigameTypes.Length; z++)
						{
							if(minigamePlayThresholds[z] > (int)myData.progress[z])
							{
								allThresholdsMet = false;
							}else
							{
								// Slots that have met their threshold are clamped to it, so extra
								// plays do not pile up. For example, with a threshold of 2, a
								// third play stores 2.
								myData.progress[z] = minigamePlayThresholds[z];
							}
						}
						if(allThresholdsMet)
						{
							MissionComplete();
							return;
						}
					}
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
            for (int i = 0; i < minigamePlayThresholds.Length; i++)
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
			return(0);
		
		float MaxVAL = 0;
		float CurrentVAL = 0;
		
		// Sums the counts without a per-slot cap, so it depends on the clamp applied when events
		// arrive.
		foreach(int playThreshold in minigamePlayThresholds)
		{
			MaxVAL += playThreshold;
		}
		
		foreach(object plays in myData.progress)
		{
			CurrentVAL += (int)plays;
		}
		
		return(Mathf.Clamp01(CurrentVAL/MaxVAL));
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
		
		for(int i = 0; i < minigamePlayThresholds.Length; i++){
			maxVal+=minigamePlayThresholds[i];
		}
		
		for(int i = 0; i < myData.progress.Length; i++)
		{
			int slotProgress = (int)myData.progress[i];
			// Capped per type, so surplus plays of one type do not fill another.
			if(slotProgress > minigamePlayThresholds[i])
			{
				slotProgress = minigamePlayThresholds[i];
			}
			currentVal += slotProgress;
		}
		
		return(currentVal.ToString()+" OF "+maxVal.ToString()+" MINIGAME TYPES PLAYED");
	}
}
