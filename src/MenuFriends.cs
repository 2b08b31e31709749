using UnityEngine;
using System.Collections;

/// <summary>
/// Horizontally scrolling friends list. It has add/invite buttons and a popup for chatting with or
/// challenging a friend.
/// </summary>
public class MenuFriends : UI_Element 
{
	public Camera tCam;
	
	public GridInstantiater grid;
	public FriendButton staticFriendButton;
	
	public float camScrollSpeed;
	private float camMoveMod;
	
	public GameObject chatChallengePopup;
	public GameObject addFriendTag;
	
	public GameObject leftArrow;
	public GameObject rightArrow;
	
	private Vector3 tCamPos;
	private float camBounds;
	
	/// <summary>
	/// The grid always has at least this many slots. Slots with no friend become add buttons.
	/// </summary>
	public int minDisplayed = 9;
	
	public static Texture picTex = null;
	
	private float tagTimer;
	public float tagDelay = 1f;
	private int tagState;
	
	private int selectedIndex;
	
	public override UI_Element.UI_ElementTypes UI_ElementType
	{
		get
		{
			return UI_Element.UI_ElementTypes.MENU_FRIENDS;
		}
	}
	
	void Awake () 
	{
		tCamPos = tCam.transform.localPosition; // get the beginning camera position
	}
	void Update()
	{
		if(chatChallengePopup.active)
		{
			if(Input.GetMouseButtonUp(0))
			{
				// The popup is hidden at the end of the frame, so a click on its own buttons in
				// the release frame still lands first.
				StartCoroutine(KillChatWindow()); // if the pop up followed the mouse and you let go, kill it
			}
		}
		
		if(camMoveMod != 0)
		{
			Vector3 camPos = tCam.transform.localPosition; // move the camera if a direction is set
			camPos.x += camScrollSpeed * camMoveMod * Time.deltaTime;
			
			if(camPos.x < tCamPos.x)
			{
				camPos.x = tCamPos.x; // clamp the camera and hide arrows
				if(grid.GridInstances.Length > minDisplayed)
				{
					leftArrow.SetActiveRecursively(false);
				}
			}
			else if(grid.GridInstances.Length > minDisplayed)
			{leftArrow.SetActiveRecursively(true);}
			if(camPos.x > tCamPos.x + camBounds)
			{	
				camPos.x = tCamPos.x + camBounds;
				rightArrow.SetActiveRecursively(false);
			}
			else if(grid.GridInstances.Length > minDisplayed)
			{rightArrow.SetActiveRecursively(true);}
			
			tCam.transform.localPosition = camPos;
		}
		if(tagTimer > 0)
		{ // timer for delayed tag activation
			tagTimer -= Time.deltaTime;
			if(tagTimer <= 0)
			{
				switch(tagState)
				{
				case 1:
					addFriendTag.SetActiveRecursively(true);
					break;
				default:
					break;
				}
			}
		}
	}
	
	#region Init and Utility
	IEnumerator KillChatWindow() // abort window
	{
		yield return new WaitForEndOfFrame();
		chatChallengePopup.SetActiveRecursively(false);
	}
	
	public override void DisplayUIElement(bool active, UI_Element m)
	{
		if(active)
		{
			this.gameObject.SetActiveRecursively(true);
			
			// The buttons are built only once. Later shows reuse them and refresh the add buttons
			// (index below 0).
			if(grid.GridInstances != null && grid.GridInstances.Length > 0)
			{
				grid.parentTrans.gameObject.SetActiveRecursively(true);
				for(int i = 0; i < grid.GridInstances.Length; i++)
				{
					FriendButton button = grid.GridInstances[i].GetComponent<FriendButton>();
					
					if(button.index < 0)
					{
						button.SetAsAddButton();
					}
				}
				
			}
			else
			{
				BuildButtons();
				SetupFriendButtons();
			}
			
			staticFriendButton.friendName.enabled=false;
			staticFriendButton.friendPicture.enabled = false;
			
			chatChallengePopup.SetActiveRecursively(false);
			addFriendTag.SetActiveRecursively(false);
		}
		else
		{
			this.gameObject.SetActiveRecursively(false);
		}
	}
	
	private void BuildButtons()
	{
		int displayedBuddies = minDisplayed;
		// Friends + 1 (one add slot) replaces the minimum only when it is above minDisplayed. For
		// example, with minDisplayed 9, 9 friends gives 10 slots and 8 friends gives the minimum of
		// 9.
		if(FSSave.Data.account.friends != null && FSSave.Data.account.friends.Length+1 > displayedBuddies)
		{
			displayedBuddies = FSSave.Data.account.friends.Length+1;
		}
		
		grid.InstantiateElements(displayedBuddies);
		
		// Unsubscribed in GetFriendName, so each request adds one handler and removes it when it
		// answers.
		Facebook_EasyFB.onGraphRequest += this.GetFriendName;
		Facebook_EasyFB.userGraphRequest("/me","/friends");
		
		#region Camera Bounds and Arrows
		float trueBounds = NGUIMath.CalculateRelativeWidgetBounds(grid.parentTrans).extents.x*2;
		float viewableBounds = tCam.GetComponent<UIViewport>().bottomRight.localPosition.x - tCam.GetComponent<UIViewport>().topLeft.localPosition.x;
		camBounds = trueBounds - viewableBounds;
		if(camBounds < 0)
		{
			camBounds = 0;
		}
		
		if(displayedBuddies <= minDisplayed)
		{
			leftArrow.SetActiveRecursively(false);
			rightArrow.SetActiveRecursively(false);
		}
		#endregion
	}
	
	private void SetupFriendButtons()
	{
		for(int i = 0 ; i < grid.GridInstances.Length; i++)
		{
			// Slots past the end of the friends list get index -1 and become add buttons.
			if(FSSave.Data.account.friends == null || i >= FSSave.Data.account.friends.Length)
			{ 
				grid.GridInstances[i].GetComponent<FriendButton>().Setup(tCam.transform, grid.GridInstances[i].transform, this.gameObject, -1, true);
			}
			else
			{
				grid.GridInstances[i].GetComponent<FriendButton>().Setup(tCam.transform, grid.GridInstances[i].transform, this.gameObject, i , false);
			}
		}
	}
	#endregion
	
	#region Facebook Integration
	public void GetFriendName (bool success, LitJson.JsonData response) // gets a list of your friends
	{				
		Facebook_EasyFB.onGraphRequest -= this.GetFriendName; // clean up
	}
	
	private void OnState(int state)
	{
		switch(state)
		{
		case -1:
			// State is -1 in this case, so this always hides the tag. Any shown state waits for
			// the timer in Update.
			addFriendTag.SetActiveRecursively((state > 0));
			break;
		default:
			break;
		}
		
		tagState = state;
		tagTimer = tagDelay; // delay since hide/show on muliple buttons will override one another
	}
	#endregion
	
	#region Button Calls
	private void OnFriendClicked(int friendIndex) // click on friend button
	{		
		selectedIndex = friendIndex; // hold on to this for later
		// The add button (index below 0) sends an app invite, and the chat/challenge popup still
		// opens after it.
		if(friendIndex < 0)
		{
			Manager_Game.facebookManager.SendAppInvite(); // if the button is the add button send an invite
			Manager_Game.mManager.SendMissionEvent(Mission.MissionType.SOCIAL, Mission_Social.SocialAction.INVITE);
		}
		
		for(int i = 0 ; i < grid.GridInstances.Length; i++)
		{
			FriendButton button = grid.GridInstances[i].GetComponent<FriendButton>();
			chatChallengePopup.SetActiveRecursively(true); // open the window that gives you challege/chat options
			chatChallengePopup.GetComponent<FollowCursor>().enabled = true;
		}
		
		if(FSAudio.Self)
		{
			FSAudio.PlaySound(FSAudio.UIButton);
		}
	}
	
	private void OnChatPressed() // callback from button to wrapper
	{
		OnChatPressed(selectedIndex);
	}
	
	private void OnChatPressed(int friendIndex)
	{
		Debug.Log("OnChatPressed");
		Manager_Game.mManager.SendMissionEvent(Mission.MissionType.SOCIAL, Mission_Social.SocialAction.CHAT);
		Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.MOGUL, "Coming Soon! Talking smack with Friends is part of the game!", "OK", null);
	}
	
	private void OnChallengePressed() // callback from button to wrapper
	{
		OnChallengePressed(selectedIndex);
	}
	
	private void OnChallengePressed(int friendIndex)
	{
		Debug.Log("OnChallengePressed");
		// The friend index is used directly as a grid slot. Add-button indices are negative and
		// name no friend, so there is no one to challenge.
		if(friendIndex < 0)
		{
			return;
		}
		Manager_Game.instance.ChallengeID = grid.GridInstances[friendIndex].GetComponent<FriendButton>().account; // save off challenge data
		Manager_Game.instance.ChallengeName = grid.GridInstances[friendIndex].GetComponent<FriendButton>().friendName.text;
		
		bool alreadyChallenged = false;
		foreach(string iD in Manager_Challenges.challenges_sent.Keys){
			// Every sent challenge is scanned for this friend's node. Any match blocks a new
			// challenge.
			if(Manager_Game.instance.ChallengeID.xmppNode.Equals(Manager_Challenges.challenges_sent[iD].challengee_ID)
				)
			{
				alreadyChallenged = true;
			}
		}
		
		if(alreadyChallenged){ // only one active challenge per user
			Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Sorry, you can only have one active challenge with another user. Please select someone else", "OK", null);
			return;
		}
		
		MenuMinigames challengeSelect = (MenuMinigames)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_MINIGAMES)[0];
		challengeSelect.selectionType = MenuMinigames.MinigameSelection.CHALLENGE;
		challengeSelect.DisplayUIElement(true); // display pickup or 1v1 minigame select in challenge mode
	}
	#endregion
	
	#region Movement Calls
	private void ScrollFriendsListRight(int pressed)
	{
		if(pressed == 1)
		{
			camMoveMod = 1;
		}
		else if(camMoveMod > 0)
		{camMoveMod = 0;}
	}
	
	private void ScrollFriendsListLeft (int pressed)
	{	
		if(pressed == 1)
		{
			camMoveMod = -1;
		}
		else if(camMoveMod < 0)
		{camMoveMod = 0;}
	}
	#endregion
}
