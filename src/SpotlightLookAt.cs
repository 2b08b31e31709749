using UnityEngine;

public class SpotlightLookAt : MonoBehaviour {

	public Transform target;               //Assign to the object you want to rotate

	// Update is called once per frame
	void Update () {
		// Skips aiming while no target is assigned. Unity's null check also treats a destroyed
		// target as null.
		if (null == target)
			return;

		// Turns the light's forward axis toward the target again on every frame, so it follows a
		// moving target.
		transform.LookAt (target);
	}
}
