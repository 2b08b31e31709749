/*
 * Drives the pressure gauge: PSIChange turns the pin by a share of maxPinRotate and shakes the
 * gauge inside a band just below the limit. rotAccum tracks the pin's total turn so that
 * UnrotatePin can wind it back to zero in Update.
 */
using UnityEngine;

public class PumpGauge : MonoBehaviour {
	public GameObject gaugeSliver;
	public GameObject gaugePin;
	public Transform gaugePinRotate;

	private float rotAccum;
	public float maxPinRotate = 180;
	private bool reset;
	private shaker myShaker;

	private void Start() {
		myShaker = this.GetComponent<shaker>();
	}

	private void Update() {
		if (reset) {
			if (rotAccum <= 0) {
				this.RotatePinBy(Mathf.Abs(rotAccum));
				rotAccum = 0;
				this.reset = false;
			}
			else {
				// Winds back at 200 degrees per second; the final step adds back the overshoot so
				// the pin ends exactly at zero.
				this.RotatePinBy(-200 * Time.deltaTime);
			}
		}
	}

	private void RotatePinBy(float degrees) {
		gaugePin.transform.RotateAround(gaugePinRotate.position, gaugePinRotate.forward, degrees);
		rotAccum += degrees;
	}

	public void PSIChange(float delta, float ratio, float limit) {
		this.RotatePinBy(delta * maxPinRotate);
		// The shake band runs from halfway between 1 and the limit up to the limit: with a limit
		// of 1.4, that is ratios from 1.2 to 1.4. For example, a delta of 0.1 turns the pin 18
		// degrees.
		if (ratio >= 1 + ((limit - 1) * 0.5f) && ratio <= limit) {
			myShaker.shakeAmount.y = 40;
			myShaker.shakeAmount.z = 35;
			myShaker.Shake();
		}
		else {
			if (this.myShaker.enabled)
				this.myShaker.Stop();
		}
	}

	/// <summary>
	/// Tweens the sliver over 1 second, shrinking its x scale by half as much as y.
	/// </summary>
	public void UpdateForIteration(float yShrink) {
		Vector3 endScale = gaugeSliver.transform.localScale;
		endScale.y -= yShrink;
		endScale.x -= yShrink * 0.5f;
		iTween.ScaleTo(gaugeSliver, endScale, 1);
	}

	/// <summary>
	/// Restores the sliver's scale at once; the pin winds back over the following frames.
	/// </summary>
	public void Reset() {
		gaugeSliver.transform.localScale = Vector3.one;
		UnrotatePin();
	}

	public void UnrotatePin() {
		this.reset = true;
		if (this.myShaker.enabled)
			this.myShaker.Stop();
	}
}
