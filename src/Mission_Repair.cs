/*
 * Tracks buildings brought out of disrepair in one of three ways: per configured building type,
 * across any house or any building, or as a set of placement IDs. Progress slot 0 flags that
 * buildings already in the scene were credited; slots 1 onward hold one count or flag per
 * threshold entry. On unlock, or on a level load while active, CheckRepairedBuildings replays
 * CITY_REPAIR events for existing repaired buildings through OnMissionEvent. It does so while slot
 * 0 is still 0 and the environment matches. OnMissionEvent also takes CITY_BUILD events and
 * completes the mission when every slot meets its threshold.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Completed after a certain number of buildings repaired. Progress is and integer reflecting the number of buildings repaired
/// </summary>
/// 


public class Mission_Repair : Mission {
	
	public bool locationBased = false;
	public bool anyHouse = false;
	
	
	public Building.BuildingType[] types;
	
	public int[] threshold;
	
	public override MissionType missionType { get { return MissionType.CITY_REPAIR; } }
	
	public override void Start(){
		base.Start();
	}
	
	void OnLevelWasLoaded(int level){
		// Once slot 0 is set, later loads skip the scan.
		if(isActive && (int)myData.progress[0] == 0 && InValidEnvironment()){
			CheckRepairedBuildings();
		}
	}

	
	public override void UnlockMission ()
	{
		base.UnlockMission ();
		if((int)myData.progress[0] == 0 && InValidEnvironment()){
			CheckRepairedBuildings();
		}
	}
	
	/// <summary>
	/// Only counts while the game is in ENVIRONMENT mode; STREET, HIGHSCHOOL and
	/// HIGHSCHOOL_and_BELOW all match only the Street environment, and an unlisted value matches
	/// none.
	/// </summary>
	bool InValidEnvironment(){
		if(Manager_Game.CurrentGameMode != Manager_Game.GameMode.ENVIRONMENT) return false;
		switch(environment){
		case environments.ALL:
			return true;
		case environments.COLLEGE:
			if(Manager_Game.currentEnvironment == Manager_Game.Environment.College) return true;
			return false;
		case environments.COLLEGE_and_BELOW:
			if(Manager_Game.currentEnvironment == Manager_Game.Environment.College || 
				Manager_Game.currentEnvironment == Manager_Game.Environment.Street) return true;
			return false;
		case environments.STREET:
		case environments.HIGHSCHOOL:
			if(Manager_Game.currentEnvironment == Manager_Game.Environment.Street) return true;
			return false;
		case environments.HIGHSCHOOL_and_BELOW:
			if(Manager_Game.currentEnvironment == Manager_Game.Environment.Street) return true;
			return false;
		case environments.PRO:
			if(Manager_Game.currentEnvironment == Manager_Game.Environment.Professional) return true;
			return false;
		case environments.PRO_and_BELOW:
			if(Manager_Game.currentEnvironment == Manager_Game.Environment.Professional ||
				Manager_Game.currentEnvironment == Manager_Game.Environment.College ||
				Manager_Game.currentEnvironment == Manager_Game.Environment.Street) return true;
			return false;
		default:
			return false;
		}
	}
	
	void CheckRepairedBuildings(){
		Building[] buildings = GameObject.FindObjectsOfType(typeof(Building)) as Building[];
		
		if(anyHouse){
			int inDisrepair = 0;
			Building goodHouse = null;
			foreach(Building building in buildings){
				if(building.isHouse && building.buildingState.Equals(Building.BuildingState.DISREPAIR)){
					inDisrepair ++;
				}
				else if(building.isHouse && building.buildingState != Building.BuildingState.CONSTRUCTION){
					goodHouse = building;
				}
			}
			
			// Credits the threshold minus the houses still in disrepair; e.g. threshold 5 with 2
			// broken houses replays 3 events, and with as many broken houses as the threshold none
			// are replayed.
			int completeTimes = threshold[0] - inDisrepair;
			// A repaired building of the group is the event payload, since OnMissionEvent ignores
			// one in disrepair; with none repaired there is nothing to credit.
			if(completeTimes > 0 && goodHouse != null){
				for(int i = 0; i < completeTimes ; i++)
					OnMissionEvent(MissionType.CITY_REPAIR, goodHouse);
			}
			
			// Marks the scan done even when nothing was credited, so the next load does not scan
			// again.
			myData.progress[0] = 1;
			FSSave.Save();
		}
		else if(locationBased){
			foreach(Building building in buildings){
				// A repaired building on any listed placement is marked as its repair would be;
				// the mission completes once every listed placement is.
				if(System.Array.IndexOf(threshold, building.GetData().placementID) >= 0){
					// Slot 0 is set only when a building sits on a listed placement; with none,
					// the scan repeats on later loads.
					myData.progress[0] = 1;
					if(building.buildingState != Building.BuildingState.DISREPAIR){
						OnMissionEvent(MissionType.CITY_REPAIR, building);
					}
				}
			}
		}
		else {
			for (int i = 0; i < types.Length; i++) {
				int inDisrepair = 0;
				Building repairedBuilding = null;
				foreach(Building building in buildings){
					if(building.buildingType == types [i] 
						&& building.buildingState.Equals(Building.BuildingState.DISREPAIR)){
						inDisrepair ++;
					}
					else if(building.buildingType == types [i] && building.buildingState != Building.BuildingState.CONSTRUCTION){
						repairedBuilding = building;
					}
				}
				
				// Same rule per type: threshold[i] minus that type's broken buildings, replayed
				// with the last repaired one found.
				int completeTimes = threshold[i] - inDisrepair;
				if(completeTimes > 0 && repairedBuilding != null){
					for(int j = 0; j < completeTimes ; j++)
						OnMissionEvent(MissionType.CITY_REPAIR, repairedBuilding);
				}
				
				// Set and saved inside the per-type loop, so with an empty types list the flag
				// stays 0.
				myData.progress[0] = 1;
				
				FSSave.Save();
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
			
			// An open record expires timeLimitHours after startedAt, or 999 years on with no
			// positive limit; an expired repeatable one reopens reactivateTime hours after
			// expiredAt.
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
			myData.progress = new object[0];
			List<object> tempProg = new List<object>();
			// Sized threshold.Length + 1 so slot i+1 pairs with threshold[i]; threshold {2,3}
			// gives {0,0,0}.
			for (int i = 0; i < threshold.Length + 1; i++) {
				tempProg.Add(0);
			}
			// first progress value marks whether existing buildings were checked
			myData.progress = tempProg.ToArray();
			
			FSSave.AddMission(myData);
			SetData(myData); // the timers as for a saved record
		}
	}
	
	public override void OnMissionEvent(Mission.MissionType mType, object data){
		if(mType.Equals(missionType) || mType.Equals(MissionType.CITY_BUILD)) {
			// Stops only when both the saved record and the component say complete.
			if(myData.completed && isComplete) return;
			
			Building building = (Building)data;
			
			// Here threshold holds placement IDs; each matching entry's slot becomes 1, and the
			// mission completes once every listed placement is flagged. Building state is not
			// checked in this branch.
			if(locationBased){
				int placementID = building.GetData().placementID;
				for (int i = 0; i < threshold.Length; i++) {
					if(threshold[i] == placementID){
						myData.progress[i + 1] = 1;
					}
				}
				
				for (int i = 0; i < threshold.Length; i++) {
					if((int)myData.progress[i + 1] < 1) return;
				}
				
				MissionComplete();
			}
			else {
				// A building still in disrepair never counts, nor one only starting construction
				// (its CITY_BUILD comes again when it is finished).
				if(building.buildingState == Building.BuildingState.DISREPAIR || building.buildingState == Building.BuildingState.CONSTRUCTION) return;
				// Without types, slot 1 counts against threshold[0]: every repaired or built
				// building, or only houses when anyHouse is set.
				if(types.Length == 0){
					if(!anyHouse){ // any building built or one that was repaired
						myData.progress[1] = (int)myData.progress[1] + 1;
					}
					else { // any house built or repaired. 
						if(building.isHouse){							
							myData.progress[1] = (int)myData.progress[1] + 1;
						}
					}
				}
				else {
					for(int i = 0; i < types.Length; i++) {	
						if(types[i] == building.buildingType){
							myData.progress[i + 1] = (int)myData.progress[i + 1] + 1;
						}
					}
				}
				
				// Example: types {A,B}, threshold {2,1}, slots 1 and 2 at {2,0}: a B event makes
				// {2,1} and completes the mission.
				for (int i = 0; i < threshold.Length; i++) {
					if((int)myData.progress[i + 1] < threshold[i]) return;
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
		
		// Sums slots from 1, skipping the scan flag, and clamps each to its threshold unless
		// location based, so extra repairs don't overstate progress; threshold {2,3} with slots
		// {4,1} reads 3 OF 5.
		for (int i = 1; i < myData.progress.Length; i++) {
			int inLoopProgress = (int)myData.progress[i];
			if(!locationBased && threshold.Length >= i && inLoopProgress > threshold[i-1]){
				inLoopProgress = threshold[i-1];
			}
			progress += inLoopProgress;
		}
		
		return progress.ToString() + " OF " + sum.ToString() + " BUILDINGS REPAIRED";
	}
}
