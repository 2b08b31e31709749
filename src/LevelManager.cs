/*
 * Holds the per-level configuration array and keeps each level's best shotsMade count in
 * PlayerPrefs under "LevelBest", stored as Base64 of an ASCII JSON integer array. Awake registers
 * the static instance and loads the saved counts into the array, and SaveLevelBest writes them
 * back in the same order. Completion is derived rather than stored: a level counts as complete
 * once shotsMade reaches shotsToWin, and the unlock queries are built on that.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class LevelManager : MonoBehaviour {

	// Gameplay styles - new ones go in the end of the list so as not to screw up saved games
	public enum GameModes {
		Traditional,
		MakeAllShots,
		SplashZone
	};

	// Level info structure
	[System.Serializable]
	public class LevelInfo {
		public int timeLimit;
		public int shotsToWin;
		public float shotTimer;
		public float bonusTime;
		public int awardPoints;
		public int bonusFans;
		public string rewards;
		public Manager_Game.Environment courtType = Manager_Game.Environment.HighSchool;
		public string modeVariant;
		public string tutorial;

		[HideInInspector]
		public int shotsMade = 0;

		public GameModes levelMode = GameModes.Traditional;
		
		public bool levelComplete {
			// With shotsToWin 5, shotsMade 4 is incomplete and 5 is complete; a level with
			// shotsToWin 0 counts as complete even before any shot is made.
			get { return shotsMade >= shotsToWin; }
		}
		public GameModes getLevelMode {
			get { return levelMode; }
		}
	};
		
	
	// Level and point information
	public LevelInfo[] levels;

	// Google Sheets information
	private const string AccessRange = "https://sheets.googleapis.com/v4/spreadsheets/{0}/values/{1}!{2}:{3}?key={4}";

	// instance stuff
	private static LevelManager _instance = null;
	public static LevelManager instance { get { return _instance; }}

	// Instance init
	void Awake() {
		_instance = this;
		LoadLevelBest();
	}

	public bool IsLevelUnlocked(int levelNum) {
		// Level 0 is unlocked unconditionally; any other level unlocks when it or the level before
		// it is complete, so level 3 opens once level 2 is complete.
		return (levelNum == 0 || (levelNum < levels.Length && levels[levelNum].levelComplete) || (levelNum < levels.Length && levels[levelNum - 1].levelComplete));
	}

	public int GetHighestLevelUnlocked(int maxIndex) {
		if (maxIndex >= levels.Length) {
			maxIndex = levels.Length - 1;
		}
		int highest = 0;
		// Returns the highest complete index in 0..maxIndex even if earlier levels are incomplete;
		// it returns 0 both when nothing is complete and when only level 0 is.
		for (int i = 0; i <= maxIndex; i++) {
			if (levels[i].levelComplete) {
				highest = i;
			}
		}
		return highest;
	}

	public void ResetAllTutorials() {
		for (int i = 0; i < levels.Length; i++) {
			if (!string.IsNullOrEmpty(levels [i].tutorial)) {
				// Levels with no tutorial name are skipped; the others have their
				// "Tutorial-<name>" key set to 0.
				string fieldname = string.Format ("Tutorial-{0}", levels [i].tutorial);
				PlayerPrefs.SetInt (fieldname, 0);
				Debug.Log ("Resetting tutorial " + fieldname);
			}
		}
	}

	public void LoadLevelBest() {
		string levelJson = PlayerPrefs.GetString("LevelBest");
		try {
			if (!string.IsNullOrEmpty(levelJson)) {
				// Reverses SaveLevelBest: Base64 to bytes, ASCII to text, then JSON to a list. Any
				// exception is swallowed, and the in-memory counts are left as they were.
				object jsonDecoded = MiniJSON.jsonDecode(Encoding.ASCII.GetString(System.Convert.FromBase64String(levelJson)));
				if (jsonDecoded != null) {
					List<object> levelData = jsonDecoded as List<object>;
					if (levelData != null) {
						// Copies only as many entries as both lists hold, so extra saved entries
						// are ignored and levels past the saved list keep their current count.
						for (int i = 0; i < levelData.Count && i < levels.Length; i++) {
							levels[i].shotsMade = levelData[i].AsInt(false);
						}
					}
				}
			}
		} catch {}
	}

	public void SaveLevelBest() {
		int[] levelShots = new int[levels.Length];
		for (int i = 0; i < levels.Length; i++) {
			// Null entries are written as 0 so the saved array keeps one slot per level and stays
			// index-aligned with LoadLevelBest.
			levelShots[i] = (levels[i] != null) ? levels[i].shotsMade : 0;
		}
		
		string levelJson = System.Convert.ToBase64String(Encoding.ASCII.GetBytes(MiniJSON.jsonEncode(levelShots)));
		PlayerPrefs.SetString("LevelBest", levelJson);
	}

	[ContextMenu("Import Google Sheet")]
	public void ImportGoogleSheet() {
	}
}
