/*
 * Mission that completes as soon as it is unlocked, or on a level load once its originMission is
 * complete; it ignores all mission events. In the editor it draws its state and its links to
 * related missions and behaviors as gizmos.
 */
using UnityEngine;

/// <summary>
/// ChainStarter completes when it is unlocked, or when its originMission is complete
/// </summary>
public class New_ChainStarter : Mission {

	public Mission originMission;
	
	public override MissionType missionType { get { return MissionType.NEW_CHAINSTARTER; } }
	
	void OnDrawGizmos() {
		
		switch(missionType){
			case MissionType.CITY_BUILD:
				Gizmos.color = Color.blue;
				break;
			case MissionType.CITY_REPAIR:
				Gizmos.color = Color.blue;
				break;
			case MissionType.COURT_BUILD:
				Gizmos.color = Color.cyan;
				break;
			case MissionType.COURT_REPAIR:
				Gizmos.color = Color.cyan;
				break;
			case MissionType.DEMOLISH:
				Gizmos.color = Color.blue;
				break;
			case MissionType.HARVEST:
				Gizmos.color = Color.red;
				break;
			case MissionType.MINIGAME:
				Gizmos.color = Color.yellow;
				break;
			case MissionType.RECRUIT:
				Gizmos.color = Color.green;
				break;
			default:
				Gizmos.color = Color.white;
				break;
		}
		
		// Wire sphere when complete, solid sphere when active, solid cube when only visible, wire
		// cube otherwise.
		if(isComplete){
			Gizmos.DrawWireSphere(transform.position, 1f);
		}
		else if(isActive){
			Gizmos.DrawSphere(transform.position, 1f);
		}
		else if(isVisible) {
			Gizmos.DrawCube(transform.position, new Vector3(2f, 2f, 2f));
		}
		else {
			Gizmos.DrawWireCube(transform.position, new Vector3(2f, 2f, 2f));
		}
		
		Gizmos.color = Color.green;
		
		//Using DrawLine to graphically link missions - and visualize mission order
		if(unlock_Mission != null && unlock_Mission.Length > 0){
			foreach (Mission unlock in unlock_Mission) {
				
				Gizmos.DrawLine(transform.position,unlock.transform.position);
				
			}
		}
		
		Gizmos.color = Color.yellow;
		
		if(makeVisible_Mission != null && makeVisible_Mission.Length > 0){
			foreach (Mission mission in makeVisible_Mission) {
				
				Gizmos.DrawLine(transform.position,mission.transform.position);
				
			}
		}
		
		// Fills empty behavior references from child components while drawing, and defaults
		// onSelectBehavior to startBehavior, so these fields change in the editor.
		if(startBehavior == null){
			startBehavior = gameObject.GetComponentInChildren<MissionBehavior_Start>();
		}
		
		if(endBehavior == null){
			endBehavior = gameObject.GetComponentInChildren<MissionBehavior_End>();
		}
		
		if(onSelectBehavior == null){
			onSelectBehavior = startBehavior;
		}
		
		Gizmos.color = Color.blue;
		
		if (startBehavior != null){
					
			Gizmos.DrawLine(transform.position,startBehavior.transform.position);
			
		}
		
		Gizmos.color = Color.grey;
		
		if (onSelectBehavior != null){
			
			Gizmos.DrawLine(transform.position, onSelectBehavior.transform.position);
			
		}
		
		Gizmos.color = Color.red;

		if (endBehavior != null){
					
			Gizmos.DrawLine(transform.position,endBehavior.transform.position);
			
		}
		
		Gizmos.color = Color.yellow;
		
		if(originMission != null){
			Gizmos.DrawLine(transform.position,originMission.transform.position);
		}
		
	}
	
	
	public override void UnlockMission ()
	{
		// Does not call the base unlock; unlocking completes the mission directly.
		MissionComplete();
	}
	
	public override void OnMissionEvent(Mission.MissionType mType, object data){
	}
	
	void OnLevelWasLoaded(int level){
		if(isActive){
			
			// A mission still active after completing is switched off and checks nothing more.
			if(isComplete){
				isActive = false;
				return;
			}
			
			// Completion follows the origin mission's state on each level load.
			if(originMission != null && originMission.isComplete)
				this.MissionComplete();
		}
	}
}
