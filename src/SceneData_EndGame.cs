using UnityEngine;

/// <summary>
/// The result of a minigame, handed back to the scene it was started from in SceneData.data.
/// </summary>
public class SceneData_EndGame : Object {
	public bool WonGame;

	public SceneData_EndGame(bool won){
		WonGame = won;
	}
}
