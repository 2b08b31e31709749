// Stand-in for the analytics service: the game's events are written to the log, nothing is sent.
using UnityEngine;

/// <summary>
/// The game's analytics events; each one is written to the log.
/// </summary>
public static class GoogleAnalytics {

	public enum eventCatagories {
		GENERAL,
		MINIGAME,
		BUILDING,
		CHALLENGES,
		CURRENCY_TRANSFER
	}

	public static void LogEvent(eventCatagories c, string action, string label, int value){
		Debug.Log("GoogleAnalytics: " + c + " - " + action + " - " + label + " - " + value);
	}
}
