/*
 * Tracks timed practice and injury recovery for the players in the current level, and runs the
 * coach dialogs that start or cancel practice. Player data comes from FSSave: activePlayers is
 * refreshed from it and filtered into the practicing and injured arrays, which Update checks every
 * frame against each player's trainingCompleteTime. Dialogs report the chosen button back through
 * OnCallback, and callBackMode, set around each dialog this class answers, decides how that index
 * is read. Methods that change a player's state rebuild the affected list and call FSSave.Save.
 */
using UnityEngine;

public class Manager_Players : Recieves_Callback {

    /// <summary>
    /// practicingPlayers and injuredPlayers are built by filtering this array, so they go stale
    /// until rebuilt.
    /// </summary>
    FSPlayer[] activePlayers;
    FSPlayer[] practicingPlayers;
    FSPlayer[] injuredPlayers;

    /// <summary>
    /// Set in Update when any timer has run out, so the list is rebuilt and saved once after the
    /// loop instead of while it is being iterated.
    /// </summary>
    bool rebuildPracticeList = false;
    bool rebuildInjuredList = false;

    /// <summary>
    /// Player and roster panel chosen in the latest start or cancel dialog, kept until OnCallback
    /// reads them.
    /// </summary>
    int practicingPlayerID;
    int practicePanelID;

    /// <summary>
    /// Decides how OnCallback reads a button index, since every dialog reports only an index.
    /// </summary>
    callBackmodes callBackMode;

    /// <summary>
    /// Parallel arrays indexed by the time choice, giving minutes of practice and stat points
    /// gained. Example: with durations {5, 30} and rewards {1, 3}, choice 1 practices 30 minutes
    /// for +3.
    /// </summary>
    public int[] practiceDurations;
    public int[] practiceRewards;

    /// <summary>
    /// Attribute picked in the first dialog, held until the time dialog's reply arrives.
    /// </summary>
    FSPlayer.trainingAttributes attribute;

    /// <summary>
    /// When true, SetPractice with a time index finishes at once, because the completion time is
    /// left at now.
    /// </summary>
    public bool skipPracticeTime;

    /// <summary>
    /// SET_PRACTICE and SET_TEAMPRACTICE move to their TIME modes once ShowPracticeTimeDialog runs;
    /// END_PRACTICE and INJURE_CONFIRM have no case in OnCallback, so their OK reply changes
    /// nothing.
    /// </summary>
    enum callBackmodes { SET_PRACTICE, END_PRACTICE, CANCELPRACTICE, SET_TEAMPRACTICE, SET_PRACTICETIME, SET_TEAMPRACTICETIME, INJURE_CONFIRM };

    void Start() {

        Manager_Game.RegisterManager(Manager_Game.ManagerType.PLAYERS, this);

    }

    public void OnEnvironmentLoad() {

        UpdatePlayerList();
        BuildPracticelist();
        BuildInjuredList();

    }

    public void OnPlayerRecruit() {

        UpdatePlayerList();
        BuildPracticelist();
        BuildInjuredList();

    }

    /// <summary>
    /// Only activePlayers is refreshed; the practicing and injured arrays keep their entries until
    /// the next rebuild.
    /// </summary>
    public void OnPlayerPromote() {

        UpdatePlayerList();

    }

    void UpdatePlayerList() {

        activePlayers = FSSave.GetPlayersInLevelArray();

    }

    /// <summary>
    /// Refreshes activePlayers itself, so callers need not refresh first.
    /// </summary>
    void BuildPracticelist() {

        UpdatePlayerList();

        System.Collections.Generic.List<FSPlayer> tempPracticeList = new System.Collections.Generic.List<FSPlayer>();

        for (int n = 0; n < activePlayers.Length; n++) {

            if (activePlayers[n].IsTraining()) {
                tempPracticeList.Add(activePlayers[n]);
            }

        }

        practicingPlayers = tempPracticeList.ToArray();

    }

    /// <summary>
    /// Refreshes activePlayers itself, so a player recruited since the environment's load is
    /// found too.
    /// </summary>
    void BuildInjuredList() {

        UpdatePlayerList();

        System.Collections.Generic.List<FSPlayer> tempList = new System.Collections.Generic.List<FSPlayer>();

        for (int n = 0; n < activePlayers.Length; n++) {

            // playerState is stored as an int, so the enum is cast for the comparison.
            if (activePlayers[n].playerState.Equals((int)FSPlayer.playerStates.INJURED)) {

                tempList.Add(activePlayers[n]);
            }

        }

        injuredPlayers = tempList.ToArray();

    }

    /// <summary>
    /// Short fixed practice: it completes 10 seconds from now and raises the attribute by 1, unlike
    /// the overload below that uses the duration tables.
    /// </summary>
    public void SetPractice(int playerID, FSPlayer.trainingAttributes attribute) {

        FSPlayer player = FSSave.GetPlayer(playerID);
        player.SetPlayerState(FSPlayer.playerStates.TRAINING);
        player.trainingCompleteTime = System.DateTime.Now;
        player.trainingCompleteTime = player.trainingCompleteTime.AddSeconds(10);
        player.SetPlayerTrainingAttribute(attribute);
        player.trainingAttributeIncrease = 1;

        Debug.Log("Setting Practice for player " + player.GetName() + ": Complete time - " + FSUtility.ConvertToLocalTime(player.trainingCompleteTime).TimeOfDay + "; Current Time - " + System.DateTime.Now.TimeOfDay);

        // Writing the player back first lets BuildPracticelist, which rereads players from FSSave,
        // pick up the new TRAINING state.
        FSSave.SetPlayer(player);

        BuildPracticelist();

        FSSave.Save();

    }

    /// <summary>
    /// Completion time is now plus practiceDurations[timeIndex] minutes, or exactly now when
    /// skipPracticeTime is set, so the next Update finishes it; the reward is
    /// practiceRewards[timeIndex] either way, and an index outside the arrays throws.
    /// </summary>
    public void SetPractice(int playerID, FSPlayer.trainingAttributes attribute, int timeIndex) {

        FSPlayer player = FSSave.GetPlayer(playerID);
        player.SetPlayerState(FSPlayer.playerStates.TRAINING);
        player.trainingCompleteTime = System.DateTime.Now;

        if (!skipPracticeTime) {
            player.trainingCompleteTime = player.trainingCompleteTime.AddMinutes(practiceDurations[timeIndex]);

        }
        player.SetPlayerTrainingAttribute(attribute);
        player.trainingAttributeIncrease = practiceRewards[timeIndex];

        FSSave.SetPlayer(player);

        BuildPracticelist();

        FSSave.Save();

    }

    /// <summary>
    /// Starts practice for each roster slot whose player has a non-negative ID and is in NORMAL
    /// state, so players already training, injured or in team practice are left alone.
    /// skipPracticeTime is not recomputed on this path, so it keeps its serialized value or the one
    /// left by the last single-player practice.
    /// </summary>
    public void SetTeamPractice(FSPlayer.trainingAttributes attribute, int timeIndex) {

        MenuRoster menuRoster = (MenuRoster)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_ROSTER)[0];

        for (int n = 0; n < menuRoster.grid.GridInstances.Length; n++) {

            FSPlayer player = menuRoster.grid.GridInstances[n].GetComponent<PlayerPart>().player;

            if (player.playerID >= 0) {
                if (player.GetPlayerState().Equals(FSPlayer.playerStates.NORMAL)) {
                    // SetPractice already rebuilds and saves for each player, and the state
                    // changes to TEAM_PRACTICE only afterwards, so the rebuild and save after the
                    // loop run once all those changes are made.
                    SetPractice(player.playerID, attribute, timeIndex);
                    player.SetPlayerState(FSPlayer.playerStates.TEAM_PRACTICE);
                }

            }
        }

        BuildPracticelist();

        FSSave.Save();

    }

    /// <summary>
    /// trainingCompleteTime doubles as the recovery deadline; for example, injuredHours 1.5 sets it
    /// 90 minutes from now, and Update clears the injury once that time passes.
    /// </summary>
    public void SetInjured(int playerID, float injuredHours) {

        FSPlayer player = FSSave.GetPlayer(playerID);
        player.SetPlayerState(FSPlayer.playerStates.INJURED);
        player.trainingCompleteTime = System.DateTime.Now;
        player.trainingCompleteTime = player.trainingCompleteTime.AddHours(injuredHours);

        BuildInjuredList();

        FSSave.Save();

    }

    /// <summary>
    /// Only the state is reset; no stat is granted, because Update raises stats only for players
    /// still in the practice list.
    /// </summary>
    public void CancelPractice(int playerID) {

        FSPlayer player = FSSave.GetPlayer(playerID);
        player.SetPlayerState(FSPlayer.playerStates.NORMAL);

        BuildPracticelist();

        FSSave.Save();

    }

    public void Update() {

        // Practice timers are held while a minigame runs; the injury timers below are not.
        if (practicingPlayers != null && Manager_Game.CurrentGameMode != Manager_Game.GameMode.MINIGAME) {
            bool activePracticeMissionComplete = false;
            for (int n = 0; n < practicingPlayers.Length; n++) {
                // True once now is at or past the completion time; CompleteAllPractice forces this
                // by setting the time to now.
                if (System.DateTime.Now.CompareTo(practicingPlayers[n].trainingCompleteTime) >= 0) {

                    FSPlayer player = practicingPlayers[n];

                    rebuildPracticeList = true;

                    // Adds the stored reward to the attribute chosen when practice started; an
                    // attribute outside these four cases gains nothing, but the player still
                    // leaves practice below.
                    switch (player.GetPlayerTrainingAttribute()) {

                        case FSPlayer.trainingAttributes.BALL_HANDLING:
                            player.ballHandling += player.trainingAttributeIncrease;
                            break;

                        case FSPlayer.trainingAttributes.BLOCKING:


                            player.blocking += player.trainingAttributeIncrease;
                            break;

                        case FSPlayer.trainingAttributes.REBOUNDING:

                            player.rebounding += player.trainingAttributeIncrease;
                            break;

                        case FSPlayer.trainingAttributes.SHOOTING:
                            player.shooting += player.trainingAttributeIncrease;
                            break;

                    }

                    // The message reads the attribute back from the int trainingAttribute field,
                    // with underscores turned into spaces.
                    Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.COACH, practicingPlayers[n].GetName() + " has completed practicing! And leveled up " + ((FSPlayer.trainingAttributes)player.trainingAttribute).ToString().Replace("_", " ") + " by " + player.trainingAttributeIncrease.ToString(), "OK", this);

                    Manager_Game.mManager.SendMissionEvent(Mission.MissionType.PRACTICE, player);

                    //quick check for the tutorial, to see if there are any remaining active practices. If so, then he can move on
                    if (!activePracticeMissionComplete) {
                        // This runs before the finished player is set to NORMAL below, so that
                        // player still counts if its state is TRAINING; the flag limits the check
                        // to the first finished player in each Update.
                        for (int p = 0; p < practicingPlayers.Length; p++) {
                            if (practicingPlayers[p].playerState == (int)FSPlayer.playerStates.TRAINING) {
                                Manager_Game.mManager.SendMissionEvent(Mission.MissionType.PRACTICE);
                                activePracticeMissionComplete = true;
                            }
                        }
                    }

                    // Set after the dialog is requested, so the OK reply is read in END_PRACTICE
                    // mode, which OnCallback does not act on.
                    callBackMode = callBackmodes.END_PRACTICE;

                    practicingPlayers[n].SetPlayerState(FSPlayer.playerStates.NORMAL);

                    // GetStatBar can return null, so EndPractice is called only on a bar that
                    // exists.
                    if (((MenuRoster)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_ROSTER)[0]).GetStatBar(player.playerID) != null) {
                        ((MenuRoster)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_ROSTER)[0]).GetStatBar(player.playerID).EndPractice();
                    }

                }

            }

            // Rebuilding after the loop refilters the level's players with IsTraining and saves
            // once for the whole pass.
            if (rebuildPracticeList) {
                rebuildPracticeList = false;
                BuildPracticelist();
                FSSave.Save();
            }

        }

        // Injuries are checked even during minigames; each recovered player returns to NORMAL and
        // the coach announces it.
        if (injuredPlayers != null) {

            for (int n = 0; n < injuredPlayers.Length; n++) {

                if (System.DateTime.Now.CompareTo(injuredPlayers[n].trainingCompleteTime) >= 0) {

                    FSPlayer player = injuredPlayers[n];

                    rebuildInjuredList = true;

                    injuredPlayers[n].SetPlayerState(FSPlayer.playerStates.NORMAL);
                    if (((MenuRoster)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_ROSTER)[0]).GetStatBar(player.playerID) != null) {
                        ((MenuRoster)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_ROSTER)[0]).GetStatBar(player.playerID).EndPractice();
                    }

                    callBackMode = callBackmodes.INJURE_CONFIRM;

                    Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.COACH, player.GetName() + " has recovered from his injury and is ready to get back on the court", "OK", this);

                }

            }

            if (rebuildInjuredList) {
                rebuildInjuredList = false;
                BuildInjuredList();
                FSSave.Save();
            }

        }

    }

    /// <summary>
    /// Stores the player and panel for the reply and shows the four attributes plus a fifth "+"
    /// button, whose index 4 OnCallback treats as no choice.
    /// </summary>
    public void DisplayDialogBox_StartPractice(int playerID, int playerPartID) {

        practicingPlayerID = playerID;
        practicePanelID = playerPartID;

        Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.COACH, "Which attribute do you want to train?", 
            FSPlayer.trainingAttributes.BALL_HANDLING.ToString().Replace('_', ' '),
            FSPlayer.trainingAttributes.SHOOTING.ToString().Replace('_', ' '), 
            FSPlayer.trainingAttributes.REBOUNDING.ToString().Replace('_', ' '), 
            FSPlayer.trainingAttributes.BLOCKING.ToString().Replace('_', ' '),
            "+", this);

        callBackMode = callBackmodes.SET_PRACTICE;

    }

    public void DisplayDialogBox_StartTeamPractice() {

        Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.COACH, "Which attribute do you want the team to train?", 
            FSPlayer.trainingAttributes.BALL_HANDLING.ToString().Replace('_', ' '), 
            FSPlayer.trainingAttributes.SHOOTING.ToString().Replace('_', ' '), 
            FSPlayer.trainingAttributes.REBOUNDING.ToString().Replace('_', ' '), 
            FSPlayer.trainingAttributes.BLOCKING.ToString().Replace('_', ' '),
            "+", this);

        callBackMode = callBackmodes.SET_TEAMPRACTICE;

    }

    /// <summary>
    /// The buttons are YES (0) and NO (1); only 0 cancels.
    /// </summary>
    public void DisplayDialogbox_EndPractice(int playerID, int playerPartID) {

        practicingPlayerID = playerID;
        practicePanelID = playerPartID;

        Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.COACH, "Do you want to cancel practice? (All progress will be lost)", "YES", "NO", this);

        callBackMode = callBackmodes.CANCELPRACTICE;
    }

    /// <summary>
    /// Empty: a reply without an index is not acted on.
    /// </summary>
    public override void OnCallback() {

    }

    /// <summary>
    /// An index equal to practiceDurations.Length is the last button of the time dialog (Cancel, or
    /// "+" with four durations), and index 4 is the "+" button of the attribute dialogs; either
    /// returns before anything changes, leaving callBackMode as it was.
    /// </summary>
    public override void OnCallback(int playerChoice) {

        if (callBackMode == callBackmodes.SET_PRACTICETIME || callBackMode == callBackmodes.SET_TEAMPRACTICETIME) {

            if (playerChoice == practiceDurations.Length) {
                return;
            }

        }
        else {


            if (playerChoice == 4) {
                return;
            }

        }

        switch (callBackMode) {

            case callBackmodes.SET_PRACTICE:

                // The button index is cast straight to the enum, so the button order must match
                // the enum's values.
                attribute = (FSPlayer.trainingAttributes)playerChoice;

                // The time choice is offered only once some PRACTICE mission in AllMissions[0] is
                // completed; until then practice uses index 0 with no wait.
                skipPracticeTime = true;
                for (int n = 0; n < Manager_Game.mManager.AllMissions[0].Length; n++) {

                    if (Manager_Game.mManager.AllMissions[0][n].missionType == Mission.MissionType.PRACTICE) {
                        if (Manager_Game.mManager.AllMissions[0][n].MyData.completed) {
                            skipPracticeTime = false;
                        }
                    }

                }

                if (!skipPracticeTime) {
                    ShowPracticeTimeDialog();
                }
                else {
                    SetPractice(practicingPlayerID, (FSPlayer.trainingAttributes)playerChoice, 0);
                    ((MenuRoster)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_ROSTER)[0]).SetPracticeUI(practicePanelID);
                }

                break;


            // playerChoice here is a time index, already checked against the last button above.
            case callBackmodes.SET_PRACTICETIME:

                SetPractice(practicingPlayerID, attribute, playerChoice);
                ((MenuRoster)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_ROSTER)[0]).SetPracticeUI(practicePanelID);

                break;

            case callBackmodes.SET_TEAMPRACTICETIME:

                SetTeamPractice(attribute, playerChoice);
                ((MenuRoster)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_ROSTER)[0]).SetTeamPracticeUI();

                break;

            case callBackmodes.CANCELPRACTICE:

                if (playerChoice == 0) {
                    CancelPractice(practicingPlayerID);


                    if (((MenuRoster)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_ROSTER)[0]).GetStatBar(practicingPlayerID) != null) {
                        ((MenuRoster)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_ROSTER)[0]).GetStatBar(practicingPlayerID).EndPractice();
                    }

                }

                break;

            // Team practice always asks for a time, without the mission check done for single
            // practice.
            case callBackmodes.SET_TEAMPRACTICE:
                attribute = (FSPlayer.trainingAttributes)playerChoice;
                ShowPracticeTimeDialog();

                break;

        }

    }

    /// <summary>
    /// Shows one button per duration for 2 to 4 durations, followed by a Cancel or "+" button; any
    /// other length shows no dialog, but the mode below still advances.
    /// </summary>
    private void ShowPracticeTimeDialog() {
        switch (practiceDurations.Length) {

            case 2:

                Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.COACH, 
                    "The longer players practice, the more stat points they can gain. How many minutes do you want to practice?", 
                    practiceDurations[0].ToString() + " (" + practiceRewards[0].ToString() + " POINTS)", 
                    practiceDurations[1].ToString() + " (" + practiceRewards[1].ToString() + " POINTS)", 
                    "Cancel", this);

                break;

            case 3:

                Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.COACH, 
                    "The longer players practice, the more stat points they can gain. How many minutes do you want to practice?", 
                    practiceDurations[0].ToString() + " (" + practiceRewards[0].ToString() + " POINTS)", 
                    practiceDurations[1].ToString() + " (" + practiceRewards[1].ToString() + " POINTS)", 
                    practiceDurations[2].ToString() + " (" + practiceRewards[2].ToString() + " POINTS)", 
                    "Cancel", this);

                break;

            case 4:

                Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.COACH, 
                    "The longer players practice, the more stat points they can gain. How many minutes do you want to practice?", 
                    practiceDurations[0].ToString() + " (" + practiceRewards[0].ToString() + " POINTS)", 
                    practiceDurations[1].ToString() + " (" + practiceRewards[1].ToString() + " POINTS)", 
                    practiceDurations[2].ToString() + " (" + practiceRewards[2].ToString() + " POINTS)", 
                    practiceDurations[3].ToString() + " (" + practiceRewards[3].ToString() + " POINTS)", 
                    "+", this);

                break;

            default:
                break;
        }

        // The mode changes after the dialog is requested, so the reply is read as a time index;
        // any other mode is left unchanged.
        if (callBackMode == callBackmodes.SET_PRACTICE) {
            callBackMode = callBackmodes.SET_PRACTICETIME;
        }
        else if (callBackMode == callBackmodes.SET_TEAMPRACTICE) {
            callBackMode = callBackmodes.SET_TEAMPRACTICETIME;
        }
    }

    /// <summary>
    /// Moves every current practice deadline to now, and Update finishes those practices on its
    /// next pass outside a minigame. Injury deadlines are untouched.
    /// </summary>
    public void CompleteAllPractice() {

        if (practicingPlayers != null) {
            for (int n = 0; n < practicingPlayers.Length; n++) {
                practicingPlayers[n].trainingCompleteTime = System.DateTime.Now;
            }
        }

    }

    /// <summary>
    /// Removes the player, rebuilds both lists from the save, resets court players when a
    /// CourtPlayerManager exists, pays the coach 10,000 coins and saves. The name is read first
    /// because the player is removed before the dialog uses it.
    /// </summary>
    public void RetirePlayer(FSPlayer deadManWalking) {

        string playerName = deadManWalking.GetName();

        FSSave.RemovePlayer(deadManWalking);
        BuildPracticelist();
        BuildInjuredList();
        CourtPlayerManager courtManager = (CourtPlayerManager)FindObjectOfType(typeof(CourtPlayerManager));
        if (courtManager) {
            courtManager.ResetPlayers();
        }
        FSSave.GetCoach().CollectCoins(10000);

        ((StatStrip)FindObjectOfType(typeof(StatStrip))).RefreshValues();
FSSave.Save();

        Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.COACH,
            playerName + " has been retired. He left a gift of 10,000 coins in appreciation for all the help we've given him", 
            "OK");
    }

}
