/*
 * Lists challenges for one minigame type and lets the player send a new one to a friend or accept
 * a received one. DisplayUIElement(true) raises a flag and starts a wait. Update then polls each
 * frame until Manager_Challenges.ServerChecked is true; it ends the wait, fills challengeList and
 * builds the friend and challenge panels through RebuildTags. Picking a friend or a challenge
 * stores the choice in the shared SceneData dictionary under "Friend" or "Challenge" and loads the
 * main menu's gameplay scene asynchronously. Hiding the menu, directly or through OnDisable,
 * destroys the panels via ClearGrid, so the next display builds them again.
 */
using UnityEngine;

public class MenuChallenge_Standalone : MonoBehaviour {

    public Camera tCamLeft;

    public UIGrid sendChallengeGrid;
    public UIDraggablePanel sendChallengeDragPanel;
    public GameObject sendChallengePanel_Prefab;
    /// <summary>
    /// One button per entry of the account's friends array, created in array order, so a button's
    /// list index is also its friend index.
    /// </summary>
    public System.Collections.Generic.List<FriendButton> sendChallengePanels= new System.Collections.Generic.List<FriendButton>();


    public UIGrid activeChallengeGrid;
    public UIDraggablePanel activeChallengeDragPanel;
    public GameObject activeChallengePanel_Prefab;
    /// <summary>
    /// Panels for received challenges of challengeGame whose sender is found in the save data;
    /// RebuildTags appends to this list and only ClearGrid empties it.
    /// </summary>
    public System.Collections.Generic.List<ChallengePanel_Standalone> activeChallengePanels = new System.Collections.Generic.List<ChallengePanel_Standalone>();

    public GameObject parentMenu;

    public MainMenu mainMenu;
    /// <summary>
    /// Shared dictionary that the send and accept handlers write the selection into; Start replaces
    /// it with SceneData.instance when one exists.
    /// </summary>
    public SceneData challengeData;
    protected Vector3 tCamPosRight;

    protected float camSlideRangeLeft;
    protected float camSlideRangeRight;

    /// <summary>
    /// Notice shown when there is nothing to list; it is hidden as soon as at least one challenge
    /// is found.
    /// </summary>
    public GameObject emptyChallenges;

    /// <summary>
    /// Challenges are matched by comparing their challenge_Name with this enum value's name as a
    /// string, so the two must be spelled the same.
    /// </summary>
    public Minigame.MinigameType challengeGame;
    /// <summary>
    /// Received challenges of challengeGame; created in Awake, so it already exists when Start and
    /// Update run.
    /// </summary>
    private System.Collections.Generic.List<Challenge> challengeList;

    /// <summary>
    /// Set when the menu is shown and cleared once the list is built, so the build runs once per
    /// display.
    /// </summary>
    private bool buildingChallengeList;
    void Awake () {
        challengeList = new System.Collections.Generic.List<Challenge>();
    }

    // Use this for initialization

	void Start () {
	   	// Without a live instance, the reference set in the inspector is kept.
	   	if(SceneData.instance != null) {
            challengeData = SceneData.instance;
        }

        if(challengeData.data.ContainsKey("Challenge")) {
            challengeData.data.Remove("Challenege");
        }
        if(challengeData.data.ContainsKey("Friend")) {
            challengeData.data.Remove("Friend");
        }

        // Clearing the whole dictionary and resetting both static selections means nothing chosen
        // earlier is still present when a new send or accept writes its entry.
        challengeData.data.Clear();  

        SceneData_Account.account_static = null;
        SceneData_Challenge.challenge_static = null; 
	}

    void Update() {
        // Needs both a pending display and a finished server check; until the check finishes, the
        // loading display stays up and nothing is built.
        if(buildingChallengeList && Manager_Challenges.ServerChecked) {
            mainMenu.DeactivateLoading();
            WaitingUI.EndWait();

		    // BuildChallengeList fills challengeList and may hide the notice, but RebuildTags then
		    // sets the notice again from its own panel count, so RebuildTags decides what shows.
		    BuildChallengeList();
            RebuildTags();
            buildingChallengeList = false;
        }
    }
    void BuildChallengeList() {
        // A list that already has entries is kept as it is, so challenges received after the first
        // build never reach challengeList; RebuildTags reads the received table directly instead.
        if(challengeList != null && challengeList.Count >0) {
            return;
        }

        if(Manager_Challenges.challenges_recieved != null) {
            foreach(string key in Manager_Challenges.challenges_recieved.Keys) {
                if(Manager_Challenges.challenges_recieved[key].challenge_Name.Equals(challengeGame.ToString())) {
                    challengeList.Add(Manager_Challenges.challenges_recieved[key]);

                }
            }
        }

        if(challengeList.Count >0) {
            emptyChallenges.SetActiveRecursively(false);
        }

    }
    public void DisplayUIElement(bool active) {
        if(active) {
            // Only the flag and the wait start here; Update performs the actual build.
            buildingChallengeList = true;

            if(!Manager_Challenges.ServerChecked) {
                mainMenu.currentCallBackState = MainMenu.CallBackStates.load_SaveServer;
            } 
            WaitingUI.StartWait(mainMenu,20);
            this.gameObject.SetActiveRecursively(true);

            // On later displays the list from an earlier build is still filled, so the notice is
            // hidden at once.
            if(challengeList != null && challengeList.Count >0) {
                emptyChallenges.SetActiveRecursively(false);
            }

        } else {
            // The panels are destroyed before deactivation so that the next display rebuilds them
            // from current data.
            ClearGrid();
            this.gameObject.SetActiveRecursively(false);
        }
    }

    public void OnDisable () {
        if(this.gameObject == null) {
            return;
        }
        // Hiding by any path, not only DisplayUIElement(false), clears the grids.
        ClearGrid();
        if(this.gameObject != null) {
            this.gameObject.SetActiveRecursively(false);
        }


    }

    public void ClearGrid() {
        // Only panels recorded in the two lists are destroyed; after that, each list is cleared
        // and each grid is repositioned.
        foreach(ChallengePanel_Standalone panel in activeChallengePanels) {
            DestroyObject(panel.gameObject);
        }



        if(activeChallengePanels != null) {
            activeChallengePanels.Clear();
        }        

        if(activeChallengeGrid != null) {
            activeChallengeGrid.Reposition();
        }

        foreach(FriendButton panel in sendChallengePanels) {
            DestroyObject(panel.gameObject);
        }        

        if(sendChallengePanels != null) {
            sendChallengePanels.Clear();
        }

        if(sendChallengeGrid != null) {
            sendChallengeGrid.Reposition();
        }
    }


    public void PressedCancel() {
        // Returns to the parent menu and resets the main menu's challenge label, leaving this menu
        // inactive.
        parentMenu.SetActiveRecursively(true);
        mainMenu.loginPanel.SetActiveRecursively(false);
        
        mainMenu.challengeLabel.text = "CHALLENGE";
        this.gameObject.SetActiveRecursively(false);
        
    }
    public virtual void RebuildTags()
    {
        // Existing friend buttons are only set up again with their indexes. New ones are made only
        // when none exist, so changes to the account's friends are not picked up while buttons
        // remain.
        if(sendChallengePanels != null && sendChallengePanels.Count >0) {
            for(int i=0; i<sendChallengePanels.Count; i++){
                sendChallengePanels[i].Setup(null, sendChallengeGrid.transform, this.gameObject, i, false);
            }
        } else if(FSSave.Data.account != null && FSSave.Data.account.friends != null) {
            for(int i=0; i < FSSave.Data.account.friends.Length; i++)
            {
                // Each button is parented to the grid and reset to zero local position and unit
                // scale. Assigning transform.parent keeps world position and scale, and Reposition
                // then lays the buttons out.
                FriendButton friendButton = GameObject.Instantiate(sendChallengePanel_Prefab).GetComponent<FriendButton>();
                friendButton.transform.parent = sendChallengeGrid.gameObject.transform;
                friendButton.transform.localPosition = Vector3.zero;
                friendButton.transform.localScale = new Vector3(1,1,1);

                friendButton.Setup(null, sendChallengeGrid.transform, this.gameObject, i, false);
                // Linking the child's drag contents to the draggable panel makes the list scroll
                // when a button is dragged.
                friendButton.gameObject.GetComponentInChildren<UIDragPanelContents>().draggablePanel = sendChallengeDragPanel;

                sendChallengePanels.Add(friendButton);
            }
        }
        sendChallengeGrid.Reposition();
        
        
        // Reads the received table directly rather than challengeList. It skips other games and
        // any challenge whose challenger_ID has no match in FSSave.Data.FindByChatID.
        foreach (string key in Manager_Challenges.challenges_recieved.Keys) {
            if(!Manager_Challenges.challenges_recieved[key].challenge_Name.Equals(challengeGame.ToString())) {
                Debug.Log("Chalelnge of Wrong type, " + Manager_Challenges.challenges_recieved[key].challenge_Name + " | " + challengeGame.ToString());
                continue;
            }

            Challenge challenge = Manager_Challenges.challenges_recieved[key];

            if(FSSave.Data.FindByChatID(challenge.challenger_ID) == null) { 
                Debug.Log("Challenger for challenge " + challenge.ID + " was not found. Not creatingpanel for the challenge.");
                continue;
            }
            // Active panels are appended, not replaced; ClearGrid empties them on hide before the
            // next display builds them again.
            ChallengePanel_Standalone panel = GameObject.Instantiate(activeChallengePanel_Prefab).GetComponent<ChallengePanel_Standalone>();
            panel.transform.parent = activeChallengeGrid.gameObject.transform;
            panel.transform.localPosition = Vector3.zero;
            panel.transform.localScale = new Vector3(1,1,1);
            panel.SetupPanel(Manager_Challenges.challenges_recieved[key], this);
            panel.gameObject.GetComponentInChildren<UIDragPanelContents>().draggablePanel = activeChallengeDragPanel;
            activeChallengePanels.Add(panel);            
        }
        
        activeChallengeGrid.Reposition();
        
        // The empty notice shows when no panel was made, counting only challenges of this game from
        // a known sender.
        emptyChallenges.SetActiveRecursively(activeChallengePanels.Count <= 0 ? true : false);
    }
    /// <summary>
    /// index is a position in FSSave.Data.account.friends, the same i that RebuildTags passes to
    /// FriendButton.Setup.
    /// </summary>
    private void SendChallengePressed(int index) {
        GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, "PLAY MINIGAME", challengeGame.ToString(), 1);

        // The friend is kept both as the static account and, wrapped in a SceneData_Account, under
        // the "Friend" key of the shared dictionary.
        SceneData_Account.account_static = FSSave.Data.account.friends[index];
        challengeData.data["Friend"] = new SceneData_Account(SceneData_Account.account_static);

        mainMenu.ActivateLoading();
        Application.LoadLevelAsync(mainMenu.coreGameplayScene);
    }

    /// <summary>
    /// Stores the chosen challenge under "Challenge", replacing any earlier one, logs the
    /// dictionary's contents and starts loading the gameplay scene behind the loading display.
    /// </summary>
    public void AcceptChallengePressed(Challenge c) {
        GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.MINIGAME, "PLAY MINIGAME", challengeGame.ToString(), 1);

        Debug.Log("AcceptChallengePressed: " + c.ID);
         challengeData.data["Challenge"] = new SceneData_Challenge(c);     

        Debug.Log(challengeData.GetInstanceID());
        Debug.Log(challengeData.data.Count);
        foreach(string key in challengeData.data.Keys) {
            Debug.Log(key + ", " + challengeData.data[key]);
        }
        
        mainMenu.ActivateLoading();
        Application.LoadLevelAsync(mainMenu.coreGameplayScene);

    }
}
