using UnityEngine;
using System;

/// <summary>
/// Represents a mission to achieve a certain number of fans
/// </summary>
public class Mission_Fans : Mission
{
	/// <summary>
	/// The number of fans required to complete this mission
	/// </summary>
	public int threshold;
	
	/// <summary>
	/// Gets the type of the mission.
	/// </summary>
	/// <value>The type of the mission.</value>
	public override MissionType missionType { get{return(MissionType.FANS);} }

    /// <summary>
    /// Raises the mission event event.
    /// </summary>
    /// <param name="mType">M type.</param>
    /// <param name="data">Data.</param>
    public override void OnMissionEvent( MissionType mType, object data ){
		if(mType.Equals(missionType))
		{
			if(myData.completed)
				return;
            Debug.Log("Mission_Fans: OnMissionEvent - " + FSSave.GetCoach().GetFans()+"/"+ threshold);
            // Reads the current fan total from the coach instead of counting events, so the event
            // data is not used. The mission completes as soon as the total reaches threshold.
            if (FSSave.GetCoach().GetFans() < threshold)
				return;
			
			MissionComplete();
		}
	}
	
	/// <summary>
	/// Gets the human-readable progress string, used to display progress.
	/// </summary>
	/// <returns>The progress string.</returns>
	public override string GetProgressString(){
		return(FSSave.GetCoach().GetFans().ToString()+" OF "+threshold.ToString()+" FANS ACQUIRED");
	}
}
