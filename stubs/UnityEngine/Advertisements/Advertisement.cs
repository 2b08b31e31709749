// Stand-in for the Unity engine's Ads service (UnityEngine.Advertisements): an ad is always ready and
// "shows" at once; each showing is recorded and logged.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		/// <summary>The placements shown, in order ("" for the default one).</summary>
		public static readonly List<string> Shown = new List<string>();

		public static bool IsReady() { return true; }

		public static void Show() {
			Shown.Add("");
			Debug.Log("Advertisement.Show");
		}
	}
}
