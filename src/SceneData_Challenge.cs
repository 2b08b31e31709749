using UnityEngine;

/// <summary>
/// A received challenge being answered, handed to the game scene in SceneData.data.
/// </summary>
public class SceneData_Challenge : Object {
	public static Challenge challenge_static;

	public Challenge challenge;

	public SceneData_Challenge(Challenge c){
		challenge = c;
		challenge_static = c;
	}
}
