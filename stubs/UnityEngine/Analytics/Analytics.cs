// Stand-in for the Unity engine's Analytics service (UnityEngine.Analytics): events are recorded and logged, not sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>Every custom event asked for: its name and its data.</summary>
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> CustomEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			CustomEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			List<string> pairs = new List<string>();
			if (eventData != null) {
				foreach (KeyValuePair<string, object> pair in eventData)
					pairs.Add(pair.Key + "=" + pair.Value);
			}
			Debug.Log("Analytics.CustomEvent " + customEventName + " {" + string.Join(", ", pairs) + "}");
		}
	}
}
