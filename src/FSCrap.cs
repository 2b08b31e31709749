/*
 * Two shapes of the same game state. FSData is the working form, with growable ArrayLists and
 * DateTime properties. FSCrap is a flat form with typed arrays. ConvertToCrap casts each list
 * element into a new typed array and writes session dates as UTC. The static ConvertFromCrap fills
 * fresh ArrayLists from those arrays. FSData also finds friends by chat ID and widens an old
 * three-entry levelFirstSeen array to four entries.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class FSCrap
{
    public string gameId = string.Empty;
    /// <summary>
    /// The field initializer reads Manager_Game.version at construction; the object initializer in
    /// ConvertToCrap then overwrites it with FSData's versionID.
    /// </summary>
    public float versionID = Manager_Game.version;
    public string selectedBall = string.Empty;
    public string xmppPassword = string.Empty;
    public FSAccount account = new FSAccount();
    /// <summary>
    /// One flag per level index, 0 to 3, which is the layout getLevelFirstSeen expects.
    /// </summary>
    public bool[] levelFirstSeen = new bool[4];
    public FSCoach coach = new FSCoach();
	public bool[] miniGamesAvailable = new bool[30]; 
    //Just ints
    public int tutorialComplete, buildingCount, houseCount, missionCount, missionLevel, simGamesPlayed, levelReached, playsUnlocked;
    //Arrays
    public FSPlayer[] players;
    /// <summary>
    /// Typed arrays that ConvertToCrap fills in the same order as FSData's ArrayLists.
    /// </summary>
    public FSMission[] missions;
    public FSBuilding[] buildings;
    public int[] seenBuildings;
    public int[] unlockedBuildings;
    public string[] courtParts;
    public string[] seenParts;
    //Dictionaries
    public Dictionary<string, string> streetBank;
    /// <summary>
    /// Both conversions hand over these dictionaries by reference, so an edit made after conversion
    /// shows in both objects.
    /// </summary>
    public Dictionary<string, string> hsBank;
    public Dictionary<string, string> collegeBank;
    public Dictionary<string, string> proBank;
    //Challenges
    public FSChallenge[] challenges;
    //Trophies
    public string[] unlockedTrophies;

    /// <summary>
    /// ConvertToCrap writes these as UTC; ConvertFromCrap turns them back through
    /// FSUtility.ConvertToLocalTime.
    /// </summary>
    public DateTime lastSession;
    public DateTime lastRewardSession;
    public int playStreak;
}

/// <summary>
/// Runtime form of the game state that the rest of the game reads and edits.
/// </summary>
public class FSData
{
    public string gameId = string.Empty;
    public float versionID = Manager_Game.version;
    public string selectedBall = string.Empty;
    public string xmppPassword = string.Empty;
    public FSAccount account = new FSAccount();
    public bool[] levelFirstSeen = new bool[4];
    public FSCoach coach = new FSCoach();
    /// <summary>
    /// These lists are untyped, but ConvertToCrap casts every element, so each list must hold only
    /// its matching type or the conversion throws InvalidCastException.
    /// </summary>
    public ArrayList players = new ArrayList();
    public ArrayList missions = new ArrayList();
    public ArrayList buildings = new ArrayList();
    public ArrayList seenBuildings = new ArrayList();
    public ArrayList unlockedBuildings = new ArrayList();
    public ArrayList courtParts = new ArrayList();
    public ArrayList seenParts = new ArrayList();
    public Dictionary<string, string> streetBank = new Dictionary<string, string>();
    public Dictionary<string, string> hsBank = new Dictionary<string, string>();
    public Dictionary<string, string> collegeBank = new Dictionary<string, string>();
    public Dictionary<string, string> proBank = new Dictionary<string, string>();
	public bool[] miniGamesAvailable = new bool[30]; 
    public ArrayList challenges = new ArrayList();
    public ArrayList unlockedTrophies = new ArrayList();

    public int tutorialComplete, buildingCount, houseCount, missionCount, missionLevel, simGamesPlayed, levelReached, playsUnlocked;
    /// <summary>
    /// These string fields are separate from the LastSession and LastRewardSession properties.
    /// ConvertToCrap and ConvertFromCrap use only the properties, which hold the saved dates.
    /// </summary>
    public string lastSession, lastRewardSession;
    public int playStreak;
    private DateTime lastSession_Value, lastRewardSession_Value;

    /// <summary>
    /// Plain wrappers with no time zone handling; the UTC and local conversions happen only in
    /// ConvertToCrap and ConvertFromCrap.
    /// </summary>
    public DateTime LastSession {
        get {
            return this.lastSession_Value;
        }
        set {
            this.lastSession_Value = value;
        }
    }

    public DateTime LastRewardSession {
        get {
            return this.lastRewardSession_Value;
        }
        set {
            this.lastRewardSession_Value = value;
        }
    }

    /// <summary>
    /// Walks account.friends in order and returns the first friend whose xmppNode equals ID or
    /// appears inside it. Example: ID "bob@host/res" matches node "bob". Returns null when no
    /// friend matches, and the first match in list order wins.
    /// </summary>
    public FSAccount FindByChatID(string ID) {
        foreach (FSAccount f in account.friends) {
            if (f.xmppNode.Equals(ID)) return f;
            if (ID.Contains(f.xmppNode)) return f;
        }
        return null;
    }

    /// <summary>
    /// Lists become new arrays, but account, coach, levelFirstSeen, miniGamesAvailable and the bank
    /// dictionaries stay the same objects in both. ToUniversalTime converts Local and Unspecified
    /// dates and leaves Utc dates unchanged.
    /// </summary>
    public FSCrap ConvertToCrap() {
        return new FSCrap() {
            account = account,
            buildingCount = buildingCount,
            buildings = ParseArrayListtoBuilding(buildings),
            coach = coach,
            gameId = gameId,
            houseCount = houseCount,
            levelFirstSeen = levelFirstSeen,
            levelReached = levelReached,
            miniGamesAvailable = miniGamesAvailable,
            missionCount = missionCount,
            missionLevel = missionLevel,
            missions = ParseArrayListtoMission(missions),
            players = ParseArrayListtoPlayer(players),
            playsUnlocked = playsUnlocked,
            xmppPassword = xmppPassword,
            seenParts = ParseArrayListtoString(seenParts),
            courtParts = ParseArrayListtoString(courtParts),
            streetBank = streetBank,
            hsBank = hsBank,
            collegeBank = collegeBank,
            proBank = proBank,
            unlockedBuildings = ParseArrayListtoInt(unlockedBuildings),
            seenBuildings = ParseArrayListtoInt(seenBuildings),
            selectedBall = selectedBall,
            simGamesPlayed = simGamesPlayed,
            tutorialComplete = tutorialComplete,
            versionID = versionID,
            challenges = ParseArrayListtoChallenge(challenges),
            unlockedTrophies = ParseArrayListtoString(unlockedTrophies),
            lastSession = LastSession.ToUniversalTime(),
            lastRewardSession = LastRewardSession.ToUniversalTime(),
            playStreak = playStreak
        };
    }

    /// <summary>
    /// Each helper copies by index into a List and returns its array, keeping the order; an empty
    /// list gives an empty array.
    /// </summary>
    private FSBuilding[] ParseArrayListtoBuilding(ArrayList list){
        List<FSBuilding> returnList = new List<FSBuilding>();
		for(int i = 0; i < list.Count; i++){
			returnList.Add((FSBuilding)list[i]);
		}
		return returnList.ToArray();	
	}
	private FSMission[] ParseArrayListtoMission(ArrayList list){
        List<FSMission> returnList = new List<FSMission>();
		for(int i = 0; i < list.Count; i++){
			returnList.Add((FSMission)list[i]);
		}
		return returnList.ToArray();	
	}
	private FSPlayer[] ParseArrayListtoPlayer(ArrayList list){
        List<FSPlayer> returnList = new List<FSPlayer>();
		for(int i = 0; i < list.Count; i++){
			returnList.Add((FSPlayer)list[i]);
		}
		return returnList.ToArray();	
	}
    private FSChallenge[] ParseArrayListtoChallenge(ArrayList list) {
        List<FSChallenge> returnList = new List<FSChallenge>();
        for (int i = 0; i < list.Count; i++) {
            returnList.Add((FSChallenge)list[i]);
        }
        return returnList.ToArray();
    }
    /// <summary>
    /// Each element is unboxed with (int), so only boxed ints pass; a boxed long or a string throws
    /// InvalidCastException.
    /// </summary>
    private int[] ParseArrayListtoInt(ArrayList list) {
        List<int> returnList = new List<int>();
        for (int i = 0; i < list.Count; i++) {
            returnList.Add((int)list[i]);
        }
        return returnList.ToArray();
    }
    /// <summary>
    /// Elements go through ToString, so a non-string entry is saved as its text, and a null entry
    /// throws.
    /// </summary>
    private string[] ParseArrayListtoString(ArrayList list) {
        List<string> returnList = new List<string>();
        for (int i = 0; i < list.Count; i++) {
            returnList.Add(list[i].ToString());
        }
        return returnList.ToArray();
    }
    /// <summary>
    /// The inverse of ConvertToCrap: references are shared, arrays become ArrayLists, and the saved
    /// UTC session dates are read back as local time.
    /// </summary>
    public static FSData ConvertFromCrap(FSCrap crap){
        // Scalars and shared objects go in the initializer. The ArrayLists start empty from
        // FSData's field initializers and are filled below.
        FSData data = new FSData() {
            account = crap.account,
            buildingCount = crap.buildingCount,
            coach = crap.coach,
            gameId = crap.gameId,
            houseCount = crap.houseCount,
            levelFirstSeen = crap.levelFirstSeen,
            levelReached = crap.levelReached,
            miniGamesAvailable = crap.miniGamesAvailable,
            missionCount = crap.missionCount,
            missionLevel = crap.missionLevel,
            playsUnlocked = crap.playsUnlocked,
            xmppPassword = crap.xmppPassword,
            streetBank = crap.streetBank,
            hsBank = crap.hsBank,
            collegeBank = crap.collegeBank,
            proBank = crap.proBank,
            selectedBall = crap.selectedBall,
            simGamesPlayed = crap.simGamesPlayed,
            tutorialComplete = crap.tutorialComplete,
            versionID = crap.versionID,
            LastSession = FSUtility.ConvertToLocalTime(crap.lastSession),
            LastRewardSession = FSUtility.ConvertToLocalTime(crap.lastRewardSession),
            playStreak = crap.playStreak
        };
        // AddRange throws ArgumentNullException on a null array, so every array in crap must be
        // set, even if it is empty.
        data.buildings.AddRange(crap.buildings);
        data.missions.AddRange(crap.missions);
        data.players.AddRange(crap.players);
        data.seenParts.AddRange(crap.seenParts);
        data.courtParts.AddRange(crap.courtParts);
        data.unlockedBuildings.AddRange(crap.unlockedBuildings);
        data.seenBuildings.AddRange(crap.seenBuildings);
        data.challenges.AddRange(crap.challenges);
        data.unlockedTrophies.AddRange(crap.unlockedTrophies);
        return data;
    }
	/// <summary>
	/// Migrates the array in place before reading it. A length-3 array is widened to 4 with index 3
	/// set to false. Example: {true,false,true} with level 3 becomes {true,false,true,false} and
	/// returns false. A length-0 array becomes four false flags and returns false. Any other length
	/// is indexed directly, so a level outside its range throws.
	/// </summary>
	public bool getLevelFirstSeen(int level){
		if(this.levelFirstSeen.Length == 3){
            bool[] widened = new bool[4];
            widened[0] = this.levelFirstSeen[0];
            widened[1] = this.levelFirstSeen[1];
            widened[2] = this.levelFirstSeen[2];
			widened[3] = false;
            this.levelFirstSeen = widened;
			return this.levelFirstSeen[level];
        }else if(this.levelFirstSeen.Length == 0){
			this.levelFirstSeen = new bool[4];
			return false;
		}else{
            return this.levelFirstSeen[level];
        }
	}	
    private int BooltoInt(bool boolean){
		if(boolean)
			return 1;
		return 0;
	}
	/// <summary>
	/// Only exactly 1 maps to true; 0, 2 and -1 all give false.
	/// </summary>
	private bool InttoBool(int integer){
		if(integer == 1)
			return true;
		return false;
	}
}
