using UnityEngine;
using System;

/// <summary>
/// Represents a mission to visit a named scene
/// </summary>
public class Mission_GotoLevel : Mission{
	
	/// <summary>
	/// The name of the scene which the player must visit to complete this mission.
	/// </summary>
	public string levelRequiredName;
	
	/// <summary>
	/// Gets the type of the mission.
	/// </summary>
	/// <value>The type of the mission.</value>
	public override MissionType missionType { get{ return MissionType.GOTO_LEVEL; } }

    /// <summary>
    /// Raises the level was loaded event.
    /// </summary>
    /// <param name="level">Level.</param>
    new public void OnLevelWasLoaded(int level){
		// Only an active, unfinished mission completes, and the scene is matched by name when a
		// level loads.
		if(isActive && !isComplete && Application.loadedLevelName.Equals(levelRequiredName))
			MissionComplete();
	}
	
	/// <summary>
	/// Raises the mission event event.
	/// </summary>
	/// <param name="mType">M type.</param>
	/// <param name="data">Data.</param>
	public override void OnMissionEvent( MissionType mType, object data ){}
}
