/*
 * Counts TRANSFER events for players whose teamLevel equals level and completes the mission at
 * threshold, saving after every event received while incomplete. SetData binds or creates the
 * one-slot record and sets its timers.
 */
using UnityEngine;

public class Mission_Transfer : Mission {
	
	public int threshold; // a value 1 or greater.
	public Manager_Game.Environment level;
	
	public override MissionType missionType{ get { return MissionType.TRANSFER; } }
	
	public override void OnMissionEvent(Mission.MissionType mType, object data){
		if(mType != MissionType.TRANSFER) return;
		
		Debug.Log(this + ": OnMissionEvent - Completed " + myData.completed);
		if(myData.completed) return;
		
		Debug.Log(this + ": OnMissionEvent");
		// The payload must be an FSPlayer; its teamLevel is compared with level's integer value.
		FSPlayer player = (FSPlayer)data;
		
		if(((int)level == player.teamLevel)) {
			myData.progress[0] = (int)myData.progress[0] + 1;
			// Passes the updated record to the mission FSSave.GetMission returns for this
			// missionID.
			FSSave.GetMission(missionID).SetData(myData);
		}
		
		// Example: threshold 2, a matching level and a stored 1: the count becomes 2 and the
		// mission completes.
		if( (int)myData.progress[0] >= threshold){
			//complete mission
			MissionComplete();
		}
		
		FSSave.Save();
	}
			
	public override void SetData(FSMission m){
		myData = m;
		
		if(m != null) {
			bool alreadyinSave = false;
			
			foreach(FSMission savedMission in FSSave.Data.missions){
				if(savedMission.missionID == missionID) {
					alreadyinSave = true;
					break;
				}
			}
			
			if(!alreadyinSave) FSSave.AddMission(myData);
			
			// Open records expire timeLimitHours after startedAt, or 999 years on without a
			// positive limit; expired repeatable ones reopen reactivateTime hours after expiredAt.
			if(!m.expired && !m.completed){
				if(timeLimitHours > 0f){
					willExpireAt = FSUtility.ConvertToLocalTime(myData.startedAt).AddHours(timeLimitHours);
				}
				else {
					willExpireAt = FSUtility.ConvertToLocalTime(myData.startedAt).AddYears(999);
				}
			}
			else if(m.expired && repeatable){
				willActivateAt = FSUtility.ConvertToLocalTime(myData.expiredAt).AddHours(reactivateTime);
			}
			isActive = m.active;
			isComplete = m.completed;
		}
		else {
			myData = new FSMission();
			myData.active = isActive;
			myData.completed = isComplete;
			myData.expired = false;
			myData.missionID = missionID;
			myData.startedAt = FSUtility.ConvertToUTCTime(System.DateTime.Now);
			myData.expiredAt = FSUtility.ConvertToUTCTime(System.DateTime.Now);
			myData.progress = new object[1];
			myData.progress[0] = 0;
			
			FSSave.AddMission(myData);
			SetData(myData); // the timers as for a saved record
		}
	}
	
	public override string GetProgressString(){		
		return ((int)myData.progress[0]).ToString() + " OF " + threshold.ToString() + " PLAYERS TRANSFERED";
	}
}
