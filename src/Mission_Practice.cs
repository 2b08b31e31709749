using UnityEngine;

/// <summary>
/// Completed after a certain number of practices performed. Progress is a number reflecting the number of practices performed.
/// </summary>
public class Mission_Practice : Mission {
	
	public int threshold;
	/// <summary>
	/// A value of -1 turns off the level filter. Any value of zero or more accepts only players
	/// whose teamLevel equals it.
	/// </summary>
	public int playerLevel = -1; // This is an int and not environment because of when a player becomes a pro
	public bool teamPractice;
	
	public override MissionType missionType { get { return MissionType.PRACTICE; } }
	
	
	/// <summary>
	/// Always called when practice change is done. Data is the FSPlayer of the player who practiced. The data will be null if this is a team practice 
	/// type mission.
	/// </summary>
	/// <param name="mType">Mission Event Type.</param>
	/// <param name="data">Data is the FSPlayer of the player who practiced</param>
	public override void OnMissionEvent(Mission.MissionType mType, object data){
		if(mType.Equals(missionType)){
			if(myData.completed) return;
			
			FSPlayer player = (FSPlayer)data;
			
			// The level filter applies only to single-player events, because a team practice
			// passes null and has no level.
			if(data!= null && playerLevel >= 0 && player.teamLevel != playerLevel) return;
			
			// Single-player missions count only non-null events, and team missions count only null
			// events. Any other pairing changes nothing, but the threshold check below still runs.
			if(data != null && !teamPractice){
				myData.progress[0] = (int)myData.progress[0] + 1;
			}
			else if(data == null && teamPractice){
				myData.progress[0] = (int)myData.progress[0] + 1;
			}
			
			// Uses >= threshold, so a threshold of zero or less completes on the first practice
			// event of either kind.
			if( (int)myData.progress[0] < threshold)	return;
			
			// Complete dude
			MissionComplete();
		}
	}
	
	/// <summary>
	/// Given a saved record, this adopts it, adds it to the save if no entry shares its missionID,
	/// and works out the expiry or reactivation time. Given null, it builds a fresh record with one
	/// integer progress slot.
	/// </summary>
	public override void SetData(FSMission m){
		myData = m;
		
		if(m != null){
			bool alreadyinSave = false;
			
			foreach(FSMission savedMission in FSSave.Data.missions){
				if(savedMission.missionID == missionID) {
					alreadyinSave = true;
					break;
				}
			}
			
			if(!alreadyinSave) FSSave.AddMission(myData);
			
			if(!m.expired && !m.completed){
				if(timeLimitHours > 0f){
					willExpireAt = FSUtility.ConvertToLocalTime(myData.startedAt).AddHours(timeLimitHours);
				}
				else {
					// With no time limit, the expiry is pushed 999 years past the start, so in
					// practice it never expires.
					willExpireAt = FSUtility.ConvertToLocalTime(myData.startedAt).AddYears(999);
				}
			}
			else if(m.expired && repeatable){
				// Only an expired repeatable mission gets a reactivation time: expiredAt plus
				// reactivateTime hours.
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
			// Both timestamps are stored in UTC and turned back into local time when read above.
			myData.startedAt = FSUtility.ConvertToUTCTime(System.DateTime.Now);
			myData.expiredAt = FSUtility.ConvertToUTCTime(System.DateTime.Now);
			myData.progress = new object[1];
			myData.progress[0] = 0;
			
			FSSave.AddMission(myData);
			SetData(myData); // the timers as for a saved record
		}
	}
	
	public override string GetProgressString(){
		if(teamPractice)
			return ((int)myData.progress[0]).ToString() + " OF " + threshold.ToString() + " TEAM PRACTICES HELD";
		else 
			return ((int)myData.progress[0]).ToString() + " OF " + threshold.ToString() + " PLAYERS PRACTICED";
	}
}
