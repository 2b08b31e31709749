/*
 * Completes once FSSave holds, for each environment in TargetRosters, at least the paired
 * thresholds entry of players at that level. The check runs on unlock, on ROSTER events and, while
 * active and incomplete in environment mode, on each level load.
 */
using UnityEngine;

public class Mission_Roster : Mission {
	
	public Manager_Game.Environment[] TargetRosters;
	public int[] thresholds;
	
	public override MissionType missionType {
		get{return MissionType.ROSTER;}
	}
	
	void OnLevelWasLoaded(int level){
		if(Manager_Game.CurrentGameMode == Manager_Game.GameMode.ENVIRONMENT && isActive && !isComplete){
			CheckCompletion();
		}
	}
	
	public override void OnMissionEvent (MissionType mType, object data)
	{
		if(mType.Equals(missionType)){
			if(isComplete) return;
			CheckCompletion();
		}
	}
	
	public override void UnlockMission() {
		base.UnlockMission ();
		
		CheckCompletion();
	}
	
	public override float GetProgressValue ()
	{		
		float total = 0;
		float sum = 0;
		for (int i = 0; i < TargetRosters.Length; i++) {
			// Each roster's count is clamped to its threshold, so a surplus cannot cover another's
			// shortfall: thresholds {3,2} with 5 and 1 players gives 4 of 5, or 0.8.
			sum += Mathf.Clamp(FSSave.GetPlayersInLevel((int)TargetRosters[i]).Count, 0, thresholds[i]);
			total += thresholds[i];
		}
		if(sum == 0 || total == 0) return 0;
		
		return sum / total;
	}
	
	public override string GetProgressString ()
	{
		int total =0;
		int sum = 0;
		for (int i = 0; i < TargetRosters.Length; i++) {
			sum += Mathf.Clamp(FSSave.GetPlayersInLevel((int)TargetRosters[i]).Count, 0, thresholds[i]);
			total += thresholds[i];
		}
		
		return sum + " of " + total + " players in this mission";
	}
	
	void CheckCompletion(){
		bool complete = true;
		for (int i = 0; i < TargetRosters.Length; i++) {
			if(FSSave.GetPlayersInLevel((int)TargetRosters[i]).Count < thresholds[i]) complete = false;
		}
		
		if(complete){
			MissionComplete();
		}
	}
}
