/*
 * Describes one side of a simulated play: with offense set it reports the player's outcome and
 * both teams' offensive advantages, otherwise the opponent's outcome and both defensive
 * advantages. TeamA fills the player's bonus label and TeamB the opponent's.
 */
using UnityEngine;

public class SimOutcomePanel : MonoBehaviour {

	public UILabel outcomeTitle;
	public UILabel playerBonus;
	public UILabel opponentBonus;
	public bool offense;

	SimManager sim;

	public void UpdateValues (SimManager s) {

		sim = s;

		if(offense == true)
		{
			switch(sim.PlayerOutcome)
			{
			case Playbook.PlayOutcome.DEFENSE_WINS:
				outcomeTitle.text = "THE OPPONENT'S DEFENSE HAS THE UPPER HAND!";
				break;
			case Playbook.PlayOutcome.OFFENSE_WINS:
				outcomeTitle.text = "YOUR OFFENSE HAS THE ADVANTAGE!";
				break;
			case Playbook.PlayOutcome.TIE:
				outcomeTitle.text = "YOUR OFFENSE IS EVEN WITH THE OPPONENT'S DEFENSE.";
				break;
			}

			playerBonus.text = DisplayStat(sim.TeamA.offensiveAdv);
			opponentBonus.text = DisplayStat(sim.TeamB.offensiveAdv);
		}
		else
		{
			switch(sim.OpponentOutcome)
			{
			case Playbook.PlayOutcome.DEFENSE_WINS:
				outcomeTitle.text = "YOUR DEFENSE HAS THE UPPER HAND!";
				break;
			case Playbook.PlayOutcome.OFFENSE_WINS:
				outcomeTitle.text = "THE OPPONENT'S OFFENSE HAS THE ADVANTAGE!";
				break;
			case Playbook.PlayOutcome.TIE:
				outcomeTitle.text = "YOUR DEFENSE IS EVEN WITH THE OPPONENT'S OFFENSE.";
				break;
			}
			
			playerBonus.text = DisplayStat(sim.TeamA.defensiveAdv);
			opponentBonus.text = DisplayStat(sim.TeamB.defensiveAdv);
		}
	}

	private string DisplayStat(float stat)
	{
		// Advantages are fractions shown as percents, with a plus sign only above zero: 0.15 gives
		// "+15%", -0.05 gives "-5%", 0 gives "0%".
		return (stat > 0? "+" : string.Empty) + (stat*100).ToString() + "%";
	}
}
