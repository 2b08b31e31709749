// Stand-in for the ArcReactor asset: ArcReactor_Trail, which draws an arc trail behind a moving object (keeps its prefab; draws nothing).
using UnityEngine;

public class ArcReactor_Trail : MonoBehaviour {
	public GameObject arcPrefab;
}
