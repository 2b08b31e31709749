using UnityEngine;

/// <summary>
/// This is the class used to configure the labels on each panel of the results screen
/// </summary>
public class ResultsScreen : MonoBehaviour {
	
	//Various tracked states that are to be shown on this display panel
	public	UILabel	scoreLabel;
	public	UILabel	fgLabel;
	public	UILabel	tpLabel;
	public	UILabel	rbLabel;
	public 	UILabel	stealLabel;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/** SetLabels - Configures the Labels of the results screen.
	 * 
	 * team - The game stats of the team you want to show
	 * quarter - 0-3 to indicate a specific quarter, 4 for overall team stats.
	 *  */
	public	void	SetLabels(teamStats	team, int quarter){
		// quarter indexes teamGameStats directly: 0 to 3 for a quarter and 4 for the whole game,
		// as documented above.
		scoreLabel.text = team.teamGameStats[quarter].points.ToString();
		fgLabel.text = Mathf.FloorToInt(team.teamGameStats[quarter].shotPercent * 100.0f).ToString();
		tpLabel.text = team.teamGameStats[quarter].threePointers.ToString();
		rbLabel.text = team.teamGameStats[quarter].rebounds.ToString();
		stealLabel.text = team.teamGameStats[quarter].steals.ToString();
		
	}
	
}
