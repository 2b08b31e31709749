/*
 * Keeps this object over a world target by projecting the target through the main camera and
 * offsetting from the UI camera's position.
 */
using UnityEngine;

public class UI_TrackTarget : MonoBehaviour
{
	public GameObject target;
	public Camera UI_Camera;
	public float xOffset, yOffset, zOffset;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		Vector3 targetOnScreen = Camera.main.WorldToScreenPoint(target.transform.position);
		Vector3 targetPoint;

		targetPoint = new Vector3();
		// Treats one UI unit as one screen pixel centred on the UI camera. Example: a target at
		// the screen centre lands at the UI camera's x plus xOffset.
		targetPoint.x = UI_Camera.transform.position.x + targetOnScreen.x - Screen.width / 2 + xOffset;
		targetPoint.y = UI_Camera.transform.position.y + targetOnScreen.y - Screen.height / 2 + yOffset;
		targetPoint.z = UI_Camera.transform.position.z + 10 + zOffset;
		gameObject.transform.position = targetPoint;
	}
}
