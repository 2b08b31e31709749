// Stand-in for NGUI 2.x: UIPanel, which batches and clips the widgets below it (nothing to draw here, so empty).
using UnityEngine;

public class UIPanel : MonoBehaviour {
}
