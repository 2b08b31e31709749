using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level page: shows a level's goal and best result, and puts that level into play (its court,
/// shot points and time limit).
/// </summary>
public class LevelPage : MonoBehaviour {
	public Text labelLevel;
	public Text labelInfo;

	/// <summary>
	/// -1 picks the level last put into play.
	/// </summary>
	public void SetLevelInfo(int level) {
		if (level < 0) {
			level = PlayerPrefs.GetInt("LastLevelNum", 0);
		}
		LevelManager.LevelInfo info = LevelManager.instance.levels[level];

		StandaloneGameManager.Instance.SetCurrentLevel(info, level);
		ThreePointMinigameScript.instance.SetTimer(info.timeLimit);

		labelLevel.text = "LEVEL " + (level + 1);
		if (info.levelMode == LevelManager.GameModes.MakeAllShots) {
			labelInfo.text = string.Format("Make {0} shots in a row", info.shotsToWin);
		} else {
			labelInfo.text = string.Format("Make {0} shots in {1} seconds", info.shotsToWin, info.timeLimit);
		}
		labelInfo.text += "\nBest: " + info.shotsMade;
	}
}
