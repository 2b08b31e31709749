using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Represents a mission consisting of multiple missions - used for behavior only
/// </summary>
public class Mission_Composite : Mission{
	
	/// <summary>
	/// The missions this one waits on; every event is forwarded to each of them.
	/// </summary>
	public Mission[] subMissions;
	public bool allMissionsInScene = false;
	
	/// <summary>
	/// Gets the type of the mission.
	/// </summary>
	/// <value>The type of the mission.</value>
	public override MissionType missionType {get{return( MissionType.COMPOSITE );}}
	
	/// <summary>
	/// Raises the draw gizmos event.
	/// </summary>
	void OnDrawGizmos()
	{
		// missionType is always COMPOSITE here, so the default colour applies.
		switch(missionType)
		{
		case(MissionType.CITY_BUILD):
			Gizmos.color = Color.blue;
			break;
		case(MissionType.CITY_REPAIR):
			Gizmos.color = Color.blue;
			break;
		case(MissionType.COURT_BUILD):
			Gizmos.color = Color.cyan;
			break;
		case(MissionType.COURT_REPAIR):
			Gizmos.color = Color.cyan;
			break;
		case(MissionType.DEMOLISH):
			Gizmos.color = Color.blue;
			break;
		case(MissionType.HARVEST):
			Gizmos.color = Color.red;
			break;
		case(MissionType.MINIGAME):
			Gizmos.color = Color.yellow;
			break;
		case(MissionType.RECRUIT):
			Gizmos.color = Color.green;
			break;
		default:
			Gizmos.color = Color.white;
			break;
		}
		
		// Shape shows state: a wire sphere when complete, a solid sphere when active, a solid cube
		// when visible, and a wire cube otherwise.
		if(isComplete)
		{
			Gizmos.DrawWireSphere(transform.position, 1);
		}else if(isActive)
		{
			Gizmos.DrawSphere(transform.position, 1);
		}else if(isVisible)
		{
			Gizmos.DrawCube(transform.position, new Vector3(2, 2, 2));
		}else
		{
			Gizmos.DrawWireCube(transform.position, new Vector3(2, 2, 2));
		}
		
		Gizmos.color = Color.green;
		if(unlock_Mission != null && unlock_Mission.Length > 0){
			
			foreach(Mission mission in unlock_Mission)
			{
				Gizmos.DrawLine(transform.position, mission.transform.position);
			}
		}
		
		Gizmos.color = Color.yellow;
		if(makeVisible_Mission != null && makeVisible_Mission.Length > 0){
			
			foreach(Mission mission in makeVisible_Mission)
			{
				Gizmos.DrawLine(transform.position, mission.transform.position);
			}
		}
		
		// Drawing in the editor also fills empty behavior fields from child objects, so these
		// fields change as a side effect.
		if(startBehavior == null) 
			startBehavior = gameObject.GetComponentInChildren<MissionBehavior_Start>();
		
		if(endBehavior == null) 
			endBehavior = gameObject.GetComponentInChildren<MissionBehavior_End>();
		
		if(onSelectBehavior == null) onSelectBehavior = startBehavior;
		
		//start behavior
		Gizmos.color = Color.blue;
		if(startBehavior != null) Gizmos.DrawLine(transform.position, startBehavior.transform.position);
		
		//select behavior
		Gizmos.color = Color.grey;
		if(onSelectBehavior != null) Gizmos.DrawLine(transform.position, onSelectBehavior.transform.position);
		
		//complete behavior
		Gizmos.color = Color.red;
		if(endBehavior != null) Gizmos.DrawLine(transform.position, endBehavior.transform.position);
		
		Gizmos.color = Color.cyan;
		foreach(Mission mission in subMissions){
			Gizmos.DrawLine(transform.position, mission.transform.position);
		}
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start()
	{
		base.Start();
		// Collects every Mission in the scene but this one. Excluding itself keeps events from
		// being forwarded back into this mission.
		if(allMissionsInScene)
		{
			subMissions = (Mission[])FindObjectsOfType(typeof(Mission));
			
			List<Mission> otherMissions = new List<Mission>();
			foreach(Mission m in subMissions)
			{
				if(m != this)
				{
					otherMissions.Add(m);
				}
			}
			
			subMissions = otherMissions.ToArray();
		}
	}

    /// <summary>
    /// Raises the mission event event.
    /// </summary>
    /// <param name="mType">M type.</param>
    /// <param name="data">Data.</param>
    public override void OnMissionEvent( MissionType mType, object data )
	{
		if(isComplete) return;//completed missions shouldn't respond to these events
		for(int m = 0; m < subMissions.Length; m++)
		{
			subMissions[m].OnMissionEvent(mType, data);
			// Checked right after each forward, so a sub-mission finished by this event counts at
			// once.
			if(subMissions[m].MyData.completed)
			{
				CompleteSubMission(subMissions[m]);
			}
		}
	}
	
    /// <summary>
    /// Completes the sub mission.
    /// </summary>
    /// <param name="m">M.</param>
	public void CompleteSubMission(Mission m)
	{
		if(m == this || myData.completed)//shouldn't happen, but just incase
		{
			return;
		}
        
		// All sub-missions must be completed; the first incomplete one ends the check.
		foreach(Mission subMission in subMissions)
		{
            Debug.Log("MissionComposite: mission " + subMission.missionID + " complete - " + subMission.isComplete);
            if (!subMission.MyData.completed)
            {
                return;
            }
		}
		
        MissionComplete();
    }

    /// <summary>
    /// Completes through the manager directly, without checking the sub-missions.
    /// </summary>
    public void Override_CompleteMission()
    {
        mManager.CompleteMission(this);
    }

    /// <summary>
    /// Gets the current progress toward completing the mission.
    /// </summary>
    /// <returns>The progress value.</returns>
    public override float GetProgressValue()
	{
		int subMissionCount = subMissions.Length;
		float progressValue = 0;
		
		for(int i = 0; i < subMissionCount; i++)
		{
			progressValue += subMissions[i].GetProgressValue();
		}
		
		// Plain average of sub-mission progress. For example, values 1, 0.5 and 0 give 0.5.
		return (Mathf.Clamp01(progressValue / subMissionCount));
	}

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="m">M.</param>
    public override void SetData(FSMission m)
	{
		base.SetData(m);	
		
		// New data is created for every sub-mission too, so they start fresh records together with
		// this one.
		if(m == null)
		{
			for(int i = 0; i < subMissions.Length; i++)
			{
				subMissions[i].SetData(null);
			}
		}
	}
}
