/*
 * Counts challenge events for one minigame type, or for any type when anyMinigame is set, in a
 * single saved progress slot. The mission completes once that count reaches threshold. Its SetData
 * mirrors the base load, but keeps that one slot and sets the reactivation time without random
 * spread.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission_Challenge : Mission {

	public int threshold;
	public bool anyMinigame;
	public Minigame.MinigameType minigameType;
	
	public override Mission.MissionType missionType
	{
		get{return Mission.MissionType.CHALLENGE;}
	}
	
	public override void OnMissionEvent( Mission.MissionType mType, System.Object data )
	{
		if(mType.Equals(missionType))
		{
			if(this.myData.completed)
			{
				return;
			}
			// The event data is matched by its string form against the enum name of minigameType.
			string gameTypeName = data.ToString ();
			if(anyMinigame)
			{
				myData.progress[0] = (int)myData.progress[0] + 1;
			}
			else
			{
				
				if(minigameType.ToString().Equals(gameTypeName))
				{
					myData.progress[0] = (int)myData.progress[0] + 1;
				}
			}
			// For example, with threshold 3 the third counted event makes progress 3, which is not
			// below 3, so MissionComplete runs. After that, the completed check drops further
			// events.
			if((int)myData.progress[0] < this.threshold)
				return;

			this.MissionComplete();
		}
	}
	
	public override void SetData(FSMission m)
	{
		myData = m;
		if(m!=null)
		{
			bool inList = false;
			
			// make sure game object is in m data list
			foreach(FSMission d in FSSave.Data.missions)
			{
				if(d.missionID == this.missionID)
				{
					inList = true;
					break;
				}
			}
			if(!inList)
			{FSSave.AddMission(MyData);}
			
			if( !m.expired && !m.completed )
			{
				if( timeLimitHours > 0 )
				{
					willExpireAt = FSUtility.ConvertToLocalTime(myData.startedAt).AddHours(this.timeLimitHours);
				}
				else
				{
					willExpireAt = myData.startedAt.AddYears(999);
				}
			}
			else if(m.expired && repeatable)
			{
				willActivateAt = FSUtility.ConvertToLocalTime(myData.expiredAt).AddHours(this.reactivateTime);
			}
			this.isActive = m.active;
			this.isComplete = m.completed;
		}
		else
		{
			myData = new FSMission();
			myData.active = isActive;
			myData.completed = isComplete;
			myData.expired = false;
			myData.missionID = this.missionID;
			myData.startedAt = FSUtility.ConvertToUTCTime(System.DateTime.Now);
			myData.expiredAt = FSUtility.ConvertToUTCTime(System.DateTime.Now);
			myData.progress = new System.Object[0];
			List<System.Object> progressList = new List<System.Object>();
			progressList.Add(0);
			myData.progress = progressList.ToArray();
			FSSave.AddMission(MyData);
			// Re-entering with the new record sets the expiry timer and the isActive and
			// isComplete flags from it.
			SetData(myData); // the timers as for a saved record
		}
	}
	
	public override string GetProgressString()
	{
		// For example, "2 OF 3 CHALLENGES SENT".
		return ((int)myData.progress[0]).ToString() + " OF " + this.threshold.ToString() + " CHALLENGES SENT";
	}
	
}
