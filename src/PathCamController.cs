using System.Collections;
using UnityEngine;

/// <summary>
/// After idleThreshold seconds with the mouse still and the camera at its origin, the camera runs
/// the first path. Any mouse movement stops it and blends back home. paths must have at least one
/// entry.
/// </summary>
public class PathCamController : MonoBehaviour 
{
	public float			idleThreshold = 7.0f;
	public float			pathSpeed = 3.0f;
	public float			lookTime = 7.0f;
	
	private Vector3			lastMouse;
	private bool			onPath;
	private float			idleTime;
	
	private GameCam				cam;
	private ArrayList			paths = new ArrayList();		
	
	void Start() 
	{
		cam = (GameCam)FindObjectOfType(typeof(GameCam));		
		PathCam[] camPaths = gameObject.GetComponentsInChildren<PathCam>();
		
		foreach(PathCam path in camPaths) {
			paths.Add(path);
		}
	}
	
	void Update() 
	{
		// Check the idle state
		if(lastMouse == Input.mousePosition && cam.IsAtOrigin()) {
			// Continue timing			
			if(!onPath) {
				idleTime += Time.deltaTime;
				
				// onPath stops the tween from restarting every frame while idle.
				if(idleTime > idleThreshold) {
					// Time to start panning					
					iTween.MoveTo(cam.gameObject, iTween.Hash("path", ((PathCam)paths[0]).pathPoints, "speed", pathSpeed, "orienttopath", true, "looktime", lookTime));
					onPath = true;
				}
			}
		}
		else {
			// Check if we've been on a cam path
			if(onPath) {
				// Stop
				iTween.Stop(cam.gameObject);
				cam.BlendToOrigin(2f, true);
				onPath = false;
			}
			
			// We were moving, reset timer
			idleTime = 0.0f;
		}
		
		// Update our last mouse
		lastMouse = Input.mousePosition;
	}
}
