/*
 * Tracks CITY_UPGRADE events and completes when every progress slot meets its threshold. It counts
 * them in one of three ways: per configured building type, across all buildings or only housing,
 * or as a set of placement IDs. Progress slot i pairs directly with threshold[i], with no scan
 * flag in front. SetData binds or creates the record, and GetProgressString sums the clamped
 * slots.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Completed after a certain number of buildings upgraded. Progress is and integer reflecting the number of buildings upgraded
/// </summary>
/// 


public class Mission_Upgrade : Mission {
	
	public bool locationBased = false;
	
	public Building.BuildingType[] types;
	
	public int[] threshold; // a value 1 or greater.
	public bool anyHouse = false;
	
	public override MissionType missionType { get { return MissionType.CITY_UPGRADE; } }
	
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
			myData.progress = new object[0];
			List<object> tempProg = new List<object>();
			// One zero slot per threshold entry; threshold {3,1} gives {0,0}.
			for (int i = 0; i < threshold.Length; i++) {
				tempProg.Add(0);
			}
			myData.progress = tempProg.ToArray();
			
			FSSave.AddMission(myData);
			SetData(myData); // the timers as for a saved record
		}
	}
	
	public override void OnMissionEvent(Mission.MissionType mType, object data){
		if(mType.Equals(missionType)) {
			if(myData.completed) return;
			
			Building building = (Building)data;
			
			// Here threshold holds placement IDs; a matching slot becomes 1, and completion needs
			// every listed placement flagged.
			if(locationBased){
				int placementID = building.GetData().placementID;
				for (int i = 0; i < threshold.Length; i++) {
					if(threshold[i] == placementID){
						myData.progress[i] = 1;
					}
				}
				
				for (int i = 0; i < threshold.Length; i++) {
					if((int)myData.progress[i] < 1) return;
				}
				
				MissionComplete();
			}
			else {
				// Without types, slot 0 counts every upgrade, or only HOUSING-category buildings
				// when anyHouse is set.
				if(types.Length == 0){
					if(!anyHouse || building.category == Building.BuildingCategory.HOUSING){
						myData.progress[0] = (int)myData.progress[0] + 1;
					}
				}
				else {
					// A building adds to each slot whose type matches, so a type listed twice
					// advances both.
					for(int i = 0; i < types.Length; i++) {	
						if(types[i] == building.buildingType){
							myData.progress[i] = (int)myData.progress[i] + 1;
						}
					}
				}
				
				// Example: threshold {2,1}, slots {2,0}: one upgrade of the second type gives
				// {2,1} and completes the mission.
				for (int i = 0; i < threshold.Length; i++) {
					if((int)myData.progress[i] < threshold[i]) return;
				}
				
				MissionComplete();
			}
		}
	}
	
	public override string GetProgressString(){
		int sum = 0;
		int progress = 0;
		// A location based mission counts one per placement ID.
		for (int i = 0; i < threshold.Length; i++) {
			sum += locationBased ? 1 : threshold[i];
		}
		
		// Clamps each slot to its threshold unless location based; threshold {2,1} with slots
		// {3,1} reads 3 OF 3.
		for (int i = 0; i < myData.progress.Length; i++) {
			int inLoopProgress = (int)myData.progress[i];
			if(!locationBased && inLoopProgress > threshold[i]){
				inLoopProgress = threshold[i];
			}
				
			progress += inLoopProgress;
		}
		
		return progress.ToString() + " OF " + sum.ToString() + " BUILDINGS UPGRADED";
	}
}
