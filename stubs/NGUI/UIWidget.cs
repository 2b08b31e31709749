// Stand-in for NGUI 2.x: UIWidget, the base of every drawn UI element (keeps its colour; draws nothing).
using UnityEngine;

public abstract class UIWidget : MonoBehaviour {
	public Color color = Color.white;
}
