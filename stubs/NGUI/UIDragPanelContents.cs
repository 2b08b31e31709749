// Stand-in for NGUI 2.x: UIDragPanelContents, put on an item so that dragging it scrolls its panel (keeps the panel).
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour {
	public UIDraggablePanel draggablePanel;
}
