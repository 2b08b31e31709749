/*
 * Tracks a minigame mission whose saved progress holds one counter per threshold entry.
 * MinigameWon adds to the counters and asks the mission manager to complete the mission once every
 * counter reaches its threshold. SetData loads or creates the saved record, and GetProgressValue
 * turns the counters into a 0 to 1 fraction. Events reaching OnMissionEvent change nothing here.
 */
using UnityEngine;

public class GameplayMission : Mission {
	
	public enum MinigameType
	{
		STARS,
		TPS,
		SIM
	}
	
	/// <summary>
	/// Slot i of the saved progress pairs with types[i] and threshold[i], so these arrays are
	/// indexed together.
	/// </summary>
	public MinigameType[] types;
	public int[] threshold;
	
	public override Mission.MissionType missionType
	{
		get{return Mission.MissionType.MINIGAME;}
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	void Update () {
	
	}
	
	public override void OnMissionEvent( Mission.MissionType mType, System.Object data )
	{
	}
	
	private void MinigameWon(MinigameType game)
	{
		if(myData.completed)
		{return;}
		
		// With no types listed, every win counts toward slot 0; otherwise each slot whose type
		// matches the game gains one.
		if(types.Length == 0)
		{
			myData.progress[0] = (int)myData.progress[0] + 1;
		}
		else
		{
			for(int i = 0; i < types.Length; i++)
			{
				if(types[i] == game)
				{ myData.progress[i] = (int)myData.progress[i] + 1;}
			}
		}
		
		bool allReached = true;
		for(int i = 0; i < threshold.Length; i++)
		{
			if((int)myData.progress[i] < threshold[i])
			{allReached = false;break;}
		}
		
		if(allReached)
		{
			mManager.CompleteMission(this);
		}

		// The save happens on every win, whether or not the mission completed.
		FSSave.Save();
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
			isActive = m.active;
			isComplete = m.completed;
		}
		else
		{
			myData = new FSMission();
			myData.active = false;
			myData.completed = false;
			myData.expired = false;
			myData.missionID = this.missionID;
			myData.startedAt = FSUtility.ConvertToUTCTime(System.DateTime.Now);
			myData.expiredAt = FSUtility.ConvertToUTCTime(System.DateTime.Now);
			myData.progress = new System.Object[0];
			System.Collections.Generic.List<System.Object> progressList = new System.Collections.Generic.List<System.Object>();
			// One zero counter per threshold entry.
			for(int i = 0; i < threshold.Length; i++)
			{
				progressList.Add(0);
			}
			myData.progress = progressList.ToArray();
			FSSave.AddMission(MyData);
		}
		
	}
	
	public override float GetProgressValue()
	{
		int thresholdTotal = 0;
		for(int i = 0; i < threshold.Length; i++)
		{
			thresholdTotal += threshold[i];
		}
		int totalProgress = 0;
		for(int i = 0; i < myData.progress.Length; i++)
		{
			// Counts above a threshold are capped. For example, thresholds {3,2} and progress
			// {5,1} give 3 + 1 = 4 of 5, so the value is 0.8.
			if((int)myData.progress[i] > threshold[i]) // greater than threshold max
			{
				totalProgress += threshold[i];
			}
			else // smaller than threshold max
			{
				totalProgress += (int)myData.progress[i];
			}
		}
		
		
		return Mathf.Clamp01( (float)totalProgress / thresholdTotal);
	}
}
