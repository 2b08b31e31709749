using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// The save game. Data is the live FSData; Save writes it as JSON (its FSCrap form) to a local file
/// in the persistent data path and Load reads it back. The local file stands for the save server.
/// </summary>
public static class FSSave {

	public static FSData Data;

	static string FilePath {
		get { return Path.Combine(Application.persistentDataPath, "savefile.json"); }
	}

	#region Save and Load

	public static void Save(){
		SaveLocal();
	}

	public static void SaveLocal(){
		File.WriteAllText(FilePath, JsonMapper.ToJson(Data.ConvertToCrap()));
	}

	/// <summary>
	/// Reads the local save into Data. Without a save file Data is kept, or a new FSData is made.
	/// The save is then ready, so the save server counts as registered with Manager_Game.
	/// </summary>
	public static void Load(){
		if(File.Exists(FilePath)){
			Data = FSData.ConvertFromCrap(JsonMapper.ToObject<FSCrap>(File.ReadAllText(FilePath)));
		}else if(Data == null){
			Data = new FSData();
		}
		Manager_Game.RegisterManager(Manager_Game.ManagerType.SERVER, null);
	}

	public static void ClearLocal(){
		File.Delete(FilePath);
	}

	#endregion

	#region Coach and progress

	public static FSCoach GetCoach(){
		return Data.coach;
	}

	/// <summary>
	/// Fans, coins and cash, in the order of the stat strip.
	/// </summary>
	public static int[] GetCoachValues(){
		return new int[]{ Data.coach.GetFans(), Data.coach.GetCoins(), Data.coach.GetCash() };
	}

	public static void SpendCash(int amount){
		Data.coach.SpendCash(amount);
	}

	public static void SpendCoins(int amount){
		Data.coach.SpendCoins(amount);
	}

	public static int GetLevelReached(){
		return Data.levelReached;
	}

	public static void SetLevelReached(int level){
		Data.levelReached = level;
	}

	public static void UnlockTrophy(string id){
		if(!Data.unlockedTrophies.Contains(id)){
			Data.unlockedTrophies.Add(id);
		}
	}

	public static void SetUnlockedMinigame(Minigame game, bool unlocked){
		Data.miniGamesAvailable[(int)game.minigameType] = unlocked;
	}

	/// <summary>
	/// Owned plays are the bits of playsUnlocked, one per play id.
	/// </summary>
	public static bool GetPlay(int playId){
		return (Data.playsUnlocked & (1 << playId)) != 0;
	}

	public static void SetPlay(int playId){
		Data.playsUnlocked |= 1 << playId;
	}

	#endregion

	#region Missions

	public static ArrayList GetMissions(){
		return Data.missions;
	}

	/// <summary>
	/// The saved record of a mission, or null when it has none.
	/// </summary>
	public static FSMission GetMission(int id){
		foreach(FSMission m in Data.missions){
			if(m.missionID == id){
				return m;
			}
		}
		return null;
	}

	/// <summary>
	/// A record with the same mission id is replaced.
	/// </summary>
	public static void AddMission(FSMission m){
		for(int i = 0; i < Data.missions.Count; i++){
			if(((FSMission)Data.missions[i]).missionID == m.missionID){
				Data.missions[i] = m;
				return;
			}
		}
		Data.missions.Add(m);
	}

	#endregion

	#region Buildings

	public static int BuildingCount(){
		return Data.buildings.Count;
	}

	public static FSBuilding BuildingAt(int i){
		return (FSBuilding)Data.buildings[i];
	}

	/// <summary>
	/// The building saved on a placement, or null when the placement is empty.
	/// </summary>
	public static FSBuilding GetBuilding(int placementID){
		foreach(FSBuilding b in Data.buildings){
			if(b.placementID == placementID){
				return b;
			}
		}
		return null;
	}

	public static void NewBuilding(FSBuilding b){
		Data.buildings.Add(b);
	}

	public static void RemoveBuilding(FSBuilding b){
		RemoveBuildingAt(b.placementID);
	}

	public static void RemoveBuildingAt(int placementID){
		Data.buildings.Remove(GetBuilding(placementID));
	}

	public static bool CheckUnlockedBuilding(int hash){
		return Data.unlockedBuildings.Contains(hash);
	}

	public static void AddUnlockedBuilding(int hash){
		if(!Data.unlockedBuildings.Contains(hash)){
			Data.unlockedBuildings.Add(hash);
		}
	}

	public static bool CheckSeenBuilding(int hash){
		return Data.seenBuildings.Contains(hash);
	}

	public static void AddSeenBuilding(int hash){
		if(!Data.seenBuildings.Contains(hash)){
			Data.seenBuildings.Add(hash);
		}
	}

	#endregion

	#region Court parts

	public static bool DoesOwnPart(string partID){
		return Data.courtParts.Contains(partID);
	}

	public static void NewCourtPart(string partID){
		Data.courtParts.Add(partID);
	}

	/// <summary>
	/// Seen parts are kept by name; hash is the hash of the name.
	/// </summary>
	public static bool CheckSeenPart(int hash){
		foreach(string part in Data.seenParts){
			if(part.StableHashCode() == hash){
				return true;
			}
		}
		return false;
	}

	public static void AddSeenPart(string partName){
		if(!Data.seenParts.Contains(partName)){
			Data.seenParts.Add(partName);
		}
	}

	/// <summary>
	/// The live part bank of a level (0 street, 1 high school, 2 college, 3 pro): part category to
	/// part id.
	/// </summary>
	public static Dictionary<string, string> GetPartBank(int dataID){
		switch(dataID){
		case 0:
			return Data.streetBank;
		case 1:
			return Data.hsBank;
		case 2:
			return Data.collegeBank;
		default:
			return Data.proBank;
		}
	}

	#endregion

	#region Players

	/// <summary>
	/// The saved record of a player, recruited or not, or null when the player is not saved.
	/// </summary>
	public static FSPlayer GetPlayer(int id){
		foreach(FSPlayer p in Data.players){
			if(p.playerID == id){
				return p;
			}
		}
		return null;
	}

	public static ArrayList GetPlayers(){
		return Data.players;
	}

	public static ArrayList GetPlayersInLevel(int level){
		ArrayList list = new ArrayList();
		foreach(FSPlayer p in Data.players){
			if(p.teamLevel == level){
				list.Add(p);
			}
		}
		return list;
	}

	/// <summary>
	/// Every player placed on a team level.
	/// </summary>
	public static FSPlayer[] GetPlayersInLevelArray(){
		return (FSPlayer[])GetRecruitedPlayers().ToArray(typeof(FSPlayer));
	}

	public static ArrayList GetRecruitedPlayers(){
		ArrayList list = new ArrayList();
		foreach(FSPlayer p in Data.players){
			if(p.teamLevel >= 0){
				list.Add(p);
			}
		}
		return list;
	}

	public static ArrayList GetUnrecruitedPlayers(){
		ArrayList list = new ArrayList();
		foreach(FSPlayer p in Data.players){
			if(p.teamLevel < 0){
				list.Add(p);
			}
		}
		return list;
	}

	public static void NewPlayer(FSPlayer p){
		Data.players.Add(p);
	}

	/// <summary>
	/// Replaces the saved record with the same player id.
	/// </summary>
	public static void SetPlayer(FSPlayer p){
		for(int i = 0; i < Data.players.Count; i++){
			if(((FSPlayer)Data.players[i]).playerID == p.playerID){
				Data.players[i] = p;
				return;
			}
		}
		Data.players.Add(p);
	}

	public static void RemovePlayer(FSPlayer p){
		Data.players.Remove(GetPlayer(p.playerID));
	}

	/// <summary>
	/// A player is owned once recruited onto a team level.
	/// </summary>
	public static bool OwnsPlayer(FSPlayer p){
		FSPlayer saved = GetPlayer(p.playerID);
		return saved != null && saved.teamLevel >= 0;
	}

	/// <summary>
	/// One more than the highest saved id, so 0 for the first player.
	/// </summary>
	public static int GeneratePlayerID(){
		int id = 0;
		foreach(FSPlayer p in Data.players){
			if(p.playerID >= id){
				id = p.playerID + 1;
			}
		}
		return id;
	}

	/// <summary>
	/// True when a recruited player is free (not practicing or injured) to play a minigame.
	/// </summary>
	public static bool PlayerAvailableForGame(){
		foreach(FSPlayer p in Data.players){
			if(p.teamLevel >= 0 && p.GetPlayerState() == FSPlayer.playerStates.NORMAL){
				return true;
			}
		}
		return false;
	}

	#endregion

	#region Challenges

	public static void AddChallenge(FSChallenge c){
		Data.challenges.Add(c);
	}

	public static void RemoveChallenge(FSChallenge c){
		Data.challenges.Remove(c);
	}

	public static void RemoveChallenge(string challengeKey){
		for(int i = 0; i < Data.challenges.Count; i++){
			if(((FSChallenge)Data.challenges[i]).getID() == challengeKey){
				Data.challenges.RemoveAt(i);
				return;
			}
		}
	}

	#endregion
}
