// Stand-in for NGUI 2.x: UIGrid, which lays out its children in a row of cells.
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public float cellWidth = 200f;

	/// <summary>Places the active children left to right, in child order, in cells of cellWidth. Each child keeps its own z.</summary>
	public void Reposition() {
		int x = 0;
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf) child.localPosition = new Vector3(cellWidth * x++, 0f, child.localPosition.z);
		}
	}
}
