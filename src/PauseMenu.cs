/*
 * Pause menu for minigames that, when shown, points its cancel and resume buttons at the current
 * minigame so their clicks go to it.
 */
using UnityEngine;

public class PauseMenu : UI_Element
{
	public GameObject cancelButton;
	public GameObject resumeButton;
	
	private bool isPaused;
	
	public override UI_ElementTypes UI_ElementType
	{
		get { return UI_ElementTypes.MINIGAME_PAUSEMENU; }
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public override void DisplayUIElement (bool active, UI_Element m)
	{
		if (active)
		{
			gameObject.SetActiveRecursively(true);
			
			UISendMessageOnClick UIBtn = cancelButton.GetComponentInChildren<UISendMessageOnClick>();
			Minigame mg = Manager_Game.instance.CurrentMiniGame;
			// Only unset targets are filled; a target assigned in the inspector is kept.
			if (UIBtn != null && UIBtn.target == null)
			{
				UIBtn.target = mg.gameObject;
			}

			UIBtn = resumeButton.GetComponentInChildren<UISendMessageOnClick>();
			if (UIBtn != null && UIBtn.target == null)
			{
				UIBtn.target = mg.gameObject;
			}
		}
		else
		{
			gameObject.SetActiveRecursively(false);
		}
	}
}
