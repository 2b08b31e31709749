using UnityEngine;

/// <summary>
/// Colours a button's widgets by state: currentState indexes stateColors, 0 being the normal
/// state. A click selects the button (state 1), which lasts until currentState is set back to 0.
/// </summary>
public class UIStateColors : MonoBehaviour {

	public Color[] stateColors;
	public int currentState;

	void Update() {
		foreach(UIWidget widget in GetComponentsInChildren<UIWidget>()) {
			widget.color = stateColors[currentState];
		}
	}

	void OnClick() {
		currentState = 1;
	}
}
