// Stand-in for the ArcReactor asset: ArcReactor_Launcher, which shoots lightning arcs along rays (the game only names its types).
using UnityEngine;

public class ArcReactor_Launcher : MonoBehaviour {
	/// <summary>One ray the launcher has shot.</summary>
	public class RayInfo {
	}
}
