using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelSelector : MonoBehaviour 
{
	private BlendPoint			closeView;		
	private GameCam				cam;
	private builderCam			bCam;
	private MenuWorld			world;
	private bool				zoomed;
	
	// For tips
	private TipView				tips;
	
	public string	levelName;
	public float	blendTime = 2.0f;
	public int		levelNumber = -1;
	
	// For Manager_Game.LoadEnvironement();
	public Manager_Game.Environment environment;
	
	/// <summary>
	/// Hands the child EditorCam to the controller as a blend point, then destroys the child. This
	/// means closeView must be used after Start.
	/// </summary>
	void Start() 
	{		
		// Get a reference to the close-up blendpoint and save it for use during run time			
		BlendPointController bpc = (BlendPointController)FindObjectOfType(typeof(BlendPointController));		
		EditorCam blendPoint = gameObject.GetComponentInChildren<EditorCam>();		
		bpc.AddBlendPoint(blendPoint, out closeView);
		Destroy(blendPoint.gameObject);
		
		cam = (GameCam)FindObjectOfType(typeof(GameCam));
		bCam = (builderCam)FindObjectOfType(typeof(builderCam));
		tips = (TipView)FindObjectOfType(typeof(TipView));
	}
	
	void Update() 
	{
		if(zoomed) {
			if(Input.GetMouseButtonDown(1)) {
				// Back to origin
				cam.Unlock();
				cam.BlendToOrigin(blendTime, false);				
				bCam.EnableScroll();								
				zoomed = false;				
				// As DeactivateCam: the world menu again, and other buildings may zoom.
				world.DisplayUIElement(true);
				Building.anyZoomed = false;
			}
		}
	}

	void OnClick() 
	{
		// First click zooms in. Building.anyZoomed stops another building zooming at the same
		// time.
		if(closeView != null && !zoomed && !Building.anyZoomed) {
			
			ActivateCam();

			Building.anyZoomed = true;
			
			if(tips == null) {
				tips = (TipView)FindObjectOfType(typeof(TipView));
			}
			
			// Tell the player to click again to enter level
			if(tips != null) {				
								
				// Make sure the player has unlocked
				if(FSSave.GetLevelReached() < levelNumber) {
					tips.DisplayUIElement(false);
					tips.ShowTip("YOU HAVE NOT UNLOCKED THIS AREA!");
				}
				else {
					tips.DisplayUIElement(false);
					tips.ShowTip ("CLICK AGAIN TO ENTER THE LEVEL.");
				}
				
				StartCoroutine(TipTimeout());
			}
		}
		else if(zoomed) {
						
			// Make sure the player has unlocked!
			if(FSSave.GetLevelReached() >= levelNumber) {
				Building.anyZoomed = false;
			
				// Go to the desired destination
				if(levelName != null && levelName != string.Empty) {					
					FSUtility.LoadLevel(levelName);					
				}
				else {
					Manager_Game.LoadEnvironment(environment);	
				}
			}
			else {
				// Back to origin
				DeactivateCam();
				
				Building.anyZoomed = false;
			}
		}		
	}
	
	public void ActivateCam() 
	{
		if(world == null) {
			world = (MenuWorld)FindObjectOfType(typeof(MenuWorld));
		}
		
		world.DisplayUIElement(false);
		
		// Centralize the item
		cam.BlendToPoint(closeView, blendTime);
		
		// Set our state
		zoomed = true;
	}
	
	/// <summary>
	/// Uses world, which only ActivateCam finds, so this must follow an ActivateCam call.
	/// </summary>
	public void DeactivateCam() 
	{
		// Back to origin
		world.DisplayUIElement(true);
		
		cam.BlendToOrigin(blendTime, false);										
		
		// Set our state
		zoomed = false;		
	} 
	
	public IEnumerator TipTimeout() 
	{
		yield return new WaitForSeconds(2f);
		tips.DisplayUIElement(false);
	}
}
