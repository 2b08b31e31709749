/*
 * Fills the end-of-game panel: stat labels list only the stats that rose, packed from the first
 * label in labelSuffixes order, and name labels show the players' names.
 */
using UnityEngine;

public class StatsEarnedPanel : MonoBehaviour {
	
	public UILabel[] playerNameLabels;
	public UILabel[] statsLabels;
	
	string[] labelSuffixes = {"BALL HANDLING", "SHOOTING", "REBOUNDING", "BLOCKING", "LOYALTY", "ATTITUDE", "ENDURANCE", "GAME SENSE" };
	
	enum StatType{
		BALL_HANDLING, SHOOTING, REBOUNDING, BLOCKING, LOYALTY, ATTITUDE, ENDURANCE, GAME_SENSE
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void SetStatLabels( int[] statValues  ) {
		// statIndex counts the labels written and never passes i, so clearing label i never wipes
		// an earlier entry. Values 0, 2, 0, 1 give "+2 SHOOTING" and "+1 BLOCKING" in the first
		// two labels and clear labels 2 and 3.
		int statIndex = 0;
		for(int i = 0; i < statsLabels.Length && i < statValues.Length; i++) {
			statsLabels[i].text = string.Empty;
			
			if(statValues[i] > 0) {
				statsLabels[statIndex].text = "+" + statValues[i] + " ";
				statsLabels[statIndex].text += labelSuffixes[i];
				statIndex++;	
			}
		}
	}
	
	public void SetNameLabels(string[] playerNames){
		for(int i = 0; i < playerNames.Length && i < playerNameLabels.Length; i++) {
			playerNameLabels[i].text = playerNames[i];
		}
	}
	
	
		public void SetNameLabels(FSPlayer[] players){
		// Unlike the string overload, this one clears labels for null players and labels past the
		// end of the array.
		for(int i = 0; i < playerNameLabels.Length; i++) {
			if(i < players.Length)
				if(players[i] != null)
					playerNameLabels[i].text = players[i].GetName();
				else
					playerNameLabels[i].text = string.Empty;
			else
				playerNameLabels[i].text = string.Empty;
		}
	}

}
