// Stand-in for NGUI 2.x: NGUIMath, NGUI's maths helpers (only the widget bounds are called).
using UnityEngine;

public static class NGUIMath {
	/// <summary>
	/// The box holding every widget under root (root included), in root's local space. As in NGUI 2.x
	/// a widget's size is its transform's scale: it covers -0.5..0.5 of its own local x and y. With no
	/// widget the bounds are empty at the origin.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root) {
		return WidgetBounds(root, root);
	}

	/// <summary>
	/// The box holding the widgets under root, in the local space of space (world space when space is
	/// null, which must then be above root or null).
	/// </summary>
	internal static Bounds WidgetBounds(Transform root, Transform space) {
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);

		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		foreach (UIWidget w in widgets) {
			for (int corner = 0; corner < 4; corner++) {
				Vector3 p = new Vector3((corner & 1) == 0 ? -0.5f : 0.5f, (corner & 2) == 0 ? -0.5f : 0.5f, 0f);
				p = w.transform.TransformPoint(p, space);
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}
