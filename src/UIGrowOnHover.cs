using UnityEngine;

/// <summary>
/// Grows a button while the cursor is over it. Switching the component off keeps the button at
/// its own size.
/// </summary>
public class UIGrowOnHover : MonoBehaviour {

	public float growScale = 1.1f;

	Vector3 normalScale;

	void Awake() {
		normalScale = transform.localScale;
	}

	void OnHover(bool isOver) {
		// Messages reach disabled components too, so a disabled one must not grow.
		if(!enabled)
			return;
		transform.localScale = isOver ? normalScale * growScale : normalScale;
	}

	void OnDisable() {
		transform.localScale = normalScale;
	}
}
