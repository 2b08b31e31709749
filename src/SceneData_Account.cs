using UnityEngine;

/// <summary>
/// The friend chosen for a new challenge, handed to the game scene in SceneData.data.
/// </summary>
public class SceneData_Account : Object {
	/// <summary>
	/// The friend of the challenge being set up; the main menu clears it so an earlier choice does
	/// not carry into the next game.
	/// </summary>
	public static FSAccount account_static;

	public FSAccount account;

	public SceneData_Account(FSAccount a){
		account = a;
	}
}
