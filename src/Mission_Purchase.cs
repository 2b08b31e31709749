using UnityEngine;
/// <summary>
/// Completed after a certain number of currency packs purchased. Progress is an integer reflecting the number of purchases made
/// </summary>
public class Mission_Purchase : Mission {
	
	public int threshold;
	public bool cash = true;
	public bool coins = true;
	
	public override MissionType missionType { get { return MissionType.PURCHASE; } }
	
	
	/// <summary>
	/// Called when an event of type Mission.MissionType.PURCHASE happens.
	/// </summary>
	/// <param name="mType">M type.</param>
	/// <param name="data">The purchased currency pack.</param>
	public override void OnMissionEvent(Mission.MissionType mType, object data){
		
		if(mType.Equals(missionType)){
			if(myData.completed) return;
			
			// Every PURCHASE event must carry a MenuCash.CurrencyPack, or this cast throws.
			MenuCash.CurrencyPack pack = (MenuCash.CurrencyPack)data;
			
			// The cash and coins flags each allow one kind of pack. If both are false, nothing
			// counts, but the threshold check still runs.
			if((pack.isCoins && coins) || (!pack.isCoins && cash)){
				myData.progress[0] = (int)myData.progress[0] + 1;
			}
			
			// Completion is tested on every purchase event, even one that did not count, so a
			// threshold of zero or less completes at once.
			if( (int)myData.progress[0] < threshold)	return;
			
			MissionComplete();
		}
	}
	
	/// <summary>
	/// Works like the other missions: it adopts a saved record or makes a new one with a single
	/// zero counter, and sets the expiry from startedAt.
	/// </summary>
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
			
			if(!m.expired && !m.completed){
				if(timeLimitHours > 0f){
					willExpireAt = FSUtility.ConvertToLocalTime(myData.startedAt).AddHours(timeLimitHours);
				}
				else{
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
	
}
