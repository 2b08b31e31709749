/*
 * Shows one player stat, chosen by statIndex, as a labelled fill bar, plus an optional "+reward"
 * indicator.
 */
using UnityEngine;

public class PlayerStatBar : MonoBehaviour {


	public UILabel statLabel;
	public UIFilledSprite statFillSprite;
	public int statIndex;
	public GameObject statRewardIndicator;

	FSPlayer data;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetPlayer(FSPlayer p)
	{
		data = p;
		int statValue;
		if(statIndex == PlayData.OVERALL_STAT)
		{
			// The overall stat is divided by 4 and floored, and the fill is clamped to 0..1.
			statValue = Mathf.FloorToInt(data.GetMinStats()[statIndex] / 4f);
		}
		else
		{
			statValue = data.GetMinStats()[statIndex];
		}
			
		statFillSprite.fillAmount = Mathf.Clamp01(statValue / 100f);
		
		switch(statIndex)
		{
		case PlayData.SHOOTING_STAT:
			statLabel.text = "SHOOTING " + statValue;
			break;
		case PlayData.DEFENSE_STAT:
			statLabel.text = "BLOCKING " + statValue;
			break;
		case PlayData.HANDLE_STAT:
			statLabel.text = "BALL HANDLING " + statValue;
			break;
		case PlayData.REBOUND_STAT:
			statLabel.text = "REBOUNDING " + statValue;
			break;
		case PlayData.OVERALL_STAT:
			statLabel.text = "OVERALL STATS " + statValue;
			break;
		}
	}

	public void SetIndicator(bool on, int reward)
	{
		// With no indicator assigned, the call does nothing.
		if(statRewardIndicator == null)
		{
			return;
		}

		statRewardIndicator.SetActiveRecursively(on);

		if(on == true)
		{
			// A reward of 5 shows as "+5" on the indicator's first child label.
			statRewardIndicator.GetComponentInChildren<UILabel>().text = "+" + reward.ToString();
		}


	}
}
