using System;
using UnityEngine;

/// <summary>
/// Turns swipes of a finger or the mouse into SL, SR, SU and SD (left, right, up, down). A swipe is
/// judged when the finger lifts or the button is released, by its longer direction.
/// </summary>
public class Swiper : MonoBehaviour {
	public event Action SL;
	public event Action SR;
	public event Action SU;
	public event Action SD;

	// Shorter movements, in pixels, are taps rather than swipes.
	private float minSwipeDistance = 40;

	private bool touching, mouseDown;
	private Vector2 startPos, lastTouchPos;

	void Update() {
		if (Input.touchCount > 0) {
			lastTouchPos = Input.touches[0].position;
			if (!touching) {
				touching = true;
				startPos = lastTouchPos;
			}
		}
		else if (touching) {
			touching = false;
			Judge(lastTouchPos - startPos);
		}
		// The mouse is read only without a touch, since a touch also reports as the mouse button.
		else if (Input.GetMouseButtonDown(0)) {
			mouseDown = true;
			startPos = Input.mousePosition;
		}
		else if (mouseDown && Input.GetMouseButtonUp(0)) {
			mouseDown = false;
			Judge((Vector2)Input.mousePosition - startPos);
		}
	}

	private void Judge(Vector2 move) {
		if (move.magnitude < minSwipeDistance)
			return;

		Action swipe;
		if (Mathf.Abs(move.x) > Mathf.Abs(move.y))
			swipe = move.x > 0 ? SR : SL;
		else
			swipe = move.y > 0 ? SU : SD;

		if (swipe != null)
			swipe();
	}
}
