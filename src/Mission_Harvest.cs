using UnityEngine;
using System;

/// <summary>
/// Represents a mission to collect credits or to collect from buildings a number of times
/// </summary>
public class Mission_Harvest : Mission{
	
	/// <summary>
	/// The amount of Credits which must be collected to complete this mission
	/// </summary>
	public int threshold;
	
	/// <summary>
	/// Specifies wether the player needs to collect Credits or Buildings, in the latter case, the count tracks collections and does not compare the number of Credits collected
	/// </summary>
	public bool coinBased = true;
	
	/// <summary>
	/// Gets the type of the mission.
	/// </summary>
	/// <value>The type of the mission.</value>
	public override MissionType missionType { get{ return( MissionType.HARVEST ); } }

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
			//Credits count passed as an int
			int earnings = (int)data;
			
			// In coin mode the earnings are added; otherwise each collection adds 1 whatever the
			// amount.
			if(coinBased){
				myData.progress[0] = (int)myData.progress[0] + earnings;
			}else{
				myData.progress[0] = (int)myData.progress[0]+1;
			}
			
			if((int)myData.progress[0] < threshold){
				return;
			}
			
			MissionComplete();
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

            // A single counter slot holds either the coin total or the collection count.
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
		if(coinBased){
			Debug.Log(myData.progress.ToString());
		    return (((int)myData.progress[0]).ToString()+" OF "+threshold.ToString()+" COINS COLLECTED");
		}
		else
            return (((int)myData.progress[0]).ToString() + " OF "+threshold.ToString()+" BUILDINGS COLLECTED FROM");

	}
}
