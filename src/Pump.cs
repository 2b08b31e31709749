/*
 * Turns vertical drag input into pump handle motion that inflates the linked ball. Each drag moves
 * the handle within a clamped range, which is local min/max Y, or 0.5 below its starting world
 * height. Only downward travel adds air, in proportion to how far the handle moved. Pumping stays
 * true for 0.4 seconds after the last drag.
 */
using UnityEngine;

public class Pump : MonoBehaviour {
	public GameObject pumpHandle;
	public GameObject pumpBarrel;
	public GameObject hosePin;
	public GameObject ball;

	private Vector3 handleStartPos;
	private float handleTravelMax;
	private float movement;
	private float pumpTime;

	public float localMaxY;
	public float localMinY;

	public float perPumpPSI = 1;
	public float inputDragScale = 0.1f;
	private float pumpTimeout = 0.4f;

	public bool Pumping {
		get { return (Time.time - pumpTime <= pumpTimeout); }
	}
	public bool useLocalPosition = true;

	private void Start () {
		handleStartPos = pumpHandle.transform.position;
		handleTravelMax = 0.5f;
	}

	private void OnPumpDrag (Vector2 delta) {
		if (!this.enabled)
			return;

		pumpTime = Time.time;
		Vector3 pos;
		if (useLocalPosition) {
			pos = pumpHandle.transform.localPosition;
			pos.y += delta.y * inputDragScale;
			pos.y = Mathf.Clamp(pos.y, localMinY, localMaxY);
			// Old height minus new height, so this is positive when the handle moves down.
			movement = pumpHandle.transform.localPosition.y - pos.y;
			pumpHandle.transform.localPosition = pos;
		}
		else {
			pos = pumpHandle.transform.position;
			pos.y += delta.y * inputDragScale;
			pos.y = Mathf.Clamp(pos.y, handleStartPos.y - handleTravelMax, handleStartPos.y);
			movement = pumpHandle.transform.position.y - pos.y;
			pumpHandle.transform.position = pos;
		}

		if (movement > 0) {
			// Air is added in proportion to travel over 0.5, for example 0.25 of travel with
			// perPumpPSI 1 adds 0.5 PSI. In local mode the divisor is still that 0.5.
			ball.GetComponent<BallInflate>().AddAir((movement / handleTravelMax) * perPumpPSI);
			if (!GetComponent<AudioSource>().isPlaying)
				GetComponent<AudioSource>().Play();
		}
	}
}
