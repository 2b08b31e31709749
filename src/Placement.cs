/*
 * Sends clicks to the game builder with this cell's ID, and forwards press state to the builder
 * camera's scrolling while scrolling is enabled.
 */
using UnityEngine;

public class Placement : MonoBehaviour 
{
	public int						cellID;
	
	private Builder					buddy;
	private builderCam				bCam;
	
	void Start() 
	{
		buddy = Manager_Game.builder;
		bCam = buddy.GetComponent<builderCam>();		
	}
	
	void OnClick() 
	{
		buddy.SetCurPlacementID(cellID, this);
	}	
	
	void OnPress(bool pressed) 
	{
		if(Manager_UI.ScrollingEnabled) {
			bCam.IsScrolling(pressed == true ? 1 : 0);
		}
	}
}
