using UnityEngine;

/// <summary>
/// Represents a mission that does nothing, used as a placeholder
/// </summary>
public class Mission_Dummy : Mission{
	
	/// <summary>
	/// Gets the type of the mission.
	/// </summary>
	/// <value>The type of the mission.</value>
	public override MissionType missionType { get{ return( MissionType.DUMMY ); } }
	
	/// <summary>
	/// Raises the mission event event.
	/// </summary>
	/// <param name="mType">M type.</param>
	/// <param name="data">Data.</param>
	public override void OnMissionEvent( MissionType mType, object data ){

    }
}
