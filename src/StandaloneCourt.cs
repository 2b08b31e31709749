using UnityEngine;

public class StandaloneCourt : MonoBehaviour 
{
	private builderCam			cam;
	private AIPicker			picker;
	private StatStrip			stats;
	
	private bool				init = true;
	
	/// <summary>
	/// Scroll is turned off in Awake, before other objects run Start.
	/// </summary>
	void Awake() 
	{
		Manager_UI.EnableWorldScroll(false);
	}
	
	// Use this for initialization
	void Start () 
	{
		cam = (builderCam)FindObjectOfType(typeof(builderCam));
		cam.DisableScroll();
		
		// Load game data.		
		FSSave.Load();				
		
		// Loads the GUI scene only when no UI manager exists yet, so starting from this scene
		// still has UI.
		if(Manager_Game.uiManager == null) {			
			Application.LoadLevelAdditive("GUI");									
		}		
		
		picker = gameObject.GetComponent<AIPicker>();		
		
		// Assume this is for new courts
		Manager_Game.instance.standaloneCourt = true;
		
		// Unless we're playing 2K, add the commentators
		if(Manager_Game.CurrentGameMode != Manager_Game.GameMode.GAME_2K) {			
			// Call 'LevelLoaded' so that way the commentators are added.
			((MenuWorld)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0]).LevelLoaded();			
		}
	}
	
	// Update is called once per frame
	void Update() 
	{	
	}
}
