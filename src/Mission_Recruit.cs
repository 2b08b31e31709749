/*
 * Counts RECRUIT events in the single progress slot until it reaches threshold, then completes the
 * mission and saves. SetData ties the component to a saved FSMission record, or builds and
 * registers a new one, and sets expiry or reactivation times from it. The progress readouts read
 * the same slot.
 */
using UnityEngine;
/// <summary>
/// Completed after a player recruits a certain number of players from facebook.
/// Progress is an integer reflecting number of recruits made.
/// </summary>
public class Mission_Recruit : Mission {
	
	public int threshold; // a value 1 or greater.
	
	/// <summary>
	/// OnMissionEvent(MissionType.RECRUIT, null);
	/// </summary>
	public override MissionType missionType{ get { return MissionType.RECRUIT; } }
	
	public override void Start(){
		base.Start();
	}
	
	/// <summary>
	/// Any payload is ignored; once the record is completed, later events are neither counted nor
	/// saved.
	/// </summary>
	public override void OnMissionEvent(Mission.MissionType mType, object data){
		if(mType != MissionType.RECRUIT) return;
		
		Debug.Log(this + ": OnMissionEvent - Completed " + myData.completed);
		if(myData.completed) return;
		
		Debug.Log(this + ": OnMissionEvent");
		myData.progress[0] = (int)myData.progress[0] + 1;
		
		// Example: threshold 3 and a stored 2 become 3 here, so this event completes the mission.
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
			
			// An open mission expires timeLimitHours after startedAt, or 999 years later when no
			// positive limit is set; an expired repeatable one reopens reactivateTime hours after
			// expiredAt.
			if(!m.expired && !m.completed){
				if(timeLimitHours > 0f){
					willExpireAt = FSUtility.ConvertToLocalTime(myData.startedAt).AddHours(timeLimitHours);
				}
				else {
					willExpireAt = myData. startedAt.AddYears(999);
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
	
	public override float GetProgressValue(){
		// Example: 2 of 4 gives 0.5; 5 of 4 clamps to 1.
		return Mathf.Clamp01((int)myData.progress[0] / (float)threshold);
	}
	
	public override string GetProgressString(){		
		return ((int)myData.progress[0]).ToString() + " OF " + threshold.ToString() + " PLAYERS RECRUITED";
	}
}
