using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The once-a-day reward of the standalone game. Playing on consecutive days builds a streak, and a
/// longer streak earns more points.
/// </summary>
public class DailyReward : MonoBehaviour {
	// Points for day 1, 2, ... of the streak; the last entry holds for longer streaks.
	public int[] streakRewards = { 10, 20, 30, 40, 50 };
	public Text labelReward;

	/// <summary>
	/// Records today's session in the save: a session on the day after the last one extends the
	/// play streak, a longer gap starts it again. True when no reward was given today.
	/// </summary>
	public static bool ShouldShowDailyReward() {
		// The standalone game reads the save here first.
		if (FSSave.Data == null)
			FSSave.Load();
		FSData data = FSSave.Data;
		DateTime today = DateTime.Now.Date;
		DateTime lastSessionDay = data.LastSession.Date;

		if (lastSessionDay == today.AddDays(-1)) {
			data.playStreak++;
		} else if (lastSessionDay != today) {
			data.playStreak = 1;
		}
		data.LastSession = DateTime.Now;

		return data.LastRewardSession.Date < today;
	}

	/// <summary>
	/// Shows the panel with today's reward, gives the points and saves the day it was given.
	/// </summary>
	public void ShowReward() {
		FSData data = FSSave.Data;
		int day = Mathf.Clamp(data.playStreak, 1, streakRewards.Length);
		int points = streakRewards[day - 1];

		// The game manager may not be awake yet; it reads the saved points when it wakes.
		if (StandaloneGameManager.Instance != null) {
			StandaloneGameManager.Instance.UpdatePoints(points);
		} else {
			PlayerPrefs.SetInt("CredPoints", PlayerPrefs.GetInt("CredPoints", 0) + points);
		}

		data.LastRewardSession = DateTime.Now;
		FSSave.Save();

		labelReward.text = string.Format("DAY {0}\n+{1} POINTS", data.playStreak, points);
		gameObject.SetActive(true);
	}
}
