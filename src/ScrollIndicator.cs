/*
 * Shows the up or down arrow while the scrolled transform is at least distThreshold away from the
 * matching bound position, checked each frame.
 */
using UnityEngine;

public class ScrollIndicator : MonoBehaviour {

	public GameObject upArrow;
	public GameObject downArrow;
	public Transform scrollTrans;
	public Vector3 upBoundPos;
	public Vector3 downBoundPos;
	public float distThreshold;
	public Vector3 scaleVec = Vector3.one;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 upDist = scrollTrans.position - upBoundPos;
		Vector3 downDist = scrollTrans.position - downBoundPos;
		// A scaleVec component of 0 drops that axis from the distance.
		upDist.x *= scaleVec.x;
		upDist.y *= scaleVec.y;
		upDist.z *= scaleVec.z;
		downDist.x *= scaleVec.x;
		downDist.y *= scaleVec.y;
		downDist.z *= scaleVec.z;

		upArrow.SetActiveRecursively(upDist.magnitude >= distThreshold);
		downArrow.SetActiveRecursively(downDist.magnitude >= distThreshold);
		
	}
}
