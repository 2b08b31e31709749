/*
 * One friend's row in the challenge selection list. SetupPanel marks whether a challenge was sent
 * to or received from this friend by matching their xmppNode against Manager_Challenges, then
 * loads their picture asynchronously. The row forwards sends to the parent menu and accepts a
 * received challenge by opening that minigame.
 */
using UnityEngine;
using System.Collections;

public class MenuChallenge_SelectPanel : MonoBehaviour
{
	public UITexture friendPicture;
	public UILabel friendName;
	public UISprite sendOverlay;
	public UISprite recieveOverlay;
	
	private MenuChallenge_Select parentPanel;
	
	private FSAccount friendAccount;
	private Challenge recievedChallenge;
	
	public void SetupPanel(FSAccount friendAccountData, MenuChallenge_Select parent)
	{
		this.gameObject.transform.localScale = new Vector3(1,1,1);
		this.parentPanel = parent;
		this.friendAccount = friendAccountData;
		this.name = friendAccount.name;
		friendName.text = friendAccount.name;
		sendOverlay.enabled = false;
		
		// The send overlay turns on if any sent challenge targets this friend.
		foreach(string key in Manager_Challenges.challenges_sent.Keys)
		{
			Challenge testChallenge = Manager_Challenges.challenges_sent[key];
			if(testChallenge.challengee_ID.Equals(friendAccount.xmppNode))
			{
				sendOverlay.enabled = true;
			}
		}
		
		// The receive overlay starts visible and is hidden when a challenge from this friend
		// exists. If several exist, the last one enumerated is kept.
		recieveOverlay.enabled = true;
		recievedChallenge = null;
		foreach(string key in Manager_Challenges.challenges_recieved.Keys)
		{
			Challenge testChallenge = Manager_Challenges.challenges_recieved[key];
			if(testChallenge.challenger_ID.Equals(friendAccount.xmppNode))
			{
				recieveOverlay.enabled = false;
				recievedChallenge = testChallenge;
			}
		}
		
		StartCoroutine(LoadImage(friendAccount.pictureUrl, friendPicture));
	}
	
	public void SendChallenge()
	{
		parentPanel.OnChallengePressed(friendAccount, friendAccount.name);
	}
	
	/// <summary>
	/// Follows the same accept path as MenuChallenge.PressedYes, using the stored received
	/// challenge.
	/// </summary>
	public void DoChallenge()
	{
		if(recievedChallenge != null)
		{
			Manager_Game.instance.ChallengeID = friendAccount;
			Manager_Game.instance.currentChallenge = recievedChallenge;
			MenuMinigames mg = (MenuMinigames)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_MINIGAMES)[0];
			Manager_Game.instance.minigameMode = Manager_Game.MinigameMode.RECEIVING_CHALLENGE;
			mg.selectionType = MenuMinigames.MinigameSelection.NORMAL;
			mg.SetMinigame((int)System.Enum.Parse(typeof(Minigame.MinigameType), recievedChallenge.challenge_Name));
		}
		else
		{
			Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "You have not recieved any challenges from this player", "OK", null);
		}
	}
	
	/// <summary>
	/// Keeps the icon's height and sets its width from the image's aspect ratio. For example,
	/// height 64 with a 128x64 image gives a width of 128. The material is cloned first so that
	/// rows sharing one material don't all show the same picture.
	/// </summary>
	public IEnumerator LoadImage(string url, UITexture targetTexture)
    {
		float iconHeight = targetTexture.transform.localScale.y;
		
		WWW wwwImage = new WWW(url);
		
        yield return wwwImage;
		
		targetTexture.material = new Material(targetTexture.material);
		targetTexture.material.mainTexture = wwwImage.texture;
		
        float aspect = (float)targetTexture.material.mainTexture.width / targetTexture.material.mainTexture.height;
		
		targetTexture.transform.localScale = new Vector3(iconHeight * aspect, iconHeight, 1);
    }

}
