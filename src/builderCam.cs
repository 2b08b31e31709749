/*
 * Pans the menu camera by dragging, with smoothing. While scrolling, mouse motion shifts the
 * target point move, CheckDragPoint keeps that target within maxDragDistance of the camera, and
 * GetCurCamVel turns the remaining distance into a velocity applied each physics step. The GameCam
 * is found lazily through Camera.main. While the camera is blending, the target follows the blend
 * position. BlendTo switches between named viewpoints and sets allowScroll.
 */
using System.Collections.Generic;
using UnityEngine;

public class builderCam : MonoBehaviour 
{	
	public int courtCamID;			
	public int scrimageCamID;
	public int acquireCamID;
	public int starsCamID;
	public int aboveCourtCamID;
	public int aboveSchoolCamID;

	public int courtEditCamID;

	public float blendTime = 1.0f;
	public float dragScale = 100.0f;
	
	private bool		isScrolling;
	/// <summary>
	/// Target position the camera eases toward; drag input moves it, not the camera itself.
	/// </summary>
	private Vector3		move;	
	private Vector3 	forward;
	private float 		xMove;
	private float 		zMove;
			
	private GameCam		cam;	
	private courtSelector court;
    private GameObject  bgButton;
	
	private bool		allowScroll = true;
	
	public bool AllowScroll
	{
		get { return this.allowScroll; }
		set { this.allowScroll = value; }
	}
	
	// Momentum inertial thing
	private Vector3 velocity = Vector3.zero;
    public float maxSpeed;
    public float maxSpeedDist;
    public float maxDragDistance;
	
	private static Dictionary<string, int> jr;
	
	void Initialize() 
	{				
		cam = (GameCam)FindObjectOfType(typeof(GameCam));				
		court = (courtSelector)FindObjectOfType(typeof(courtSelector));
		
		move = cam.gameObject.transform.position;
		velocity = Vector3.zero;
	}
	
	void Start () 
	{
	}
	
	void FixedUpdate() 
	{		
		// If we're blending, don't scroll
		if(cam != null) {	
			
            //slow down scroll as back button is pressed.
            if (bgButton == null)
            {
                // Searched for on every physics step until found; it is given this object as
                // target only if it has none, so presses on it reach this object.
                bgButton = GameObject.FindGameObjectWithTag("Background Button");
                if (bgButton != null)
                {
                    if (bgButton.GetComponent<UISendMessageOnPress>().target == null)
                        bgButton.GetComponent<UISendMessageOnPress>().target = this.gameObject;
                }
            }
			if(cam.IsBlending()) {
				// Keeping the target on the blend position means that, when the blend ends, there
				// is no leftover offset to pull the camera back.
				move = cam.currentBlendPos;				
				return;
			}
			
			if(!Building.anyZoomed && Manager_UI.ScrollingEnabled) {
	
				if(isScrolling) {					
					
					// The cross product of right and up gives a horizontal forward direction that
					// ignores camera pitch, so vertical drags pan across the ground.
					forward = Vector3.Cross(cam.gameObject.transform.right, Vector3.up);
				
					// The negative scale moves the target opposite to the mouse. Example: axis
					// 0.2, dragScale 100, deltaTime 0.02 gives -0.4 units.
					xMove = Input.GetAxis("Mouse X") * -dragScale * Time.deltaTime;
					zMove = Input.GetAxis("Mouse Y") * -dragScale * Time.deltaTime;
			
					move += cam.gameObject.transform.right * xMove;
					move += forward * zMove;
							
					// Keep us at this center					
					cam.ResetOrigin();						
				}
					
				// Check drag point
				CheckDragPoint();
				
				// Force a velocity
				GetCurCamVel();
				// Velocity is recalculated each step from the remaining offset rather than added
				// up, so the camera slows as it nears the target.
				cam.gameObject.transform.position += velocity * Time.deltaTime;				
			}			
		}
		else {						
			// Get first instance
			if(Camera.main != null) {	
				cam = Camera.main.gameObject.GetComponent<GameCam>();
				if(cam != null) {
					Initialize();
				}
			}
		}
	}
	
	public void BlendTo(string name) 
	{		
		if(Camera.main != null && cam == null) {			
			cam = Camera.main.gameObject.GetComponent<GameCam>();
		}
		
		if(cam == null) {
			return;
		}
		
		switch (name) {
			case ("main"):					
				cam.BlendToOrigin(blendTime, false);
				allowScroll = true;
				
				// Turn on court object
				if(court) {
					court.gameObject.SetActiveRecursively(true);
				}
			break;			
			
			case ("court"):
				cam.BlendToCamera(courtCamID, blendTime);				
				allowScroll = false;
				
				// Turn off court object
				if(court) {
					court.gameObject.SetActiveRecursively(false);
				}
			break;
			
			case ("scrimage"):
				cam.BlendToCamera(scrimageCamID, blendTime);
			break;
			
			case ("acquire"):
				cam.BlendToCamera(acquireCamID, blendTime);
			break;
			
			case ("stars"):
				cam.BlendToCamera(starsCamID, blendTime);
			break;
			
			case ("abovecourt"):
				cam.BlendToCamera(aboveCourtCamID, blendTime);
				allowScroll = false;
			break;

			case ("abovecourt_noLock"):
				cam.BlendToCamera(aboveCourtCamID, blendTime);				
				// Setting the target to the destination stops the drag easing from pulling the
				// camera away after this blend.
				move = cam.GetComponent<BlendPointController>().GetBlendPoint(aboveCourtCamID).position;
				break;
			
			case ("aboveschool"):
				// This blend takes four times blendTime.
				cam.BlendToCamera(aboveSchoolCamID, blendTime * 4);
				move = cam.GetComponent<BlendPointController>().GetBlendPoint(aboveSchoolCamID).position;
			break;
			
			case ("last"):
				cam.BlendToLast(blendTime);
			break;
			
			case ("courtedit"):
				cam.BlendToCamera(courtEditCamID, blendTime);
			break;
			
			default:
			break;
		}
	}
	
	public void BlendToBuilding(int camID) 
	{		
		cam.BlendToCamera(camID, blendTime);
		allowScroll = false;
	}
	
	public void DisableScroll() 
	{
		allowScroll = false;
	}
	
	public void EnableScroll() 
	{
		allowScroll = true;
	}
	
	public int GetCurrentID() 
	{
		return cam.LiveID();
	}
	
	public void IsScrolling(int scroll) {

		// Starting a drag resets the target to the camera's position so no earlier offset jumps
		// in.
		isScrolling = (scroll > 0);
		if(isScrolling && cam != null) {
			move = (cam.gameObject.transform.position);
		}
	}
	
	/// <summary>
	/// Height is ignored. Example: maxSpeed 10, maxSpeedDist 5 and distance 2.5 give speed 5; any
	/// distance of 5 or more gives speed 10.
	/// </summary>
	public void GetCurCamVel() {
		Vector3 offset = move - cam.gameObject.transform.position;
		offset.y = 0;

		float dist = offset.magnitude;
		velocity = offset.normalized * Mathf.Lerp(0f, maxSpeed, Mathf.Clamp01(dist/maxSpeedDist));
	}
	
	/// <summary>
	/// Example: maxDragDistance 3 and an offset of length 5 put the target 3 units from the camera
	/// in the same direction.
	/// </summary>
	public void CheckDragPoint() {
		
		Vector3 offsetVec = move - cam.gameObject.transform.position;
		float 	offsetDist = offsetVec.magnitude;
		
		// Constrain
		if(offsetDist > maxDragDistance) {
			move = cam.gameObject.transform.position + (offsetVec.normalized * maxDragDistance);
		}
	}
}
