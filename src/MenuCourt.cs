/*
 * Drives the court menu and its sub-modes. Start finds the camera rig, editor, roster, picker, sim
 * menu and SimManager in the scene. DisplayUIElement shows the menu unless SetLocked has locked
 * it, and it enables the picker unless SetLockPicker is set. PressedEdit and PressedSim hide this
 * menu, blend the builder camera and open the editor or the sim-mode roster, setting inSub or
 * inSim so that PressedCancel returns to the court. The roster fills a fixed number of slots
 * through AddPlayerForGame and RemovePlayerForGame, and EnterMinigame passes those slots to
 * SimManager.
 */
using UnityEngine;

/// <summary>
/// MenuCourt UI Module
/// 
/// Works in the context of the basketball court, and tons of 
/// interactions can happen, and go into different states while
/// in the court, including editting of the court, simulations,
/// and switching players through the roster UI (distinguish players on the team in the court from the team that can be used in sims).
/// 
/// A "Card" is also accessed through this UI in the court by pressing challenge button, and the "AI Picker" is also used to select AI players.
/// 
/// </summary>
[AddComponentMenu("Menus/Court Menu")]
public class MenuCourt : UI_Element {

    public float slideDistance;
    public GameObject buttonPanel;
    public float animInTime = 1.2f;
    public float animOutTime = 0.35f;
    
    /// <summary>
    /// Scene objects found once in Start with FindObjectOfType; any not present in the scene stay
    /// null.
    /// </summary>
    private builderCam bCam;
    private MenuCourtEditor editMenu;
    private MenuRoster roster;
    private MenuSim simMenu;

    public Card card;

    private AIPicker picker;
    /// <summary>
    /// Set while a sub-mode or scouting is open, so that PressedCancel goes back to the court view
    /// instead of closing the menu.
    /// </summary>
    private bool inSub;
    /// <summary>
    /// Set by PressedSim and cleared by PressedCancel; while it is set, cancel also ends sim player
    /// selection.
    /// </summary>
    public bool inSim;

    public string starsScene;
    public string simScene;
    public string tpsScene;

    private string gameScene;

    //used to check whether the initial sim final placments 
    //show after one frame...since some re positiioning happens
    //during flex.Start
    private bool initialSetup;

    /// <summary>
    /// Sized in PressedSim to the number of players the level needs. Only its Length is read, as
    /// the loop bound over currPlayerComps, which has the same size.
    /// </summary>
    private GameObject[] currSelectedPlayers;
    /// <summary>
    /// Sim team slots; a null entry is a free slot.
    /// </summary>
    private FSPlayer[] currPlayerComps;
    /// <summary>
    /// numPlayersNeeded comes from SimManager for the current level; curNumPlayers counts the
    /// filled slots.
    /// </summary>
    private int numPlayersNeeded;
    private int curNumPlayers;

    private SimManager simManager;
    /// <summary>
    /// While set, DisplayUIElement(true) only updates the arrow and returns without showing the
    /// menu.
    /// </summary>
    private bool isLocked;
    private bool needsSimTip;

    private bool starsAdvance;

    /// <summary>
    /// While set, showing the menu does not enable the picker.
    /// </summary>
    private bool lockPicker;

    public GameObject clickArrow;
    /// <summary>
    /// The arrow object is active when either flag is set; playerArrow also makes Update aim it at
    /// the first player instance.
    /// </summary>
    private bool arrow;
    private bool playerArrow;
    private WorldToScreenSpace clickWorld;
    /// <summary>
    /// Checked when the menu is shown, to go straight into edit mode; cleared whenever the menu is
    /// hidden.
    /// </summary>
    private bool openEditor;

    public bool OpenEditor {
        get {
            return openEditor;
        } set {
            openEditor = value;
        }
    }

    public bool StarsAdvance {
        get {
            return starsAdvance;
       } set {
            starsAdvance = value;
       }
    }

    public bool NeedsSimTip {
        get {
            return needsSimTip;
        } set {
            needsSimTip = value;
        }
    }
    public override UI_ElementTypes UI_ElementType
    {
        get
        {
            return UI_ElementTypes.MENU_COURT;
        }
    }

    void DisableAll()
    {
        cam.enabled = false;
    }

    void EnableAll()
    {
        cam.enabled = true;
    }


    void Start()
    {
        if (card == null)
        {
            // Uses the assigned Card when there is one, otherwise the first Card found in the
            // scene.
            card = (Card)FindObjectOfType(typeof(Card));
        }
        bCam = (builderCam)FindObjectOfType(typeof(builderCam));
        editMenu = (MenuCourtEditor)FindObjectOfType(typeof(MenuCourtEditor));
        roster = (MenuRoster)FindObjectOfType(typeof(MenuRoster));
        picker = (AIPicker)FindObjectOfType(typeof(AIPicker));
        simMenu = (MenuSim)FindObjectOfType(typeof(MenuSim));

        simManager = (SimManager)FindObjectOfType(typeof(SimManager));

        // The picker starts disabled in both branches; DisplayUIElement or EnableAcquisition
        // enables it later.
        picker.enabled = false;

        // Without a Builder in the scene, the world menu is hidden and this menu opens at once
        // with no master, which DisplayUIElement replaces with the world menu.
        if (FindObjectOfType(typeof(Builder)))
        {
            picker.enabled = false;
        }
        else
        {
            ((MenuWorld)FindObjectOfType(typeof(MenuWorld))).gameObject.SetActiveRecursively(false);
            DisplayUIElement(true, null);
        }

        clickWorld = clickArrow.GetComponentInChildren<WorldToScreenSpace>();
        clickWorld.posCamera = Camera.main;
    }

    public void Update() {
        if(!initialSetup) {
            initialSetup = true;
        }

        // Aimed again every frame while playerArrow is set, following the first entry of the
        // court's player instances.
        if(playerArrow && Manager_Game.courtManager.PlayerInstances.Count > 0) {
            clickWorld.target = Manager_Game.courtManager.PlayerInstances[0].transform;
            clickWorld.posCamera = Camera.main;
        }
    }

    public override void DisplayUIElement(bool active, UI_Element m)
    {


        if (active)
        {
            // Set before the lock check, so the arrow follows its flags even when the menu stays
            // hidden.
            clickArrow.SetActiveRecursively(arrow || playerArrow);
            if (isLocked)
            {
                return;
            }

            master = m;
            // A null master defaults to the first world menu, which PressedCancel later returns
            // to.
            if (master == null)
                master = Manager_UI.GetUIElement(UI_ElementTypes.MENU_WORLD)[0];

            EnableAll();
            if(!lockPicker) {
                picker.enabled = true;
            }

            // When the action is allowed, the whole hierarchy is activated except on a standalone
            // court; when it is not allowed, only this object is set active and its children keep
            // their own state.
            if (UserActionLock.CheckAction(UserActionLock.UserAction.OPEN_MENUCOURT))
            {
                if (!Manager_Game.instance.standaloneCourt)
                {
                    this.gameObject.SetActiveRecursively(true);
                }
            }
            else
            {
                this.gameObject.active = true;
            }
            // World scrolling stays off while the court menu is open; PressedCancel turns it back
            // on for a non-standalone court.
            Manager_UI.EnableWorldScroll(false);
            clickArrow.SetActiveRecursively(arrow || playerArrow);

            // Looked up again on each display for as long as no SimManager has been found.
            if(simManager == null) {
                simManager = (SimManager)FindObjectOfType(typeof(SimManager));
            }

            // With openEditor set, the menu goes straight to the editor, and PressedEdit hides
            // this menu again.
            if(openEditor) {
                PressedEdit();
            }
        }
        else
        {
            openEditor = false;
            this.gameObject.SetActiveRecursively(false);
        }
    }

    public override void PressedCancel()
    {
        // Cancelling while the picker is scouting deselects it and sets inSub, so the branches
        // below return to the court view instead of leaving it.
        if (picker.Scouting() != null)
        {
            picker.enabled = true;
            picker.Deselect();
            inSub = true;
        }

        // In sim selection, or in a sub-mode on a normal court, the camera blends back to "court"
        // and this menu is shown again; otherwise the menu closes. For example, after scouting on
        // a standalone court inSub is true, but the last branch still runs.
        if (inSim)
        {
            inSim = false;
            inSub = false;
            bCam.BlendTo("court");
            EnableAcquisition();
            DisplayUIElement(true, master);
            card.ForGame(false);
        }

        else if (inSub && !Manager_Game.instance.standaloneCourt)
        {
            bCam.BlendTo("court");
            EnableAcquisition();
            DisplayUIElement(true, master);
            inSub = false;
            card.ForGame(false);
        }
        else
        {
            if (Manager_Game.instance.standaloneCourt)
            {
                picker.enabled = true;
            }
            DisplayUIElement(false, null);

            // The world menu is set to its court sub-state before its own PressedCancel runs.
            if (master != null)
            {
                ((MenuWorld)Manager_UI.GetUIElement(UI_ElementTypes.MENU_WORLD)[0]).State = MenuWorld.subMenus.subCourt;

                master.PressedCancel();
            }

            if (!Manager_Game.instance.standaloneCourt)
            {
                Manager_UI.EnableWorldScroll(true);
                // Leaving the court deactivates all players unless the court manager's onStart is
                // set.
                if (!Manager_Game.courtManager.onStart)
                {
                    Manager_Game.courtManager.DeactivateAllPlayers();
                }
            }
        }

        //audio
        if (FSAudio.Self)
        {
            FSAudio.PlaySound(FSAudio.BackButton);
        }
    }

     /// <summary>
     /// Returns true only when the current level has enough saved players; otherwise it shows a
     /// dialog and returns false. Example: a level needing 5 with 4 players from
     /// FSSave.GetPlayersInLevel gets the not-enough-players dialog.
     /// </summary>
     public bool PressedSim()
    {
        //new check to make sure sim manager is actually in the scene...
        if (simManager == null)
        {
            simManager = (SimManager)FindObjectOfType(typeof(SimManager));
        }

        if (simManager != null)
        {
            
            Debug.Log("MenuCourt: PressedSim()");
            Debug.Log("MenuCourt: FSUtilty Current Level - " + FSUtility.curLevel);
            Debug.Log("MenuCourt: players in level count - " + FSSave.GetPlayersInLevel(FSUtility.curLevel).Count + ", simmanager number of players for level - " + simManager.NumPlayersForLevel(FSUtility.curLevel));
            

            if(FSSave.GetPlayersInLevel(FSUtility.curLevel).Count >= simManager.NumPlayersForLevel(FSUtility.curLevel)) {
        
                //go into roster UI in SIM mode
                ((MenuRoster)Manager_UI.GetUIElement(UI_ElementTypes.MENU_ROSTER)[0]).SelectionState = MenuRoster.PlayerSelectionState.SIM;


                inSub = true;
                inSim = true;
                picker.Deactivate();
                DisplayUIElement(false, null);
                bCam.BlendTo("scrimage");

                roster.DisplayUIElement(true, this);

                // Fresh slot arrays on each sim entry, so the slots from an earlier selection are
                // dropped.
                numPlayersNeeded = simManager.NumPlayersForLevel(FSUtility.curLevel);
                currSelectedPlayers = new GameObject[numPlayersNeeded];
                currPlayerComps = new FSPlayer[numPlayersNeeded];
                curNumPlayers = 0;

                gameScene = simScene;

                if(FSAudio.Self) {
                    FSAudio.PlaySound(FSAudio.UIButton);
                }
                return true;                
            } else {
                Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Sorry, but you don't have enough players available for the game. Transfer players by playing more mini games", "OK", null);
                return false;
            }


        } else {
            //sim manager is only available in courts
            Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "To play the simulation game, go into a basketball court", "OK", null);
            return false;
        }
    }

    /// <summary>
    /// Hides this menu and the world menu, sets inSub and puts the world menu in its court
    /// sub-state, so a later cancel returns to the court view.
    /// </summary>
    public void PressedEdit()
    {
        inSub = true;
        picker.Deactivate();
        DisplayUIElement(false, null);

        ((MenuWorld)Manager_UI.GetUIElement(UI_ElementTypes.MENU_WORLD)[0]).State = MenuWorld.subMenus.subCourt;
        Manager_UI.DisableUIElement(UI_ElementTypes.MENU_WORLD);

        Manager_Game.gameCamera.completionTarget = editMenu.gameObject;
        Manager_Game.gameCamera.completionMessage = "ShowPartTags";
        bCam.BlendTo("courtedit");
        editMenu.DisplayUIElement(true, this);

        if (FSAudio.Self)
        {
            FSAudio.PlaySound(FSAudio.UIButton);
        }
    }

    public void EnableAcquisition()
    {
        picker.enabled = true;
    }

    public void SelectPlayer(FSPlayer player)
    {
    }

    #region SIM MENU EVT's
    
    /// <summary>
    /// PressedSim must have created the slot arrays first. Returns false when every slot is filled
    /// or the player already holds one; otherwise it places the player in a slot and returns true.
    /// </summary>
    public bool AddPlayerForGame(FSPlayer player) {
        bool repeat = false;

        //no more than the number you need
        if(curNumPlayers >= numPlayersNeeded) {
            return false;
        }

        int i;

        // Every slot is checked for the player, since RemovePlayerForGame can free a slot before
        // others; a new player goes into the first free slot.
        for(i=0; i < currSelectedPlayers.Length; i++) {
            if(currPlayerComps[i] == player) {
                repeat = true;
                break;
            }
        }

        // Example: with 3 needed and slots [A, null, C] after B was removed, adding D fills index
        // 1, curNumPlayers reaches 3 and the team practice button is shown.
        if(!repeat) {
            currPlayerComps[System.Array.IndexOf(currPlayerComps, null)] = player;
            curNumPlayers++;
            
            if(curNumPlayers == numPlayersNeeded) {
                roster.teamPracticeButton.SetActiveRecursively(true);
            }
        }

        return !repeat;
    }

    //will fail if the player isn't in the teamm
    public bool RemovePlayerForGame(FSPlayer player) {
        // Frees the player's slot and hides the team practice button, because the team is no
        // longer complete; returns false and changes nothing when the player holds no slot.
        for(int i=0; i < currSelectedPlayers.Length; i++) {
            if(currPlayerComps[i] == player) {
                currPlayerComps[i] = null;
                curNumPlayers--;
                roster.teamPracticeButton.SetActiveRecursively(false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Hides the roster, the card and this menu, then starts the sim with the slot array as it
    /// stands. On a standalone court the sim menu gets the world menu as master; otherwise it gets
    /// none.
    /// </summary>
    public void EnterMinigame() {
        roster.DisplayUIElement(false);
        card.DisplayUIElement(false);
        DisplayUIElement(false);

        simManager.InitializeGameAgainstAI(currPlayerComps);

        if(Manager_Game.instance.standaloneCourt) {
            simMenu.DisplayUIElement(true, Manager_UI.GetUIElement(UI_ElementTypes.MENU_WORLD)[0]); 
        } else {
            simMenu.DisplayUIElement(true, null);
        }
        
    }

    #endregion

    public void SetLocked(bool locked) {
        isLocked = locked;
    }

    public void SetLockPicker(bool locked) {
        lockPicker = locked;
    }

    /// <summary>
    /// Returns the slot array itself, not a copy, so later AddPlayerForGame or RemovePlayerForGame
    /// calls change what the caller holds.
    /// </summary>
    public FSPlayer[] GetMiniGamePlayers() {
        return currPlayerComps;
    }

    /// <summary>
    /// Also clears the arrow's target. The arrow's visibility changes only on the next
    /// DisplayUIElement(true).
    /// </summary>
    public void ActivateArrow(bool active) {
        clickWorld.target = null;
        arrow = active;
    }

    public void ActivatePlayerArrow(bool active) {
        playerArrow = active;
    }
}
