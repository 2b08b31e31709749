using UnityEngine;

/// <summary>
/// This is an example minigame script.
/// </summary>
public class TestMinigame : Minigame
{
	public override MinigameType minigameType
	{
		get
		{ return MinigameType.TEST; }
	}

	/// <summary>
	/// Calls base.Start first so the shared Minigame setup runs before this one.
	/// </summary>
	public override void Start()
	{
		base.Start();
		
		Debug.Log("minigame loaded");
	}

	
	public override string statBoostCatagory {
		get {
			return "Test";
		}
	}
	
	private void Update()
	{
	}

	// call at the start of the minigame to begin
	public override void StartMinigame()
	{
		Debug.Log("minigame started");
		
	}

	public override void OnMinigameComplete()
	{
		base.OnMinigameComplete();
	}

	public override void OnCallback()
	{
		
	}

	public override void OnCallback(int playerChoice)
	{

	}

	// return the player score
	public override int GetScore()
	{
		return 0;
	}

	//return the rewards to be applied
	public override MinigameReward GetRewards()
	{
		return null;
	}

	//determine if the player has won
	public override bool GetWin()
	{
		// Always reports a win, and score and rewards are empty. This minigame is only a template.
		return true;
	}
}
