/*
 * Lists the player's friends as challenge panels and starts a challenge from one of them.
 * SetupPanels creates or refreshes one panel per friend under the grid, and UpdatePanels destroys
 * panels whose friend is gone. Both then re-lay out the grid. When a panel is pressed,
 * OnChallengePressed checks the sent challenges and then opens the minigame menu in challenge
 * mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuChallenge_Select : UI_Element
{
	/// <summary>
	/// One panel per friend, keyed by xmppNode, so reopening the menu reuses panels instead of
	/// duplicating them.
	/// </summary>
	private Dictionary<string, MenuChallenge_SelectPanel> panels = new Dictionary<string, MenuChallenge_SelectPanel>();
	
	public GameObject challengePanelPrefab;
	public UIGrid gridManager;
	
	public override UI_ElementTypes UI_ElementType
	{
		get { return UI_ElementTypes.MENU_CHALLENGE_SELECT; }	
	}
	
	/// <summary>
	/// Opening sets master only after the panels are built. Closing asks master to cancel, if one
	/// was set on an earlier open.
	/// </summary>
	public override void DisplayUIElement(bool active, UI_Element m)
	{
		base.DisplayUIElement(active, m);
		
		if (active)
		{
			SetupPanels();
			master = m;
		}
		else if (master)
		{
			master.PressedCancel();
		}
	}
	
	/// <summary>
	/// This overload never sets master, so it relies on one stored by an earlier two-argument open.
	/// </summary>
	public override void DisplayUIElement ( bool active )
	{
		Debug.Log("MenuChallenge_Select: DisplayUIElement");
		base.DisplayUIElement(active);
		
		if ( active )
		{
			SetupPanels();
		}
		else if (master)
		{
			master.PressedCancel();
		}
	}
	
	public override void UpdateUIElement ()
	{
		base.UpdateUIElement ();
		
		UpdatePanels();
	}
	
	/// <summary>
	/// Existing panels are set up again rather than skipped, so their overlays reflect the current
	/// challenges. This method never removes panels; UpdatePanels does that.
	/// </summary>
	void SetupPanels()
	{
		Debug.Log("MenuChallenge_Select: Setting Up Panels");
		foreach(FSAccount friendAccount in FSSave.Data.account.friends)
		{
			if (!panels.ContainsKey(friendAccount.xmppNode))
			{
				Debug.Log("MenuChallenge_Select: Setting up panel for " + friendAccount.name);
				MenuChallenge_SelectPanel panel = NGUITools.AddChild(gridManager.gameObject, challengePanelPrefab).GetComponent<MenuChallenge_SelectPanel>();
				
				panel.SetupPanel(friendAccount, this);
				panels.Add(friendAccount.xmppNode, panel);
			}
			else
			{
				panels[friendAccount.xmppNode].SetupPanel(friendAccount, this);
			}
			// The panel is reset to the origin before Reposition lays the grid out again.
			panels[friendAccount.xmppNode].gameObject.transform.localPosition = Vector3.zero;
		}
		gridManager.Reposition();
	}
	
	/// <summary>
	/// Only removes panels here; new friends get panels the next time SetupPanels runs.
	/// </summary>
	void UpdatePanels()
	{
		List<string> activePanels = new List<string>();
		foreach (FSAccount friendAccount in FSSave.Data.account.friends)
		{
			activePanels.Add(friendAccount.xmppNode);
		}
		
		// Iterates over a copy of the keys because entries are removed from the dictionary inside
		// the loop.
		foreach (string key in new List<string>(panels.Keys))
		{
			if (!activePanels.Contains(key))
			{
				Destroy(panels[key].gameObject);
				panels.Remove(key);
			}
		}
		
		gridManager.Reposition();
	}
	
	/// <summary>
	/// Destroys every panel object, then empties the map so later setups create fresh panels.
	/// </summary>
	void ClearPanels()
	{
		if (panels == null || panels.Keys.Count == 0)
			return;
		
		foreach(string key in panels.Keys)
		{
			Destroy(panels[key].gameObject);
		}
		panels.Clear();
	}
	
	public override void PressedCancel()
	{
		DisplayUIElement(false);
	}
	
	public void OnChallengePressed(FSAccount friendAccount, string friendName)
	{
		Debug.Log("OnChallengePressed");
		// These are stored before the check below, so they stay set even when the challenge is
		// refused.
		Manager_Game.instance.ChallengeID = friendAccount;
		Manager_Game.instance.ChallengeName = friendName;
		bool challenging = false;
		// Only one outgoing challenge per friend: the request is refused if any sent challenge
		// already targets this xmppNode.
		foreach(string key in Manager_Challenges.challenges_sent.Keys)
		{
			Challenge testChallenge = Manager_Challenges.challenges_sent[key];
			if(Manager_Game.instance.ChallengeID.xmppNode.Equals(testChallenge.challengee_ID))
			{
				challenging = true;
			}
		}
		
		if(challenging)
		{
			Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Sorry, you can only have one active challenge with another user. Please select someone else", "OK", null);
			return;
		}
		
		// Takes the first minigame menu registered for this type and switches it to challenge
		// selection before showing it.
		MenuMinigames minigameMenu = (MenuMinigames)Manager_UI.GetUIElement(UI_ElementTypes.MENU_MINIGAMES)[0];
		minigameMenu.selectionType = MenuMinigames.MinigameSelection.CHALLENGE;
		minigameMenu.DisplayUIElement(true);
	}
}
