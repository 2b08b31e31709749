/*
 * Minigame mission that, after the base Start, creates an empty string-to-Vector2 dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission_Minigame_Random : Mission_Minigame {
	
	private Dictionary<string, Vector2> MinigameMaxMins;	
	
	public override void Start(){
		base.Start();
		
		MinigameMaxMins = new Dictionary<string, Vector2>();
	}
}
