// Stand-in for NGUI 2.x: UISlider, a 0..1 slider that tells its receiver when its value changes.
using UnityEngine;

public class UISlider : MonoBehaviour {
	/// <summary>Gets the OnSliderChange message; the slider's own object when not set.</summary>
	public GameObject eventReceiver;

	float mValue = 1f;

	/// <summary>The value, kept between 0 and 1. A change sends OnSliderChange with the new value.</summary>
	public float sliderValue {
		get { return mValue; }
		set {
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
			receiver.SendMessage("OnSliderChange", mValue, SendMessageOptions.DontRequireReceiver);
		}
	}
}
