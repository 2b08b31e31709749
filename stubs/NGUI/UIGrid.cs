// Stand-in for NGUI 2.x: UIGrid, which lays out its children in rows of cells.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour {
	/// <summary>Cells per row; 0 puts every child on one row.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Lay the children out in order of their names rather than in child order.</summary>
	public bool sorted = false;

	/// <summary>
	/// Places the active children left to right in cells of cellWidth, starting a new row (cellHeight
	/// further down) after maxPerLine cells. Each child keeps its own z.
	/// </summary>
	public void Reposition() {
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf) children.Add(child);
		}
		if (sorted) children = children.OrderBy(t => t.name, StringComparer.Ordinal).ToList();

		int x = 0;
		int y = 0;
		foreach (Transform child in children) {
			child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, child.localPosition.z);
			if (maxPerLine > 0 && ++x >= maxPerLine) {
				x = 0;
				y++;
			}
			else if (maxPerLine <= 0) {
				x++;
			}
		}
	}
}
