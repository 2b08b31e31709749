// Stand-in for the ArcReactor asset: ArcReactor_Launcher2D, the 2D launcher (the game only names its types).
using UnityEngine;

public class ArcReactor_Launcher2D : MonoBehaviour {
	/// <summary>One ray the launcher has shot.</summary>
	public class RayInfo {
	}
}
