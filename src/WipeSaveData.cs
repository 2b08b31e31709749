using UnityEngine;

/// <summary>
/// Developer tool: the save of an account on the chosen list is wiped when it logs in, so it starts
/// the game afresh. Every other account keeps its save.
/// </summary>
public static class WipeSaveData {

	/// <summary>
	/// Social ids of the accounts whose save is wiped.
	/// </summary>
	public static string[] theChosenOnes = new string[0];

	/// <summary>
	/// The account itself is kept, so the player stays logged in.
	/// </summary>
	public static void CheckChosenOnes(){
		FSAccount account = FSSave.Data.account;
		if(System.Array.IndexOf(theChosenOnes, account.facebookId) < 0){
			return;
		}
		Debug.Log("WipeSaveData: Wiping the save of " + account.facebookId);
		FSSave.ClearLocal();
		FSSave.Data = new FSData();
		FSSave.Data.account = account;
	}
}
