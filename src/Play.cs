/// <summary>
/// One play of the sim game's playbook. A play that wins its match-up gives the advantage bonuses
/// (adv), otherwise the normal ones (dis); each is a fraction, for the team running the play
/// (Player) and for the other team (Opp).
/// </summary>
[System.Serializable]
public class Play {

	public enum PlayType{
		AGGRO,
		CONTROL,
		TECH
	}

	public string displayName;
	public string tipText;
	public PlayType playType;
	public bool offensive;

	//Set by MenuSim each time it lists the plays; ownership is saved under it
	public int playId;
	public int cost;
	public bool owned;

	public float advPlayerBonus;
	public float advOppBonus;
	public float disPlayerBonus;
	public float disOppBonus;
}
