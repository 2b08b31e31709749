using UnityEngine;

/// <summary>
/// A player handed between scenes in SceneData.data: who the player is, the stats earned in a
/// minigame (upper case) and the gains added to the saved player afterwards (lower case).
/// </summary>
public class SceneData_Player : Object {
	public int PlayerID;
	public int Gender;
	public int Race;
	public int MeshID;
	public string FName;
	public string LName;

	public int Shooting;
	public int BallHandling;
	public int Rebounding;
	public int Endurance;
	public int Loyalty;
	public int Attitude;

	public int shooting;
	public int ballHandling;
	public int rebounding;
	public int blocking;
}
