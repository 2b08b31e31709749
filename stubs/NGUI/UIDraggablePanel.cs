// Stand-in for NGUI 2.x: UIDraggablePanel, a panel whose contents scroll when dragged (no dragging here, so empty).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour {
}
