using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The sim game's plays, in the order MenuSim lists them: offence plays and defence plays.
/// </summary>
public class Playbook : MonoBehaviour {

	/// <summary>
	/// Which side of a match-up (an offence play against a defence play) has the upper hand.
	/// </summary>
	public enum PlayOutcome{
		DEFENSE_WINS,
		OFFENSE_WINS,
		TIE
	}

	public List<Play> PlayListOffense = new List<Play>();
	public List<Play> PlayListDefense = new List<Play>();
}
