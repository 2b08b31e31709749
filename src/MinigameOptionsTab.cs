/*
 * Shows or hides the minigame options tab along with all its children. On showing, if the pause
 * button's click sender has no target yet, it is pointed at the game manager's current minigame,
 * provided both exist. A target that is already set is left unchanged.
 */
using UnityEngine;

public class MinigameOptionsTab : UI_Element
{
	public override UI_ElementTypes UI_ElementType 
	{
		get { return  UI_ElementTypes.MINIGAME_OPTIONS; }
	}
	
	public GameObject pauseButton;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public override void DisplayUIElement(bool active)
	{
		if( active )
		{
			gameObject.SetActiveRecursively(true);
			
			UISendMessageOnClick msg = pauseButton.GetComponentInChildren<UISendMessageOnClick>();
		
		
			if(msg != null && msg.target == null)
			{
				Minigame minigame= null;
				
				if(Manager_Game.instance)
				{
					minigame = Manager_Game.instance.CurrentMiniGame;
				}
				
				if( minigame )
				{
					msg.target =minigame.gameObject;	
				}
			}
		}
		else
		{
			gameObject.SetActiveRecursively(false);
		}
	}
	
}
