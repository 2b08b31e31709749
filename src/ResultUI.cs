/*
 * Shows a results summary whose five labels count up toward the values given to setValues, one
 * step every updateSpeed seconds. Negative scores show as text instead: -1 as "win", any other
 * negative as "lose".
 */
using UnityEngine;

public class ResultUI : MonoBehaviour {
	public UILabel Score;
	public UILabel TotalShots;
	public UILabel PerfectShots;
	public UILabel MissedShots;
	public UILabel MaxStreak;
	/// <summary>
	/// -3 marks a value not yet set, so Start reads a label's current text only when setValues has
	/// not already run.
	/// </summary>
	int valueScore = -3,
		valueTotalShots = -3,
		valuePerfectShots = -3,
		valueMissedShots = -3,
		valueMaxStreak = -3;
	int currentScore,
		currentTotalShots,
		currentPerfectShots,
		currentMissedShots,
		currentMaxStreak;
	
	public float updateSpeed = 0.1f;
	private bool needUpdate;
	private float lastUpdate;
	
	private void Start () {
		int temp;
		
		// Unparsable score text falls back to -2, which displays as "lose".
		if (valueScore == -3) currentScore = valueScore = int.TryParse(Score.text, out temp) ? temp : -2;
		if (valueTotalShots == -3) currentTotalShots = valueTotalShots = int.TryParse(TotalShots.text, out temp) ? temp : 0;
		if (valuePerfectShots == -3) currentPerfectShots = valuePerfectShots = int.TryParse(PerfectShots.text, out temp) ? temp : 0;
		if (valueMissedShots == -3) currentMissedShots = valueMissedShots = int.TryParse(MissedShots.text, out temp) ? temp : 0;
		if (valueMaxStreak == -3) currentMaxStreak = valueMaxStreak = int.TryParse(MaxStreak.text, out temp) ? temp : 0;
	}
	
	public void setValues(int score, int totalShots, int perfectShots, int missedShots, int maxStreak){
		// Counters restart at -1, so the immediate display below increments them to 0;
		// setValues(3, …) then shows 00, 01, 02, 03 over three more steps.
		currentScore = -1;
		currentTotalShots = -1;
		currentPerfectShots = -1;
		currentMissedShots = -1;
		currentMaxStreak = -1;
		valueScore = score;
		valueTotalShots = totalShots;
		valuePerfectShots = perfectShots;
		valueMissedShots = missedShots;
		valueMaxStreak = maxStreak;
		setScoreDisplays();
		
		// Backdating lastUpdate lets the first Update step without waiting a full interval.
		lastUpdate = Time.time - updateSpeed;
		needUpdate = true;
	}

	private void Update () {
		if (!needUpdate) return;
		if (Time.time - lastUpdate < updateSpeed) return;
		setScoreDisplays();
		// Keeps stepping while any counter is below its target; a negative score target never
		// needs steps.
		needUpdate = (valueScore >= 0 && currentScore < valueScore) ||
					 (currentTotalShots < valueTotalShots || currentPerfectShots < valuePerfectShots || currentMissedShots < valueMissedShots) ||
					 (currentMaxStreak < valueMaxStreak);
		
		lastUpdate = Time.time;
	}
	
	private void setScoreDisplays() {
		int scoreTemp = (valueScore < 0 || currentScore >= valueScore) ? valueScore : ++currentScore;
		int totalShotsTemp = currentTotalShots < valueTotalShots ? ++currentTotalShots : valueTotalShots;
		int perfectShotsTemp = currentPerfectShots < valuePerfectShots ? ++currentPerfectShots : valuePerfectShots;
		int missedShotsTemp = currentMissedShots < valueMissedShots ? ++currentMissedShots : valueMissedShots;
		int maxStreakTemp = currentMaxStreak < valueMaxStreak ? ++currentMaxStreak : valueMaxStreak;
		
		Score.text = parseValue(scoreTemp);
		TotalShots.text = parseValue(totalShotsTemp);
		PerfectShots.text = parseValue(perfectShotsTemp);
		MissedShots.text = parseValue(missedShotsTemp);
		MaxStreak.text = parseValue(maxStreakTemp);
	}
	
	private string parseValue(int number) {
		if (number < 0) return number == -1 ? "win" : "lose";
		// Values above 99 show as "99+", others as two digits, so 7 becomes "07".
		return number > 99 ? "99+" : number/10 + string.Empty + number%10;
	}
}
