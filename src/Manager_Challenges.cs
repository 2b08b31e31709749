/*
 * Keeps the player's challenges, sent and received, in memory and in the save file, and keeps both
 * in step with a remote challenge server. Start loads the saved challenges into two static ID
 * dictionaries and two per-player indexes, then calls CheckServer. The first CheckServer only
 * pings the server; after the ping has finished, CheckServer posts three poll forms, and Update
 * repeats them every serverCheckInterval seconds while polling is enabled. Every request goes
 * through WebRequest_UNITYWWW, which routes the reply by its wwwStates tag to a handler. The
 * handler adds new challenges, drops stale ones, saves, and sets one of the three flags that
 * ServerChecked combines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A single instance is kept across scenes. All challenge data lives in static fields, so every
/// caller, including the static finders, reads the same store.
/// </summary>
public class Manager_Challenges : MonoBehaviour
{
    /// <summary>
    /// gameType picks which pair of names appName returns.
    /// </summary>
    public enum GameTypes
    {
        PRIME,
        THREEPOINT,
        PASSIT
    }

    /// <summary>
    /// Each web request is tagged with one of these values so that WebRequest_UNITYWWW knows how to
    /// handle its reply. The dispatcher does nothing with ALL_RECIEVED, ALL_SENT or
    /// COMPLETED_RECIEVED replies.
    /// </summary>
    private enum wwwStates
    {
        ACTIVE_RECIEVED,
        COMPLETED_RECIEVED,
        ALL_RECIEVED,
        ACTIVE_SENT,
        COMPLETED_SENT,
        ALL_SENT,
        NEW_CHALLENGE,
        COMPLETE_CHALLENGE,
        SEEN_CHALLENGE
    }

    /// <summary>
    /// This is read once, when the component is created. PingFunction reads
    /// Manager_Game.URL_challengeServer directly instead, so a later change to that value reaches
    /// the ping but not the polls.
    /// </summary>
    private string challengerServerURL = Manager_Game.URL_challengeServer;

    /// <summary>
    /// new GameTypes() is the enum's zero value, PRIME.
    /// </summary>
    public GameTypes gameType = new GameTypes();

    private wwwStates currentWWWState = new wwwStates();

    /// <summary>
    /// OnChallenge_Recieve() with no arguments passes this value and lastChallengeInfo on to the
    /// two-argument overload.
    /// </summary>
    public string lastChallengeSender;

    public string lastChallengeInfo;

    /// <summary>
    /// Holds the challenges whose challenger_ID is not the player's xmppNode, keyed by challenge
    /// ID. Start creates it, so the static finders throw NullReferenceException if they are called
    /// before any Start has run.
    /// </summary>
    public static Dictionary<string, Challenge> challenges_recieved;

    /// <summary>
    /// Holds the challenges whose challenger_ID equals the player's xmppNode, keyed by challenge
    /// ID.
    /// </summary>
    public static Dictionary<string, Challenge> challenges_sent;

    /// <summary>
    /// Created on the first SendChallengeCompletionSeen call. Entries are removed in
    /// OnDownload_CompletedChallengeSeen.
    /// </summary>
    private static List<Challenge> challenges_CompletedPendingSeen = null;

    /// <summary>
    /// The lists in both indexes hold the same Challenge objects as the ID dictionaries, so a field
    /// changed through one is seen through the other. A list can stay in the index after it has
    /// become empty.
    /// </summary>
    private static Dictionary<string, System.Collections.Generic.List<Challenge>> challenge_by_Sender; //Sender Challenges

    private static Dictionary<string, System.Collections.Generic.List<Challenge>> challenge_by_Recipient; //Recipient Challenges

    /// <summary>
    /// Off until ServerCheck(true) is called or a scene loads in ENVIRONMENT mode. Start still runs
    /// one CheckServer on its own.
    /// </summary>
    private bool serverCheckEnabled = false;

    /// <summary>
    /// Seconds between polls, measured against Time.time.
    /// </summary>
    private float serverCheckInterval = 10.0f;

    /// <summary>
    /// Only a real poll updates this, not a ping. With a start value of 0, the first timed check
    /// happens once Time.time reaches 10.
    /// </summary>
    private float lastServerCheck = 0.0f;

    private int protocolIndex = 0;

    /// <summary>
    /// The three static flags become true when the matching handler accepts a reply. OnLogOut sets
    /// them back to false.
    /// </summary>
    private static bool activeSentChecked = false;

    private static bool activeRecievedChecked = false;

    private static bool activeCompletedChecked = false;

    /// <summary>
    /// Set after the first ping finishes, whether it succeeded or not. From then on CheckServer
    /// polls instead of pinging.
    /// </summary>
    private bool pingedServer = false;

    /// <summary>
    /// Stops a second ping coroutine from starting while one is still waiting.
    /// </summary>
    private bool pingInProgress = false;
    private static Manager_Challenges instance_Value = null;

    /// <summary>
    /// When nothing is assigned, falls back to a scene search, which returns null if no
    /// Manager_Challenges exists. Unity's == also treats a destroyed instance as null, which forces
    /// a new search.
    /// </summary>
    public static Manager_Challenges instance
    {
        get
        {
            if (instance_Value == null)
            {
                instance_Value = (Manager_Challenges)FindObjectOfType(typeof(Manager_Challenges));
            }
            return instance_Value;
        }
        set
        {
            instance_Value = value;
        }
    }

    /// <summary>
    /// gameType picks the family, and Manager_Game.stagedBuild picks the "-dev" form. For example,
    /// THREEPOINT with stagedBuild true returns "3ps-dev". Any unlisted value falls into the PRIME
    /// branch through default.
    /// </summary>
    public string appName
    {
        get
        {
            switch (gameType)
            {
                case GameTypes.PRIME:
                default:
                    if (Manager_Game.stagedBuild)
                    {
                        return "bbd-dev";
                    }
                    else
                    {
                        return "bbd";
                    }
                case GameTypes.THREEPOINT:
                    if (Manager_Game.stagedBuild)
                    {
                        return "3ps-dev";
                    }
                    else
                    {
                        return "3ps";
                    }
                case GameTypes.PASSIT:
                    if (Manager_Game.stagedBuild)
                    {
                        return "pi-dev";
                    }
                    else
                    {
                        return "pi";
                    }
            }
        }
    }

    /// <summary>
    /// True only once all three poll handlers have accepted a reply since the last logout. Each
    /// read writes a log line and reads instance.gameObject, so it throws if no instance can be
    /// found.
    /// </summary>
    public static bool ServerChecked
    {
        get
        {
            Debug.Log("Manager_Challenges " + instance.gameObject.GetInstanceID() + ", activeSentChecked - " + activeSentChecked + ", activeRecievedChecked - " + activeRecievedChecked + ", activeCompletedChecked - " + activeCompletedChecked);
            return activeSentChecked && activeRecievedChecked && activeCompletedChecked;
        }
    }


    /// <summary>
    /// The ID dictionaries and indexes must exist before LoadChallengesFromSaveFile runs, because
    /// that method uses the indexes without checking them for null. CheckServer comes last, so the
    /// first ping starts only after the saved state is in memory.
    /// </summary>
    void Start()
    {
        // This is the singleton guard. The first instance survives across scenes, and any later
        // copy registers it again (for a fresh Manager_Game) and destroys its own GameObject
        // before it touches the static dictionaries.
        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            Manager_Game.RegisterManager(Manager_Game.ManagerType.CHALLANGE, instance);
            Destroy(gameObject);
            return;
        }

        // Keeps the surviving instance, and with it the polling timer and the ping state, across
        // scene loads.
        DontDestroyOnLoad(gameObject);

        Manager_Game.RegisterManager(Manager_Game.ManagerType.CHALLANGE, this);

        // Both XMPP managers get a reference to this instance, so whichever one is in use can
        // reach it.
        Manager_XMPP_JABBERNET.manager_Challenge = this;

        Manager_XMPP_Strophe.manager_Challenge = this;

        // Replaces any earlier static collections. Only the first instance gets this far, because
        // later copies return above.
        challenges_recieved = new Dictionary<string, Challenge>();
        challenges_sent = new Dictionary<string, Challenge>();
        challenge_by_Recipient = new Dictionary<string, System.Collections.Generic.List<Challenge>>();
        challenge_by_Sender = new Dictionary<string, System.Collections.Generic.List<Challenge>>();
        LoadChallengesFromSaveFile();
        CheckServer();
    }

    /// <summary>
    /// Turns polling off and clears the three flags, so ServerChecked stays false until fresh
    /// replies arrive. The stored challenges and pingedServer are left as they are.
    /// </summary>
    public void OnLogOut()
    {
        activeSentChecked = false;
        activeRecievedChecked = false;
        activeCompletedChecked = false;

        ServerCheck(false);
    }

    /// <summary>
	/// Enables or disables the periodic polling of the Challenge Server.
	/// </summary>
	/// <param name="status">If set to <c>true</c> polling is enabled.</param>
    public void ServerCheck(bool status)
    {
        // Only the flag changes. The next scene load overwrites it through OnLevelWasLoaded.
        Debug.Log("Manager_Challenge " + gameObject.GetInstanceID() + ": Server Check - " + status);
        serverCheckEnabled = status;
    }

    /// <summary>
    /// Polling runs only while the game is in ENVIRONMENT mode. Any earlier ServerCheck setting is
    /// overridden on every scene load.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (Manager_Game.CurrentGameMode.Equals(Manager_Game.GameMode.ENVIRONMENT))
        {
            serverCheckEnabled = true;
        }
        else
        {
            serverCheckEnabled = false;
        }
    }

    void Update()
    {
        if (serverCheckEnabled)
        {
            // Example: lastServerCheck 0 and interval 10 give a first check at Time.time 10.
            // Before the first ping completes, CheckServer does not move lastServerCheck, so it is
            // called again every frame. PingChallengeServer returns at once on those frames while
            // pingInProgress is set.
            if (Time.time >= (lastServerCheck + serverCheckInterval))
            {
                CheckServer();
            }
        }
    }

    /// <summary>
    /// Each poll starts its own coroutine, so the three replies, and the handlers that process
    /// them, can arrive in any order. Received completed challenges are not polled here.
    /// </summary>
    private void CheckServer()
    {
        if (!pingedServer)
        {
            PingChallengeServer();
            return;
        }

        // The timestamp is taken when the requests start, not when their replies arrive.
        lastServerCheck = Time.time;
        Poll_ActiveChallenges_Issued();
        Poll_ActiveChallenges_Recieved();
        Poll_CompletedChallenges_Issued();
    }

    /// <summary>
    /// Nothing is stored locally here. The challenge appears only after the server answers "1" and
    /// the follow-up sent poll returns it.
    /// </summary>
    public void NewChallenge(FSAccount target, string game, int targetScore)
    {
        //send the challenge to the server
        SendChallenge(target, game, targetScore);
    }

    /// <summary>
    /// Marks the local object as completed before sending. After a "1" reply the received poll runs
    /// again, and its handler treats completed challenges as stale and removes them.
    /// </summary>
    public void CompleteChallenge(Challenge completedChallenge, int completedScore)
    {
        GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.CHALLENGES, "Completed Challenge", completedChallenge.challenge_Name, completedChallenge.score_completed);
        completedChallenge.completed = true;
        completedChallenge.score_completed = completedScore;
        SendChallengeCompletion(completedChallenge);
    }

    /// <summary>
    /// The local copy is removed only when the server answers this request with "1".
    /// </summary>
    public void SeenCompletedChallenge(Challenge seenChallenge)
    {
        SendChallengeCompletionSeen(seenChallenge);
    }

    /// <summary>
    /// Received challenges are searched first, so an ID present in both dictionaries returns the
    /// received one. Returns null when the ID is in neither.
    /// </summary>
    public static Challenge FindChallengeByID_All_Static(string challengeID)
    {
        Challenge returnChallenge = null;

        challenges_recieved.TryGetValue(challengeID, out returnChallenge);
        if (returnChallenge == null)
        {
            challenges_sent.TryGetValue(challengeID, out returnChallenge);
        }

        return returnChallenge;
    }

    public Challenge FindChallengeByID_All(string challengeID)
    {
        return FindChallengeByID_All_Static(challengeID);
    }

    /// <summary>
    /// Returns null when the ID is absent. Same pattern for the received lookup below.
    /// </summary>
    public static Challenge FindChallengeByID_Sent_Static(string challengeID)
    {
        if (challenges_sent.ContainsKey(challengeID))
            return challenges_sent[challengeID];
        else
            return null;
    }

    public Challenge FindChallengeByID_Sent(string challengeID)
    {
        return FindChallengeByID_Sent_Static(challengeID);
    }

    public static Challenge FindChallengeByID_Recieved_Static(string challengeID)
    {
        if (challenges_recieved.ContainsKey(challengeID))
            return challenges_recieved[challengeID];
        else
            return null;
    }

    public Challenge FindChallengeByID_Recieved(string challengeID)
    {
        return FindChallengeByID_Recieved_Static(challengeID);
    }


    /// <summary>
    /// Returns the index's own list, not a copy, so changes made by the caller change the index.
    /// The list can be empty after removals; null means the sender was never indexed.
    /// </summary>
    public static List<Challenge> FindChallengesBySender(string senderID)
    {
        if (challenge_by_Sender.ContainsKey(senderID))
        {
            return challenge_by_Sender[senderID];
        }
        else
            return null;
    }

    /// <summary>
    /// Works like FindChallengesBySender but uses the recipient index.
    /// </summary>
    public static List<Challenge> FindChallengesByReipient(string reipientID)
    {
        if (challenge_by_Recipient.ContainsKey(reipientID))
            return challenge_by_Recipient[reipientID];

        return null;
    }

    //Load ALL Challenges from Save File
    public void LoadChallengesFromSaveFile()
    {
        // Only the two ID dictionaries are created here if missing. The sender and recipient
        // indexes must already exist.
        if (challenges_recieved == null)
        {
            challenges_recieved = new System.Collections.Generic.Dictionary<string, Challenge>();
        }

        if (challenges_sent == null)
        {
            challenges_sent = new System.Collections.Generic.Dictionary<string, Challenge>();
        }

        foreach (FSChallenge tempData in FSSave.Data.challenges)
        {
            if (tempData.challengerID.Equals(FSSave.Data.account.xmppNode))
            {
                bool alreadyLoaded = false;
                if (challenges_sent.ContainsKey(tempData.getID()))
                {
                    // Every field, including target score, completion and seen, is overwritten
                    // from the save record.
                    Challenge tempChallenge = challenges_sent[tempData.getID()];

                    tempChallenge.challenger_ID = tempData.challengerID;
                    tempChallenge.challengee_ID = tempData.getChallengeeID();
                    tempChallenge.challenge_Name = tempData.challengeGame;
                    tempChallenge.score_completed = tempData.getCompletedScore();
                    tempChallenge.score_target = tempData.challengeScore;
                    tempChallenge.completed = tempData.getCompleted();
                    tempChallenge.seen = tempData.getSeen();

                    // myData ties the in-memory challenge to its save record. Save_RemoveChallenge
                    // later uses it to delete that record.
                    tempChallenge.myData = tempData;

                    // A new list is made only for a sender or recipient not indexed yet; one already
                    // listed is left as it is.
                    if (challenge_by_Sender.ContainsKey(tempChallenge.challenger_ID) && !challenge_by_Sender[tempChallenge.challenger_ID].Contains(tempChallenge))
                    {
                        challenge_by_Sender[tempChallenge.challenger_ID].Add(tempChallenge);
                    }
                    else if (!challenge_by_Sender.ContainsKey(tempChallenge.challenger_ID))
                    {
                        List<Challenge> addList = new List<Challenge>();
                        addList.Add(tempChallenge);
                        challenge_by_Sender.Add(tempChallenge.challenger_ID, addList);
                    }

                    if (challenge_by_Recipient.ContainsKey(tempChallenge.challengee_ID) && !challenge_by_Recipient[tempChallenge.challengee_ID].Contains(tempChallenge))
                    {
                        challenge_by_Recipient[tempChallenge.challengee_ID].Add(tempChallenge);
                    }
                    else if (!challenge_by_Recipient.ContainsKey(tempChallenge.challengee_ID))
                    {
                        List<Challenge> addList = new List<Challenge>();
                        addList.Add(tempChallenge);
                        challenge_by_Recipient.Add(tempChallenge.challengee_ID, addList);
                    }

                    alreadyLoaded = true;
                }

                if (!alreadyLoaded)
                {
                    // A new challenge built from the save takes score_completed, completed and seen
                    // from the save.
                    Challenge newChallenge = new Challenge(tempData.getID(), tempData.challengerID, tempData.getChallengeeID(), tempData.challengeGame, tempData.challengeScore, tempData.challengeDate);
                    newChallenge.score_completed = tempData.getCompletedScore();
                    newChallenge.completed = tempData.getCompleted();
                    newChallenge.seen = tempData.getSeen();
                    newChallenge.myData = tempData;
                    // This Add cannot hit a duplicate, because this branch runs only when the ID
                    // was not found above.
                    challenges_sent.Add(tempData.getID(), newChallenge);

                    if (challenge_by_Sender.ContainsKey(newChallenge.challenger_ID) && !challenge_by_Sender[newChallenge.challenger_ID].Contains(newChallenge))
                    {
                        challenge_by_Sender[newChallenge.challenger_ID].Add(newChallenge);
                    }
                    else
                    {
                        List<Challenge> addList = new List<Challenge>();
                        addList.Add(newChallenge);
                        challenge_by_Sender.Add(newChallenge.challenger_ID, addList);
                    }

                    if (challenge_by_Recipient.ContainsKey(newChallenge.challengee_ID) && !challenge_by_Recipient[newChallenge.challengee_ID].Contains(newChallenge))
                    {
                        challenge_by_Recipient[newChallenge.challengee_ID].Add(newChallenge);
                    }
                    else
                    {
                        List<Challenge> addList = new List<Challenge>();
                        addList.Add(newChallenge);
                        challenge_by_Recipient.Add(newChallenge.challengee_ID, addList);
                    }
                }
            }
            else
            {
                // Received challenges follow the same refresh-or-create steps, but go into
                // challenges_recieved.
                bool alreadyLoaded = false;
                if (challenges_recieved.ContainsKey(tempData.getID()))
                {
                    Challenge tempChallenge = challenges_recieved[tempData.getID()];

                    tempChallenge.challenger_ID = tempData.challengerID;
                    tempChallenge.challengee_ID = tempData.getChallengeeID();
                    tempChallenge.challenge_Name = tempData.challengeGame;
                    tempChallenge.score_completed = tempData.getCompletedScore();
                    tempChallenge.score_target = tempData.challengeScore;
                    tempChallenge.completed = tempData.getCompleted();
                    tempChallenge.seen = tempData.getSeen();

                    tempChallenge.myData = tempData;

                    if (challenge_by_Sender.ContainsKey(tempChallenge.challenger_ID) && !challenge_by_Sender[tempChallenge.challenger_ID].Contains(tempChallenge))
                    {
                        challenge_by_Sender[tempChallenge.challenger_ID].Add(tempChallenge);
                    }
                    else if (!challenge_by_Sender.ContainsKey(tempChallenge.challenger_ID))
                    {
                        List<Challenge> addList = new List<Challenge>();
                        addList.Add(tempChallenge);
                        challenge_by_Sender.Add(tempChallenge.challenger_ID, addList);
                    }

                    if (challenge_by_Recipient.ContainsKey(tempChallenge.challengee_ID) && !challenge_by_Recipient[tempChallenge.challengee_ID].Contains(tempChallenge))
                    {
                        challenge_by_Recipient[tempChallenge.challengee_ID].Add(tempChallenge);
                    }
                    else if (!challenge_by_Recipient.ContainsKey(tempChallenge.challengee_ID))
                    {
                        List<Challenge> addList = new List<Challenge>();
                        addList.Add(tempChallenge);
                        challenge_by_Recipient.Add(tempChallenge.challengee_ID, addList);
                    }

                    alreadyLoaded = true;
                }

                if (!alreadyLoaded)
                {
                    Challenge newChallenge = new Challenge(tempData.getID(), tempData.challengerID, tempData.getChallengeeID(), tempData.challengeGame, tempData.challengeScore, tempData.challengeDate);
                    newChallenge.score_completed = tempData.getCompletedScore();
                    newChallenge.completed = tempData.getCompleted();
                    newChallenge.seen = tempData.getSeen();
                    newChallenge.myData = tempData;
                    challenges_recieved.Add(tempData.getID(), newChallenge);

                    if (challenge_by_Sender.ContainsKey(newChallenge.challenger_ID) && !challenge_by_Sender[newChallenge.challenger_ID].Contains(newChallenge))
                    {
                        challenge_by_Sender[newChallenge.challenger_ID].Add(newChallenge);
                    }
                    else
                    {
                        List<Challenge> addList = new List<Challenge>();
                        addList.Add(newChallenge);
                        challenge_by_Sender.Add(newChallenge.challenger_ID, addList);
                    }

                    if (challenge_by_Recipient.ContainsKey(newChallenge.challengee_ID) && !challenge_by_Recipient[newChallenge.challengee_ID].Contains(newChallenge))
                    {
                        challenge_by_Recipient[newChallenge.challengee_ID].Add(newChallenge);
                    }
                    else
                    {
                        List<Challenge> addList = new List<Challenge>();
                        addList.Add(newChallenge);
                        challenge_by_Recipient.Add(newChallenge.challengee_ID, addList);
                    }
                }
            }
        }
    }

    //Save Modifiers
    private void Save_AddChallenge(Challenge newChallenge)
    {
        //Add To Gobal Index
        Dictionary<string, Challenge> addSearchSpace;
        if (newChallenge.challenger_ID.Equals(FSSave.Data.account.xmppNode))
        {
            Debug.Log("Adding Sent Challnege to " + newChallenge.challengee_ID);
            addSearchSpace = challenges_sent; //We are the sender
        }
        else
        {
            Debug.Log("Adding Recived Challenge from " + newChallenge.challenger_ID);
            addSearchSpace = challenges_recieved; //We are the reciever
        }

        // Dictionary.Add throws on an ID that is already present. The download handlers call this
        // only after FindChallengeByID_* has returned null.
        addSearchSpace.Add(newChallenge.ID, newChallenge);

        //Add To Dictianory By Sender
        if (challenge_by_Sender.ContainsKey(newChallenge.challenger_ID) && !challenge_by_Sender[newChallenge.challenger_ID].Contains(newChallenge))
        {
            challenge_by_Sender[newChallenge.challenger_ID].Add(newChallenge);
        }
        else
        {
            List<Challenge> addList = new List<Challenge>();
            addList.Add(newChallenge);
            challenge_by_Sender.Add(newChallenge.challenger_ID, addList);
        }

        //Add To Dictianory By Reciever
        if (challenge_by_Recipient.ContainsKey(newChallenge.challengee_ID) && !challenge_by_Recipient[newChallenge.challengee_ID].Contains(newChallenge))
        {
            challenge_by_Recipient[newChallenge.challengee_ID].Add(newChallenge);
        }
        else
        {
            List<Challenge> addList = new List<Challenge>();
            addList.Add(newChallenge);
            challenge_by_Recipient.Add(newChallenge.challengee_ID, addList);
        }

        // The new save record is built from ID, parties, game name, target score and date only.
        // Completion and seen state are not passed.
        FSChallenge newSaveChallenge = new FSChallenge(newChallenge.ID, newChallenge.challenger_ID, newChallenge.challengee_ID, newChallenge.challenge_Name, newChallenge.score_target, newChallenge.challengeDate);
        newChallenge.myData = newSaveChallenge;
        FSSave.AddChallenge(newSaveChallenge);
    }

    /// <summary>
    /// Reverses Save_AddChallenge. Removal from the ID dictionary is by ID; removal from the two
    /// indexes is by object. Index lists are kept even when they become empty.
    /// </summary>
    private void Save_RemoveChallenge(Challenge deadChallenge)
    {
        //Remove From Global Index
        Dictionary<string, Challenge> removeSearchSpace;
        if (deadChallenge.challenger_ID.Equals(FSSave.Data.account.xmppNode))
        {
            removeSearchSpace = challenges_sent; //We are the sender
        }
        else
        {
            removeSearchSpace = challenges_recieved; //We are the reciever
        }

        Challenge removeChallenge;
        // TryGetValue makes a missing ID a no-op instead of an exception.
        removeSearchSpace.TryGetValue(deadChallenge.ID, out removeChallenge);
        if (removeChallenge != null)
        {
            removeSearchSpace.Remove(removeChallenge.ID);
        }

        //Remove From Sender Index
        if (challenge_by_Sender.ContainsKey(deadChallenge.challenger_ID) && challenge_by_Sender[deadChallenge.challenger_ID].Contains(deadChallenge))
        {
            challenge_by_Sender[deadChallenge.challenger_ID].Remove(deadChallenge);
        }

        //Remove From Recipient Index
        if (challenge_by_Recipient.ContainsKey(deadChallenge.challengee_ID) && challenge_by_Recipient[deadChallenge.challengee_ID].Contains(deadChallenge))
        {
            challenge_by_Recipient[deadChallenge.challengee_ID].Remove(deadChallenge);
        }

        // The save record is found through myData, the link set when the challenge was added or
        // loaded.
        FSSave.RemoveChallenge(deadChallenge.myData);
    }

    /// <summary>
	/// Poll for active challenges when the current player is the recipient
	/// </summary>
    private void Poll_ActiveChallenges_Recieved()
    {
        // With no xmppNode there is nothing to poll. No request is sent, so activeRecievedChecked
        // stays false.
        if (FSSave.Data.account.xmppNode == null)
            return;

        WWWForm pollForm = new WWWForm();

        pollForm.AddField("request", "pollnew");
        // The player is identified as challengee here, while the issued polls send challengerId.
        // The server uses that field to choose which side to match.
        pollForm.AddField("challengeeId", FSSave.Data.account.xmppNode);

        StartCoroutine(WebRequest_UNITYWWW(wwwStates.ACTIVE_RECIEVED, pollForm));
    }

    /// <summary>
	/// Poll for completed challenges when the current player is the recipient
	/// </summary>
    private void Poll_CompletedChallenges_Recieved()
    {
        if (FSSave.Data.account.xmppNode == null)
            return;

        WWWForm pollForm = new WWWForm();

        pollForm.AddField("request", "pollcompleted");
        pollForm.AddField("challengeeId", FSSave.Data.account.xmppNode);

        StartCoroutine(WebRequest_UNITYWWW(wwwStates.COMPLETED_RECIEVED, pollForm));
    }

    /// <summary>
	/// Poll for all challenges when the current player is the recipient
	/// </summary>
    private void Poll_AllChallenges_Recieved()
    {
        if (FSSave.Data.account.xmppNode == null)
            return;

        WWWForm pollForm = new WWWForm();

        pollForm.AddField("request", "pollall");
        pollForm.AddField("challengeeId", FSSave.Data.account.xmppNode);

        StartCoroutine(WebRequest_UNITYWWW(wwwStates.ALL_RECIEVED, pollForm));
    }

    /// <summary>
	/// Poll the status of our active challenges we are the sender
	/// </summary>
    private void Poll_ActiveChallenges_Issued()
    {
        if (FSSave.Data.account.xmppNode == null)
            return;

        WWWForm pollForm = new WWWForm();

        pollForm.AddField("request", "pollnewme");
        pollForm.AddField("challengerId", FSSave.Data.account.xmppNode);

        StartCoroutine(WebRequest_UNITYWWW(wwwStates.ACTIVE_SENT, pollForm));
    }

    /// <summary>
	/// Poll the status of our complted challenges we are the sender
	/// </summary>
    private void Poll_CompletedChallenges_Issued()
    {
        if (FSSave.Data.account.xmppNode == null)
            return;

        {
            WWWForm pollForm = new WWWForm();

            pollForm.AddField("request", "pollcompletedme");
            pollForm.AddField("challengerId", FSSave.Data.account.xmppNode);

            StartCoroutine(WebRequest_UNITYWWW(wwwStates.COMPLETED_SENT, pollForm));
        }
    }

    /// <summary>
	/// Poll for all challenges we sent, unused
	/// </summary>
    private void Poll_AllChallenges_Issued()
    {
        if (FSSave.Data.account.xmppNode == null)
            return;

        WWWForm pollForm = new WWWForm();

        pollForm.AddField("request", "pollallme");
        pollForm.AddField("challengerId", FSSave.Data.account.xmppNode);

        StartCoroutine(WebRequest_UNITYWWW(wwwStates.ALL_SENT, pollForm));
    }

    /// <summary>
	/// Sends the completion of the challenge to the server, takes in specific challenge information from localSave
	/// In form messages return 1 on success, 0 on failure.
	/// </summary>
	/// <param name="completedChallenge">Completed challenge.</param>
    private void SendChallengeCompletion(Challenge completedChallenge)
    {
        WWWForm pollForm = new WWWForm();

        pollForm.AddField("request", "completed");
        pollForm.AddField("id", completedChallenge.ID);
        pollForm.AddField("completedScore", completedChallenge.score_completed);

        StartCoroutine(WebRequest_UNITYWWW(wwwStates.COMPLETE_CHALLENGE, pollForm));
    }

    /// <summary>
	/// Tells the server that a completed challenge has been seen and queues it for removal from localSave.
	/// In form messages return 1 on success, 0 on failure.
	/// </summary>
	/// <param name="seenChallenge">Seen challenge.</param>
    private void SendChallengeCompletionSeen(Challenge seenChallenge)
    {
        // This list holds the challenges whose "seen" request is still waiting for its "1" reply.
        // The request carries its own challenge, so each reply removes the challenge it was sent for.
        if (challenges_CompletedPendingSeen == null)
            challenges_CompletedPendingSeen = new List<Challenge>();

        challenges_CompletedPendingSeen.Add(seenChallenge);

        WWWForm pollForm = new WWWForm();

        pollForm.AddField("request", "seen");
        pollForm.AddField("id", seenChallenge.ID);

        // The challenge is passed as the coroutine's third argument, so the reply handler knows
        // which challenge to remove.
        StartCoroutine(WebRequest_UNITYWWW(wwwStates.SEEN_CHALLENGE, pollForm, seenChallenge));
    }

    /// <summary>
	/// Sends the challenge from the current player to the target, in form messages return 1 on success, 0 on failure.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="challengeGame">Challenge game.</param>
	/// <param name="targetScore">Target score.</param>
    private void SendChallenge(FSAccount target, string challengeGame, int targetScore)
    {
        GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.CHALLENGES, "SENT CHALLENGE", challengeGame, targetScore);
        WWWForm challengeForm = new WWWForm();

        challengeForm.AddField("request", "send");
        challengeForm.AddField("challengerId", FSSave.Data.account.xmppNode);
        challengeForm.AddField("challengeeId", target.xmppNode);
        challengeForm.AddField("challengeeName", FSSave.Data.FindByChatID(target.xmppNode).name);
        challengeForm.AddField("challengerName", FSSave.Data.account.name);
        challengeForm.AddField("game", challengeGame);
        challengeForm.AddField("targetScore", targetScore);

        StartCoroutine(WebRequest_UNITYWWW(wwwStates.NEW_CHALLENGE, challengeForm));
    }

    /// <summary>
    /// Shared path for every POST. It adds the key, waits for the reply, stops on a transport
    /// error, and otherwise routes the reply text by wwwState. seenChallenge is used only by the
    /// SEEN_CHALLENGE case.
    /// </summary>
    private IEnumerator WebRequest_UNITYWWW(wwwStates wwwState, WWWForm formData, Challenge seenChallenge = null)
    {
        Debug.Log("Manager_Challenge: WebRequest -" + wwwState);

        //Add Authentication
        formData.AddField("key", "YOUR_CHALLENGE_SERVER_KEY");

        // Passing a WWWForm makes WWW send a POST to the challenge server URL.
        WWW request = new WWW(challengerServerURL, formData);
        request.threadPriority = ThreadPriority.High;

        Debug.Log("Manager_Challenge: WebRequest - " + wwwState + ": Starting Download");

        while (!request.isDone)
        {
            // Yielding the WWW object suspends the coroutine until the download finishes, so this
            // loop usually runs only once.
            yield return request;
            Debug.Log("Manager_Challenge: Downloading... " + wwwState + " " + request.progress * 100);
        }

        Debug.Log("Manager_Challenge: WebRequest - " + wwwState + ": Download Complete");

        // On a transport error the response is only logged and no handler runs. The matching
        // ...Checked flag stays unchanged, and for SEEN_CHALLENGE the challenge stays pending.
        if (request.error != null)
        {
            Debug.Log("Manager_Challenges: Error - " + request.error);
            // Logs the STATUS header when the server sent one with the error.
            if (request.responseHeaders.ContainsKey("STATUS"))
            {
                Debug.Log(request.responseHeaders["STATUS"]);
            }
            yield break;
        }


        // For send, complete and seen requests, a "1" reply starts the follow-up step. Any other
        // text, such as "0", is dropped silently.
        switch (wwwState)
        {
            case wwwStates.ACTIVE_RECIEVED:
                OnDownload_RecievedChallenges_Active(request.text);
                break;
            case wwwStates.ACTIVE_SENT:
                Debug.Log("Manager_Challenges: " + wwwState + " OnDownload_SentChallenges_Active - " + request.text);
                OnDownload_SentChallenges_Active(request.text);
                break;
            case wwwStates.ALL_RECIEVED:
                break;
            case wwwStates.ALL_SENT:
                break;
            case wwwStates.COMPLETE_CHALLENGE:
                // Re-polls received challenges so that the handler drops the challenge now marked
                // as completed.
                if (request.text.Equals("1"))
                {
                    Poll_ActiveChallenges_Recieved();
                }
                break;
            case wwwStates.COMPLETED_RECIEVED:
                break;
            case wwwStates.COMPLETED_SENT:
                Debug.Log("Manager_Challenges: " + wwwState + " OnDownload_SentChallenges_Completed - " + request.text);

                OnDownload_SentChallenges_Completed(request.text);
                break;
            case wwwStates.NEW_CHALLENGE:
                // Polls issued challenges so the new challenge is added to challenges_sent from
                // the server's list.
                if (request.text.Equals("1"))
                {
                    Poll_ActiveChallenges_Issued();
                }
                break;
            case wwwStates.SEEN_CHALLENGE:
                if (request.text.Equals("1"))
                {
                    OnDownload_CompletedChallengeSeen(seenChallenge);
                }
                break;
        }
    }

    /// <summary>
    /// Records are separated by ';' and fields by ','. Each record must have exactly 9 fields for
    /// the Challenge(string[]) constructor. One bad record rejects the whole batch, and an empty
    /// array is returned, never null. Example: a trailing ';' leaves an empty last segment with 1
    /// field, so that batch is rejected as well.
    /// </summary>
    private Challenge[] ParseDataToChallenge(string rawData)
    {
        string[] rawSplit = rawData.Split(';');

        Challenge[] ret = new Challenge[rawSplit.Length];

        for (int i = 0; i < rawSplit.Length; ++i)
        {

            string[] split = rawSplit[i].Split(',');

            if (split.Length != 9)
            {
                Debug.Log("Manager_Challenges: ERROR - Recieved challenge data improperly formatted");
                Debug.Log(rawData);
                return new Challenge[0];
            }

            ret[i] = new Challenge(split);
        }

        return ret;
    }

    /// <summary>
    /// The server's list is the full set of pending challenges for the player as challengee. An
    /// empty reply or "0" means none are pending. Otherwise unknown IDs are added and shown, and
    /// any stored received challenge that is absent from the list, or already completed locally, is
    /// removed.
    /// </summary>
    private void OnDownload_RecievedChallenges_Active(string rawData)
    {
        if (rawData.Length == 0 || rawData.Equals("0"))
        {
            //Delete All Pending Challenges
            if (challenges_recieved != null && challenges_recieved.Count > 0)
            {
                foreach (string key in challenges_recieved.Keys)
                {
                    // Removes the save records by ID before the in-memory dictionary is cleared.
                    FSSave.RemoveChallenge(key);
                }

                challenges_recieved.Clear();

                // Only the recipient list under the player's own ID is emptied. That list holds
                // every received challenge.
                if (challenge_by_Recipient.ContainsKey(FSSave.Data.account.xmppNode))
                    challenge_by_Recipient[FSSave.Data.account.xmppNode].Clear();

                FSSave.Save();
            }
            activeRecievedChecked = true;
            return;
        }

        Challenge[] newChallenges = ParseDataToChallenge(rawData);
        // A reply that failed to parse leaves local state and activeRecievedChecked unchanged, so
        // ServerChecked stays false until a later poll succeeds.
        if (newChallenges == null || newChallenges.Length == 0)
        {
            return;
        }

        System.Collections.Generic.List<Challenge> popupChallenges = new System.Collections.Generic.List<Challenge>();

        //Load Data into Localsave
        foreach (Challenge tempChallenge in newChallenges)
        {
            // Only IDs not yet stored are added and offered as popups. Challenges already stored
            // keep their local state.
            Challenge existingChallenge = FindChallengeByID_Recieved(tempChallenge.ID);
            if (existingChallenge == null)
            {
                popupChallenges.Add(tempChallenge);
                Save_AddChallenge(tempChallenge);
            }
        }

        //Remove Data which is outdated from LocalSave
        System.Collections.Generic.List<Challenge> deadChallenges = new List<Challenge>();

        foreach (string key in challenges_recieved.Keys)
        {
            Challenge existingChallenge = challenges_recieved[key];
            bool isDead = true;
            // A challenge stays only if the server listed its ID and it is not completed locally.
            // Example: local A (completed) and B, server list A and C. C is added, A goes because
            // it is completed, B goes because it is absent.
            foreach (Challenge tempChallenge in newChallenges)
            {
                if (existingChallenge.ID.Equals(tempChallenge.ID) && !existingChallenge.completed)
                {
                    isDead = false;
                }
            }

            if (isDead)
            {
                deadChallenges.Add(existingChallenge);
            }
        }

        if (deadChallenges.Count > 0)
        {
            // Removal waits until after the loop, because changing challenges_recieved while its
            // Keys are being enumerated would throw InvalidOperationException.
            foreach (Challenge tempChallenge in deadChallenges)
            {
                Save_RemoveChallenge(tempChallenge);
                challenges_recieved.Remove(tempChallenge.ID);
            }

            FSSave.Save();
        }


        // Only the first new challenge is passed to the challenge menu. Setup relies on the first
        // UI element of that type being a MenuChallenge.
        if (popupChallenges.Count > 0)
        {
            UI_Element[] menu_Challenges = Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_CHALLENGE);

            if (menu_Challenges != null)
            {
                Manager_UI.EnableUIElement(UI_Element.UI_ElementTypes.MENU_CHALLENGE);
                ((MenuChallenge)menu_Challenges[0]).Setup(popupChallenges[0]);
            }
        }

        activeRecievedChecked = true;
    }

    /// <summary>
    /// Mirrors the received handler for challenges the player issued. A stored sent challenge is
    /// removed only when its ID is missing from the server's list; its completed state plays no
    /// part.
    /// </summary>
    private void OnDownload_SentChallenges_Active(string rawData)
    {
        Debug.Log("Manager_Challenges: OnDownload_SentChallenges_Active");

        if (rawData.Length == 0 || rawData.Equals("0"))
        {
            //Delete All Pending Challenges
            if (challenges_sent != null && challenges_sent.Count > 0)
            {
                foreach (string key in challenges_sent.Keys)
                {
                    FSSave.RemoveChallenge(key);
                    // Also removes each challenge from its challengee's recipient list, which must
                    // exist for every stored sent challenge.
                    challenge_by_Recipient[challenges_sent[key].challengee_ID].Remove(challenges_sent[key]);
                }
            }

            // Runs even when the dictionary was already empty, so challenges_sent must not be null
            // here.
            challenges_sent.Clear();

            if (challenge_by_Sender.ContainsKey(FSSave.Data.account.xmppNode))
                challenge_by_Sender[FSSave.Data.account.xmppNode].Clear();
            FSSave.Save();

            activeSentChecked = true;
            return;
        }

        Challenge[] newChallenges = ParseDataToChallenge(rawData);
        // A parse failure leaves activeSentChecked false and skips the save.
        if (newChallenges.Length == 0)
        {
            return;
        }

        System.Collections.Generic.List<Challenge> popupChallenges = new System.Collections.Generic.List<Challenge>();

        //Load Data into Localsave - there shouldn't be any
        foreach (Challenge tempChallenge in newChallenges)
        {
            Challenge existingChallenge = FindChallengeByID_Sent(tempChallenge.ID);
            if (existingChallenge == null)
            {
                popupChallenges.Add(tempChallenge);
                Save_AddChallenge(tempChallenge);
            }
        }

        //Remove Data which is outdated from LocalSave
        System.Collections.Generic.List<Challenge> deadChallenges = new List<Challenge>();
        // Indexing the server's IDs gives constant-time membership checks. Dictionary.Add throws
        // if the server repeats an ID within one reply.
        System.Collections.Generic.Dictionary<string, Challenge> indexedChallenges = new System.Collections.Generic.Dictionary<string, Challenge>();
        for (int i = 0; i < newChallenges.Length; ++i)
        {
            indexedChallenges.Add(newChallenges[i].ID, newChallenges[i]);
        }

        foreach (string key in challenges_sent.Keys)
        {
            Challenge existingChallenge = challenges_sent[key];
            bool isDead = false;
            if (!indexedChallenges.ContainsKey(key))
            {
                isDead = true;
            }

            if (isDead)
            {
                deadChallenges.Add(existingChallenge);
            }
        }

        if (deadChallenges.Count > 0)
        {
            foreach (Challenge tempChallenge in deadChallenges)
            {
                Save_RemoveChallenge(tempChallenge);
                challenges_sent.Remove(tempChallenge.ID);
            }
        }

        // Unlike the received handler, this saves after every successfully parsed reply, even when
        // nothing changed.
        FSSave.Save();

        activeSentChecked = true;
    }

    /// <summary>
    /// Handles completed results of the player's challenges. IDs that are not stored locally are
    /// confirmed as seen at once. Stored ones take the server's values, and every result is shown
    /// in a dialog and then confirmed as seen. An empty reply, "0" or a parse failure still counts
    /// as checked.
    /// </summary>
    private void OnDownload_SentChallenges_Completed(string rawData)
    {
        Debug.Log("Manager_Challenges: OnDownload_SentChallenges_Completed");

        if (rawData.Length == 0 || rawData.Equals("0"))
        {
            activeCompletedChecked = true;
            return;
        }

        Challenge[] newChallenges = ParseDataToChallenge(rawData);
        if (newChallenges.Length == 0)
        {
            activeCompletedChecked = true;
            return;
        }

        foreach (Challenge tempChallenge in newChallenges)
        {
            Challenge issuedChallenge = FindChallengeByID_Sent(tempChallenge.ID);
            if (issuedChallenge == null)
            {
                SendChallengeCompletionSeen(tempChallenge);
                continue;
            }
            else
            {
                // CopyValues moves the server's data onto the stored object, so references
                // elsewhere stay valid.
                issuedChallenge.CopyValues(tempChallenge);
            }
        }

        FSSave.Save();

        if (newChallenges.Length != 0)
        {
            foreach (Challenge tempChallenge in newChallenges)
            {
                // The comparison is strict. For example, target 20 and completed 18 gives the
                // "failed" text, while 20 and 20 gives "met". With no uiManager no dialog appears,
                // but the seen request below is still sent.
                if (Manager_Game.uiManager != null && tempChallenge.score_target > tempChallenge.score_completed)
                {
                    // Replace turns underscores in the game name into spaces for display, for
                    // example "A_B" becomes "A B".
                    Manager_Game.uiManager.DisplayDialog("Challenges", FSSave.Data.FindByChatID(tempChallenge.challengee_ID).name + " has failed to complete your challenge in " + tempChallenge.challenge_Name.Replace('_', ' ') + " with a score of " + tempChallenge.score_completed + ". You scored " + tempChallenge.score_target + ".", null, "OK");
                }
                else if (Manager_Game.uiManager != null)
                {
                    Manager_Game.uiManager.DisplayDialog("Challenges", FSSave.Data.FindByChatID(tempChallenge.challengee_ID).name + " has met your challenge in " + tempChallenge.challenge_Name.Replace('_', ' ') + " with a score of " + tempChallenge.score_completed + ". You scored " + tempChallenge.score_target + ".", null, "OK");
                }

                // Every completed challenge gets a seen request, including the unknown ones
                // already sent above. An unknown ID is therefore sent twice, and each reply
                // removes only its own entry from challenges_CompletedPendingSeen.
                SendChallengeCompletionSeen(tempChallenge);
            }

            activeCompletedChecked = true;
        }
    }

    /// <summary>
    /// Removes the challenge whose "seen" request was answered. The reply carries no challenge ID,
    /// so the request passes its own challenge here; a failed or non-"1" reply removes nothing.
    /// </summary>
    private void OnDownload_CompletedChallengeSeen(Challenge seenChallenge)
    {
        // The stored challenge, not the parsed copy that was queued, is what the indexes hold.
        Save_RemoveChallenge(FindChallengeByID_Sent(seenChallenge.ID) ?? seenChallenge);
        // Removes by reference the exact object that was queued and carried by the request.
        challenges_CompletedPendingSeen.Remove(seenChallenge);
    }

    /// <summary>
    /// The pingInProgress guard means repeated calls from CheckServer start only one ping at a
    /// time.
    /// </summary>
    public void PingChallengeServer()
    {
        if (pingInProgress)
        {
            return;
        }

        pingInProgress = true;
        StartCoroutine(PingFunction());
    }

    /// <summary>
    /// Sends a GET to the server's status URL. Success or failure, pingedServer ends up true, so
    /// later CheckServer calls go on to polling either way; a failure also shows an error
    /// notification.
    /// </summary>
    System.Collections.IEnumerator PingFunction()
    {
        string url = Manager_Game.URL_challengeServer + "status";
        if (FSSave.Data == null || FSSave.Data.account == null || FSSave.Data.account.xmppNode == null)
        {
            // Without an account there is nothing to ping. pingedServer stays false, so the next
            // CheckServer tries the ping again.
            pingInProgress = false;
            yield break;
        }

        Debug.Log("Manager_Challenges: Starting Ping - " + url);
        WWW ping;

        ping = new WWW(url);

        // Yielding the WWW object waits until the GET completes before error and text are read.
        yield return ping;

        Debug.Log("Complete");

        if (System.String.IsNullOrEmpty(ping.error))
        {
            Debug.Log(ping.text);
        }
        else
        {
            MainMenu_NotificationBar.DisplayNotification_Error("Error: Unable to contact Basketball Dreams servers. Please Try Again Later. " + ping.error);

        }

        pingInProgress = false;
        pingedServer = true;
    }

    public void OnChallenge_Recieve()
    {
        OnChallenge_Recieve(lastChallengeSender, lastChallengeInfo);
    }
    
    public void OnChallenge_Recieve(string sender, string info)
    {
    }

    /// <summary>
    /// Appends a fixed record straight to the save data and writes it, without touching the
    /// in-memory dictionaries. Its challengerID is not the player's xmppNode, so a later
    /// LoadChallengesFromSaveFile files it as received.
    /// </summary>
    public static void Test_IssueChallenge()
    {
        Debug.Log("Manager_Challenges: Test_IssueChallenge");

        FSChallenge challenge = new FSChallenge();

        challenge.challengeDate = System.DateTime.Now;

        challenge.challengeGame = "TEST GAME";

        challenge.challengeMisc = "TEST MISC";

        challenge.challengerID = "TEST ID";

        challenge.challengeScore = 0;

        FSSave.Data.challenges.Add(challenge);

        FSSave.Save();
    }
}
