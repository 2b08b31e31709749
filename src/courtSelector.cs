using UnityEngine;

//used for the transition to the game from the menus

public class courtSelector : MonoBehaviour {

    //cached reference to the MenuWorld component
    private MenuWorld master;

    //cached reference to GameCam component
    public GameCam cam;

    //cached reference to highlight color shift component
    private LotHighlightColorShift highlight;

    // Use this for initialization
    void Start () {
        //caches MenuWorld in the scene within the UI_Camera UI folder
        master = (MenuWorld)(Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0]);

        //caches GameCam in the scene
        cam = (GameCam)FindObjectOfType(typeof(GameCam));

        //caches LotHighlightColorShift in the gameObject attached
        highlight = gameObject.GetComponent<LotHighlightColorShift>();
	}
	
    //detects if this gameObject has been clicked
	void OnClick()
    {
        //re-finds the GameCam if the cached reference was lost
        if (cam == null)
        {
           // This lookup also runs on each click while the camera is missing, so the lookup can
           // repeat.
           cam = (GameCam)FindObjectOfType(typeof(GameCam));
        }

        //if scrolling is enabled
        if(Manager_UI.ScrollingEnabled)
        {
            //if the bool lockoutSelect of the cached GameCam component is false
            if(!cam.lockoutSelect)
            {
                //hides the location tag
                ((Manager_Mission)FindObjectOfType(typeof(Manager_Mission))).HideLocationTag();

                //deactivates highlight glow before transition
                highlight.Deactivate();

                //calls function which does the processes for scene changing
                master.PressedCourt();

                //displays as many players as the coach has slots
                Manager_Game.courtManager.SetPlayersDisplayed(FSSave.GetCoach().numPlayerSlots);
            }
        }
    }
}
