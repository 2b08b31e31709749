/*
 * Counts social actions in one progress slot and completes the mission at threshold.
 * OnMissionEvent takes a SocialAction payload; it counts every action when anyAction is set,
 * otherwise only those equal to type. SetData binds or creates the saved record and sets its
 * timers, and GetProgressString labels the count by type.
 */
using UnityEngine;
/// <summary>
/// Completed after a certain number of social actions have been performed.
/// progress = an integer reflecting number of socials performed.
/// 
/// social mission types can include invites, chats or wall posts...
/// </summary>
public class Mission_Social : Mission {
	
	public enum SocialAction{
		
    	INVITE,CHAT,WALLPOST
    }
	
	public int threshold; // a value 1 or greater.
	public bool anyAction = false;
	public SocialAction type;
	
	public override MissionType missionType{ get { return MissionType.SOCIAL; } }
	
	public override void OnMissionEvent(Mission.MissionType mType, object data){
		if(mType.Equals(missionType)){
			if(myData.completed) return;
			
			// The payload is unboxed before anyAction is checked, so even an any-action mission
			// needs a SocialAction here.
			SocialAction action = (SocialAction)data;
			
			if(anyAction){
				myData.progress[0] = (int)myData.progress[0] + 1;
				// Example: threshold 2 and a stored 1 become 2, completing on this action.
				if( (int)myData.progress[0] >= threshold){
					MissionComplete();
				}
			}
			else if(action == type){
				myData.progress[0] = (int)myData.progress[0] + 1;
				if( (int)myData.progress[0] >= threshold){
					//complete mission
					MissionComplete();
				}
			}
		}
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
			
			// Open records expire timeLimitHours after startedAt or 999 years on; expired
			// repeatable ones reopen reactivateTime hours after expiredAt.
			if(!m.expired && !m.completed){
				if(timeLimitHours > 0f){
					willExpireAt = FSUtility.ConvertToLocalTime(myData.startedAt).AddHours(timeLimitHours);
				}
				else{
					willExpireAt = myData.startedAt.AddYears(999);
				}
			}
			else if(m.expired && repeatable){
				willActivateAt = FSUtility.ConvertToLocalTime(myData.expiredAt).AddHours(reactivateTime);
			}
			isActive = m.active;
			isComplete = m.completed;
		}
		else {
			// A new record starts with one slot at zero, is registered, then passes back through
			// SetData to set its timers.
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
	
	/// <summary>
	/// The label follows type even when anyAction is set; the WALLPOST and INVITE branches show 0
	/// for a record with no progress slots.
	/// </summary>
	public override string GetProgressString(){
		if(type == SocialAction.CHAT)
			return ((int)myData.progress[0]).ToString() + " OF " + threshold.ToString() + " PLAYER CHATTED WITH";
		if(type == SocialAction.WALLPOST){
			if(myData.progress.Length == 0)
				return "0 OF " + threshold.ToString() + " WALL POSTS MADE";
			return ((int)myData.progress[0]).ToString() + " OF " + threshold.ToString() + " WALL POSTS MADE";
		}
		
		if(type == SocialAction.INVITE){
			if(myData.progress.Length == 0)
				return "0 OF " + threshold.ToString() + " INVITES SENT";
			return ((int)myData.progress[0]).ToString() + " OF " + threshold.ToString() + " INVITES SENT";
		}
		
		// Reached only for a type value outside the three named actions.
		return "WOOPS";
	
	}
}
