// Stand-in for NGUI 2.x: NGUITools, NGUI's helper functions (only AddChild is called).
using UnityEngine;

public static class NGUITools {
	/// <summary>
	/// Makes a copy of prefab as a child of parent, on parent's layer, at the parent's origin with no
	/// rotation and unit scale.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
