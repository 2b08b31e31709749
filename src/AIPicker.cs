/*
 * Lets the user pick a court player and confirm it through the shared card UI. Hover and click
 * events from CourtAI update the scouting field. A click selects that AI, shows the card over the
 * court menu, blends the camera to "acquire" and disables the picker. Acquire fires a pending
 * mission callback or adds the player to the roster, then restores the menu, camera and picker.
 */
using UnityEngine;

public class AIPicker : MonoBehaviour
{
	private bool input;
	private Ray tapPicker;
	private RaycastHit picked;
	private Vector3 tapLocation;
	private CourtAI scouting;
	private Card card;
	private builderCam cam;
	private Recieves_Callback callBackMissionBehavior;
	private bool callWaiting;

	void Start()
	{
		cam = (builderCam)FindObjectOfType(typeof(builderCam));
	}

	public void PlayerClicked(CourtAI ai)
	{
		// PlayerClicked disables the picker and only Acquire re-enables it, so clicks and hovers
		// while the card is open do nothing.
		if(!this.enabled)
			return;
		scouting = ai;
		scouting.Select();
		if(card == null)
		{
			// The card is fetched lazily from the first CARD element unless SetCard supplied one
			// earlier.
			card = (Card)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.CARD)[0];
		}
		card.SetShowing(scouting.GetPlayer());
		card.DisplayUIElement(true, Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_COURT)[0]);
		Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.MENU_COURT);
		card.SetAcquireTarget(this.gameObject);
		cam.BlendTo("acquire");
		this.enabled = false;
	}

	public void HighlightPlayer(CourtAI ai, bool on)
	{
		if(!this.enabled)
			return;
		// Hovering off clears scouting only when it is the AI being left, so leaving a different
		// AI keeps the current one.
		if(on)
		{
			scouting = ai;
			scouting.Highlight();
		}
		else if(scouting == ai)
		{
			scouting = null;
			ai.UnHighlight();
		}
		else
		{
			ai.UnHighlight();
		}
	}

	public void Deselect()
	{

		if(scouting)
		{
			scouting.Deselect();
			scouting = null;
			card.DisplayUIElement(false);
		}
		
	}

	public void Deactivate()
	{
		Deselect();
		this.enabled = false;
	}
	

	public CourtAI Scouting()
	{
		return scouting;
	}

	public void SetCard(Card c)
	{
		card = c;
	}

	/// <summary>
	/// Arms a one-shot callback that Acquire fires instead of adding the player to the roster.
	/// </summary>
	public void SetAquireCallback(Recieves_Callback missionBehavior)
	{

		callBackMissionBehavior = missionBehavior;
		callWaiting = true;
	}

	public FSPlayer getCurrentPlayer()
	{
		return scouting.GetPlayer();
	}

	public void Acquire()
	{
		
		Debug.Log("AIPicker: Aquire()");

		// A fresh ID is assigned first so that both the roster entry and the mission progress
		// match below use it.
		if(scouting.GetPlayer().playerID < 0)
		{
			scouting.GetPlayer().playerID = FSSave.GeneratePlayerID();
		}

		card.SetAcquireTarget(card.gameObject);

		// For teamLevel -2 with no armed callback, the first active recruit mission whose last
		// progress entry equals this player's ID becomes the callback. An already armed callback
		// is forced to fire.
		if(scouting.GetPlayer().teamLevel == -2)
		{
		//Callback Check
			if(callBackMissionBehavior == null)
			{
				MissionBehavior_RegisterRecruitMission[] recruitMissions = (MissionBehavior_RegisterRecruitMission[])FindObjectsOfType(typeof(MissionBehavior_RegisterRecruitMission));
				for(int i = 0; i < recruitMissions.Length; i++)
				{
					if(recruitMissions[i].LinkedMission.isActive && ((int)recruitMissions[i].LinkedMission.MyData.progress[recruitMissions[i].LinkedMission.MyData.progress.Length-1] == scouting.GetPlayer().playerID))
					{
						callBackMissionBehavior = recruitMissions[i];
						callWaiting = true;
						break;
					}
				}
			}
			else
			{
				callWaiting = true;
			}
		}

		if(callWaiting)
		{
			callWaiting = false;
			callBackMissionBehavior.OnCallback();
			callBackMissionBehavior = null;
		}
		else
		{
			AddCurrentPlayerToRoster();
		}

		//Reset camera and AI
		Deselect();
		Manager_UI.EnableUIElement(UI_Element.UI_ElementTypes.MENU_COURT);
		cam.BlendTo("court");
		this.enabled = true;
	}

	/// <summary>
	/// Puts the player on the card on the roster, saves and sends the roster and recruit events.
	/// </summary>
	public void AddCurrentPlayerToRoster()
	{
		// A player already in the save only gets teamLevel 0. Otherwise the card's player is set
		// to 0 and added. The save happens before both mission events are sent.
		if(FSSave.GetPlayer(scouting.GetPlayer().playerID) != null)
		{
			FSSave.GetPlayer(scouting.GetPlayer().playerID).teamLevel = 0;
		}
		else
		{
			scouting.GetPlayer().teamLevel = 0;
			FSSave.NewPlayer(scouting.GetPlayer());
		}
		FSSave.Save();

		Manager_Game.mManager.SendMissionEvent(Mission.MissionType.ROSTER, scouting.GetPlayer());
		Manager_Game.mManager.SendMissionEvent(Mission.MissionType.RECRUIT, scouting.GetPlayer());
	}
}
