using UnityEngine;

/// <summary>
/// Fades the widgets under this object between offColor and onColor over shiftTime seconds.
/// </summary>
public class ColorShiftEffectWidgets : MonoBehaviour {

	public Color onColor = Color.white;
	public Color offColor = new Color(1f, 1f, 1f, 0f);
	public float shiftTime = 0.5f;

	public bool isChanging;		// a fade is running
	public bool isShiftingOn;	// towards onColor (or there already)

	float amount;	// 0 off, 1 on

	void Update() {
		if(!isChanging)
			return;

		amount += (isShiftingOn ? Time.deltaTime : -Time.deltaTime) / shiftTime;
		if(amount >= 1f || amount <= 0f) {
			amount = Mathf.Clamp01(amount);
			isChanging = false;
		}
		ApplyColor();
	}

	public void ShiftOn() {
		isShiftingOn = true;
		isChanging = true;
	}

	public void ShiftOff() {
		isShiftingOn = false;
		isChanging = true;
	}

	/// <summary>
	/// Switches straight to on or off, with no fade.
	/// </summary>
	public void SwitchOnOff(bool on) {
		isShiftingOn = on;
		isChanging = false;
		amount = on ? 1f : 0f;
		ApplyColor();
	}

	void ApplyColor() {
		foreach(UIWidget widget in GetComponentsInChildren<UIWidget>()) {
			widget.color = Color.Lerp(offColor, onColor, amount);
		}
	}
}
