/*
 * Moves the camera between blend points along an eased, curved path, or orbits it around a point
 * when no blend is running. BlendToPoint is the single entry for blends: it saves the current pose
 * into last and starts a timed blend. Update then calls BlendStep each frame until the time runs
 * out, and the blend ends by firing a one-shot callback and message. Start captures the origin
 * point, tagged with ID -7, and numbered points come from a BlendPointController on the same
 * object. Lock makes BlendToPoint ignore requests, and lockoutSelect stays true while a blend
 * runs.
 */
using UnityEngine;

public class GameCam : MonoBehaviour {

	BlendPoint origin = new BlendPoint();
	BlendPoint last = new BlendPoint();
	BlendPoint manual = new BlendPoint();

	public GameObject target;
	public float travelCurveAmount = 1.0f;

	public float rotateAmount = 10f;
	public float rotationForwardScale = 10f;
	Vector3 rotateAround;
	bool rotating = false;

	BlendPoint destination;
	float blendTime;
	float curBlendTime;
	float easeSinOffset;
	float curBlendAmount;
	
	BlendPointController blendPoints;
	Recieves_Callback callbackTarget;
	public GameObject completionTarget;
	public string completionMessage;
	public Vector3 currentBlendPos;

	bool locked;

	public bool lockoutSelect = false;
	
	void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "CameraGizmo", false);
	}
	
	void Start(){
		// -7 marks the origin. BlendToCamera, LiveID and IsAtOrigin all rely on this value.
		origin.ID = -7;
		if(Manager_Game.instance && !Manager_Game.instance.standaloneCourt && Manager_Game.CurrentGameMode == Manager_Game.GameMode.ENVIRONMENT) {
			transform.position = new Vector3(transform.position.x, ((MenuWorld)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0]).GetMaxCameraHeight(), transform.position.z);
		}
		origin.position = transform.position;
		origin.forward = transform.forward;
		manual.ID = -1;
		// Without this controller BlendToCamera returns early, which includes skipping the initial
		// blend below.
		blendPoints = (BlendPointController) GetComponent("BlendPointController");
		BlendToCamera(-7, 1.0f);
    }
	
	void Update(){
		// Blending takes priority, so orbiting only resumes after a blend ends. LookAt below
		// overrides any forward set here.
		if(blendTime > 0f){
			BlendStep();

		} else if(rotating) {
			transform.RotateAround(rotateAround, Vector3.up, rotateAmount * Time.deltaTime);
		}

		if (target){ 
		    transform.LookAt(target.transform.position);
		}
	}

	public void StartRotating() {
		if(rotating)
			return;

		rotateAround = transform.position + (transform.forward * rotationForwardScale);
		rotating = true;
	}

	public void StartRotating(Vector3 rotatePoint) {
		if(rotating)
			return;

		rotateAround = rotatePoint;
		rotating = true;
	}

	public void StopRotating() {
		rotating = false;
	}


	void BlendStep() {
		currentBlendPos = destination.position;
		// Eased factor from 0 to 1. With T = blendTime, the sine argument runs from -π/2 to π/2,
		// giving 0 at t=0, 0.5 at t=T/2 and 1 at t=T.
		curBlendAmount = 0.5f + ( Mathf.Sin( (curBlendTime-easeSinOffset)/blendTime * Mathf.PI ) * 0.5f );
		transform.position = Vector3.Lerp(last.position, destination.position, curBlendAmount);
		transform.forward = Vector3.Lerp(last.forward, destination.forward, curBlendAmount);
		// Pulls the camera back along its forward to bend the path. The sine term is 0 at t=0, 1
		// at t=T/2 and 0 at t=T, so the pull peaks at travelCurveAmount midway.
		transform.position -= transform.forward * travelCurveAmount * (0.5f + ( Mathf.Sin( (curBlendTime-(easeSinOffset * 0.5f))/blendTime * Mathf.PI * 2.0f ) * 0.5f ));
		curBlendTime += Time.deltaTime;
			
		if(curBlendTime >= blendTime){
			// Both completion hooks are cleared after they fire, so each fires only once per
			// blend.
			if(callbackTarget != null) {
				callbackTarget.OnCallback();
				callbackTarget = null;
			}
			if(completionTarget != null) {
				completionTarget.SendMessage(completionMessage, SendMessageOptions.DontRequireReceiver);
				completionTarget = null;
				completionMessage = string.Empty;
			}
			blendTime = 0;
			lockoutSelect = false;
		}
	}
	
	public void BlendToPoint(BlendPoint nextPoint, float time){
		if(locked)
			return;

		lockoutSelect = true;
		destination = nextPoint;
		// last becomes the start pose of the new blend, which is also the pose BlendToLast returns
		// to.
		last.position = transform.position;
		last.forward = transform.forward;
		blendTime = time;
		curBlendTime = 0;
		// Shifting by half the duration makes the ease start at 0; see BlendStep.
		easeSinOffset = blendTime * 0.5f;
	}
	
	public void BlendToPosition(Vector3 position, Vector3 forward, float time, Recieves_Callback caller){
		// A locked camera keeps its existing callback, and BlendToPoint then drops the blend
		// itself.
		if(!locked) {
			callbackTarget = caller;
		}
		// manual is shared, so a blend already heading to manual has its target replaced here.
		manual.position = position;
		manual.forward = forward;
		BlendToPoint(manual, time);
	}
	
	public void BlendToPosition(Vector3 position, Vector3 forward, float time){
		manual.position = position;
		manual.forward = forward;
		BlendToPoint(manual, time);
	}
	

	public void BlendToCamera(int camID, float time){
		if(blendPoints == null) {
			return;
		}

		if(camID == -7) {
			BlendToPoint(origin, time);
		} else {
			BlendToPoint(blendPoints.GetBlendPoint(camID), time);
		}
	}
	
	public void BlendToOrigin(float time, bool force)
	{
		// Skips a repeat origin blend unless forced.
		if (!force && destination != null && destination.ID == origin.ID)
			return;
		BlendToPoint(origin, time);
	}

	public void BlendToLast(float time){
		if(last == null) {
			return;
		}

		// The values are copied into manual because BlendToPoint overwrites last with the current
		// pose before the blend starts.
		manual.position = last.position;
		manual.forward = last.forward;
		BlendToPoint(manual, time);
	}

	public void ResetOrigin() {
		// The origin's height is kept, which Start may have set from the world menu.
		origin.position.x = transform.position.x;
		origin.position.z = transform.position.z;
		origin.forward = transform.forward;
	}

	public bool IsBlending() {
		return blendTime > 0;
	}

	/// <summary>
	/// Reports the destination rather than the current pose, so during a blend this is the target's
	/// ID.
	/// </summary>
	public int LiveID() {
		if(destination == null) {
			return -7;
		}
		return destination.ID;
	}

	public bool IsAtOrigin() {
		// Also true before any blend has started and while still blending toward the origin.
		return(destination == null || destination.ID == origin.ID);
	}

	/// <summary>
	/// Blocks BlendToPoint, and every blend method that goes through it, until Unlock is called.
	/// </summary>
	public void Lock() {
		locked = true;
	}

	public void Unlock() {
		locked = false;
	}
}
