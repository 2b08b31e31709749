/*
 * Drives an in-game phone: a hand object rotates into view, then shows contacts, their message
 * lists, and a single message bubble. Pressing the bubble starts a mission or accepts a challenge.
 * DisplayUIElement sorts the visible missions into missionGroups by category, and contact index 4
 * stands for received challenges. menuState moves from CONTACT_SELECT to MESSAGE_SELECT to MESSAGE
 * through ContactPressed and OnMessageClicked, and OnBackPressed steps back one level. The scroll
 * camera tCam is shared across these states, with its start position and its position before a
 * bubble opens both kept. PhoneDeactivateTransition rotates the hand away, and OnPhoneAway then
 * hides the element.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuPhoneMessages : UI_Element {
	public enum MenuState {CONTACT_SELECT,MESSAGE_SELECT,MESSAGE,MAP}
	public GameObject[] messages;
	public float animTime = .5f;
	public UILabel timeLabel;
	public Animation animObject;
	public string enableAnim;
	public string disableAnim;
	public GameObject hand;
	public Vector3 rotateVector;
	public GameObject messageBubble;
	public UILabel messageBubbleLabel;
	
	public Camera tCam;
	/// <summary>
	/// Starting local position of tCam. It stays zero until Start runs, and the checks against zero
	/// skip restoring it until then.
	/// </summary>
	private Vector3 tCamPos = Vector3.zero;
	public Vector3 startingRot;
	public int minDisplayed=4;
	
	private bool menuActive;
	private bool transitioning;
	
	public GameObject staticBubble;
	public GameObject messageObject;
	public GridInstantiater grid;
	
	public UILabel messageHeader;
	
	
	public Mission jumpToMission;
	
	/// <summary>
	/// Missions per contact, as filled by DisplayUIElement: 0 city planner, 1 coach, 2 mayor, 3
	/// mogul.
	/// </summary>
	private Mission[][] missionGroups;
	
	public GameObject contactButtons;
	public UILabel[] contactLabels;
	
	public GameObject backButton;
	
	public int testMessageMin = 4;
	
	//storing current tCam pos before moving it for message popup
	private Vector3 returnPos;
	
	//storing message index (for reference with mission catagories)
	private int selectedIndex;
	
	public float transTime = .5f;
	
	/// <summary>
	/// World scrolling state from before the phone opened, restored by PhoneDeactivateTransition.
	/// </summary>
	private bool backupScrolling = true;
	
	public MenuState menuState;
	
	/// <summary>
	/// The first opening rotates the hand in from rotateVector; later openings rotate it to
	/// startingRot.
	/// </summary>
	private bool firstOpen = true;
	
	public GameObject mapObject;
	
	public override UI_ElementTypes UI_ElementType{
		get{
			return UI_ElementTypes.MENU_PHONE;
		}
	}
	
	// Use this for initialization
	void Start () {
		tCamPos = tCam.transform.localPosition;
		// A zero startingRot is replaced by the hand's current rotation.
		if(startingRot == Vector3.zero)
			startingRot = hand.transform.rotation.eulerAngles;
		missionGroups = new Mission[4][];
	}
	
	// Update is called once per frame
	void Update () {
		// Each frame the bubble's vertical position is matched to the camera's, so the bubble
		// moves with the camera as it scrolls.
		Vector3 msgVec = messageBubble.transform.localPosition;
		msgVec.y = tCam.transform.localPosition.y;
		messageBubble.transform.localPosition = msgVec;
	}
	
	public override void DisplayUIElement(bool active, UI_Element m){
		if(active){
			if(startingRot == Vector3.zero)
				startingRot = hand.transform.rotation.eulerAngles;
			master = m;
			gameObject.SetActiveRecursively(true);
			messageObject.SetActiveRecursively(false);
			grid.ClearElements();
			mapObject.SetActiveRecursively(false);
			// World scrolling is saved and then disabled while the phone is up.
			backupScrolling = Manager_UI.ScrollingEnabled;
			Manager_UI.EnableWorldScroll(false);
			tCam.enabled = false;
			
			// In MAP state the level select receives the OnPhoneOut callback, and the message
			// lists are not rebuilt.
			if(menuState == MenuState.MAP)
			{
				UI_Element levelSelect = Manager_UI.GetUIElement(UI_ElementTypes.MENU_LEVELSELECT)[0];
				levelSelect.gameObject.active = true;
				if(firstOpen)
					iTween.RotateFrom(hand,iTween.Hash("rotation",rotateVector,"time",animTime,"oncomplete","OnPhoneOut","oncompletetarget",levelSelect.gameObject));
				else
					iTween.RotateTo(hand,iTween.Hash("rotation",startingRot,"time",animTime,"oncomplete","OnPhoneOut","oncompletetarget",levelSelect.gameObject));
				
			}
			else
			{
				if(firstOpen)
					iTween.RotateFrom(hand,iTween.Hash("rotation",rotateVector,"time",animTime,"oncomplete","OnPhoneOut","oncompletetarget",gameObject));
				else
					iTween.RotateTo(hand,iTween.Hash("rotation",startingRot,"time",animTime,"oncomplete","OnPhoneOut","oncompletetarget",gameObject));
			
				// Every non-map opening returns to the contact list with camera dragging on.
				menuState = MenuState.CONTACT_SELECT;
				tCam.GetComponent<UIDraggableCamera>().enabled = true;
				
			
				List<Mission> cityMs = new List<Mission>();
				List<Mission> coachMs = new List<Mission>();
				List<Mission> mogulMs = new List<Mission>();
				List<Mission> mayorMs = new List<Mission>();
							
				
				for(int i = 0;i<Manager_Game.mManager.visibleMissions.Length;i++){
					switch(Manager_Game.mManager.visibleMissions[i].catagory){
						case Mission.missionCatagories.CITY_PLANNER:
							cityMs.Add(Manager_Game.mManager.visibleMissions[i]);
							break;
						case Mission.missionCatagories.COACH:
							coachMs.Add(Manager_Game.mManager.visibleMissions[i]);
							break;
						case Mission.missionCatagories.MOGUL:
							mogulMs.Add(Manager_Game.mManager.visibleMissions[i]);
							break;
						case Mission.missionCatagories.MAYOR:
							mayorMs.Add(Manager_Game.mManager.visibleMissions[i]);
							break;
					}
						
				}
				int missionActivators = 0;
				// The slot order puts mayor at 2 and mogul at 3, which matches the headers set in
				// ContactPressed.
				missionGroups[0] = cityMs.ToArray();
				missionGroups[1] = coachMs.ToArray();
				missionGroups[2] = mayorMs.ToArray();
				missionGroups[3] = mogulMs.ToArray();
				for(int i = 0;i<4;i++){
					if(missionGroups[i] != null && missionGroups[i].Length>0)
						missionActivators++;
				}
				
				contactLabels[0].text = missionGroups[0].Length.ToString()+" AVAILABLE MISSIONS";
				contactLabels[1].text = missionGroups[1].Length.ToString()+" AVAILABLE MISSIONS";
				contactLabels[2].text = missionGroups[2].Length.ToString()+" AVAILABLE MISSIONS";
				contactLabels[3].text = missionGroups[3].Length.ToString()+" AVAILABLE MISSIONS";
				// Label 4 counts received challenges, so contactLabels needs at least five
				// entries.
				contactLabels[4].text = Manager_Challenges.challenges_recieved.Count.ToString()+ " AVAILABLE CHALLENGES";
				if(tCamPos != Vector3.zero)	
					tCam.transform.localPosition = tCamPos;
				((MenuWorld)Manager_UI.GetUIElement(UI_ElementTypes.MENU_WORLD)[0]).ShowMessageNotifier(false);
				messageHeader.text = "Messages";
			}
			firstOpen = false;
		}
		else{
			gameObject.SetActiveRecursively(false);
			// With menuActive false, OnMessageClicked ignores input until OnPhoneOut runs again.
			menuActive = false;
			grid.ClearElements();
			jumpToMission = null;

		}
	}
	
	public override void PressedCancel(){
		// Cancel plays the closing animation and passes the cancel on to the master menu.
		animObject.Play(disableAnim);
		if(master != null)
			master.PressedCancel();
	}
	
	public void PhoneDeactivateTransition(){
		tCam.enabled = false;
		messageObject.SetActiveRecursively(false);
		Manager_UI.EnableWorldScroll(backupScrolling);
		iTween.RotateTo(hand,iTween.Hash("rotation",rotateVector,"time",animTime,"oncomplete","OnPhoneAway","oncompletetarget",gameObject));
		
	}
	
	public void OnPhoneOut(){
		// Called when the opening rotation ends. Only from then on are message clicks accepted and
		// tCam enabled.
		menuActive = true;
		messageObject.SetActiveRecursively(true);
		backButton.SetActiveRecursively(false);
		tCam.enabled = true;
	}
	
	public void OnPhoneAway(){
		DisplayUIElement(false);
	}
	public void ContactPressed(int index){
		// Indexes 0 to 3 are mission contacts, and an empty one is ignored. Index 4 means
		// challenges and opens even when there are none.
		if(index <4)
		{
			if(missionGroups[index].Length == 0)
				return;
		}
		menuState = MenuState.MESSAGE_SELECT;
		contactButtons.SetActiveRecursively(false);
		switch(index){
			case 0:
				messageHeader.text = "City Planner";
				break;
			case 1:
				messageHeader.text = "Coach";
				break;
			case 2:
				messageHeader.text = "Mayor";
				break;
			case 3:
				messageHeader.text = "Mogul";
				break;
			case 4:
				messageHeader.text = "Challenges";
				break;
		}
			
		
		SetupMessages(index);
		backButton.SetActiveRecursively(true);
		
		if(tCamPos != Vector3.zero)	
			tCam.transform.localPosition = tCamPos;
	}
	
	public void OnMessageClicked(int index){
		if(!menuActive)return;
		// In CONTACT_SELECT a click picks a contact like ContactPressed, but without hiding the
		// contact buttons or showing Back. In any other state the clicked message opens as the
		// bubble.
		if(menuState == MenuState.CONTACT_SELECT)
		{
			menuState = MenuState.MESSAGE_SELECT;
			switch(index){
				case 0:
					messageHeader.text = "City Planner";
					break;
				case 1:
					messageHeader.text = "Coach";
					break;
				case 2:
					messageHeader.text = "Mayor";
					break;
				case 3:
					messageHeader.text = "Mogul";
					break;
				case 4:
					messageHeader.text = "Challenges";
					break;
			}
				
			
			SetupMessages(index);
		}
		else{
			menuState = MenuState.MESSAGE;
			selectedIndex = index;
			// The position is saved so OnBackPressed can tween the camera back. Dragging and the
			// spring are stopped so they don't fight the tween.
			returnPos = tCam.transform.localPosition;
			tCam.GetComponent<UIDraggableCamera>().enabled = false;
			SpringPosition sp = tCam.GetComponent<SpringPosition>();
			if(sp)
				sp.enabled = false;
			
			Vector3 msgPos = messageBubble.transform.localPosition;
			// The tween target keeps the bubble's local x and y but uses the camera's own z.
			msgPos.z = tCam.transform.localPosition.z;
			
			Mission m = grid.GridInstances[index].GetComponent<PhoneMessage>().ReferencedMission;
			// A message with no mission refers to a challenge, and underscores in its name become
			// spaces. For example, target 500 in THREE_POINT_SHOOTOUT reads "Score 500 or more in
			// THREE POINT SHOOTOUT."
			if(m == null)
			{
				Challenge challenge = grid.GridInstances[index].GetComponent<PhoneMessage>().ReferencedChallenge;
				messageBubbleLabel.text = "Score "+challenge.score_target+" or more in "+challenge.challenge_Name.Replace("_"," ")+".";
				}
			else{
			messageBubbleLabel.text =
				m.missionText;
			}
			iTween.MoveTo(tCam.gameObject,iTween.Hash("position",msgPos,"time",transTime,"islocal",true));
		}
		
	}
	
	public void OnBubblePressed(){
		((MenuWorld)master).HideCurrentMenu();
		Mission m = grid.GridInstances[selectedIndex].GetComponent<PhoneMessage>().ReferencedMission;
		if(m != null)
			m.SelectMission();
		else{
			Challenge c = grid.GridInstances[selectedIndex].GetComponent<PhoneMessage>().ReferencedChallenge;
			// Challenge mode, challenge, and challenger id are set on the game manager before any
			// scene loads.
			Manager_Game.instance.minigameMode = Manager_Game.MinigameMode.RECEIVING_CHALLENGE;
			Manager_Game.instance.currentChallenge=c;
			Manager_Game.instance.ChallengeID = c.getChallengerAccount();
			// Challenge names map to the same scene names that MenuMinigames.SetMinigame uses.
			// WATER_TOWER and unknown names load nothing. SIMULATION_GAME closes the phone only
			// when the simulated game starts.
			switch(c.challenge_Name){
			case "BALL_PUMP":
				Manager_Game.loadMinigame("BallPump");
				break;
			case "THREE_POINT_SHOOTOUT":
				Manager_Game.loadMinigame("ThreePointMinigame");
				break;
			case "LOCKER_MATCHUP":
				Manager_Game.loadMinigame("LockerMatchup");
				break;
			case "BACKBOARD_BREAKER":
				Manager_Game.loadMinigame("BackboardBreaker");
				break;
			case "HALLWAY_RUNNER":
				Manager_Game.loadMinigame("Runner");
				break;
			case "WATER_TOWER":
				break;
			case "PASS_IT":
				Manager_Game.loadMinigame("PassIt");
				break;
			case "STARS":
				Manager_Game.loadMinigame("Stars");
				break;
			case "THEATER":
				Manager_Game.loadMinigame("Theater");
				break;
			case "SIMULATION_GAME":
				if(((MenuCourt)Manager_UI.GetUIElement(UI_ElementTypes.MENU_COURT)[0]).PressedSim())
				{
					DisplayUIElement(false);
					((MenuWorld)Manager_UI.GetUIElement(UI_ElementTypes.MENU_WORLD)[0]).State = MenuWorld.subMenus.subCourt;
				}
				break;
			default:
			break;
		}
		}
	}
	
	public void OnBackPressed(){
		switch(menuState){
		// From a message list, every grid item is hidden and the contacts come back.
		case MenuState.MESSAGE_SELECT:
			contactButtons.SetActiveRecursively(true);
			for(int i = 0; i<grid.GridInstances.Length;i++){
				grid.GridInstances[i].SetActiveRecursively(false);
			}
			backButton.SetActiveRecursively(false);
			menuState = MenuState.CONTACT_SELECT;
			break;
		case MenuState.MESSAGE:
			// From an open bubble, dragging is re-enabled and the camera tweens back to returnPos.
			tCam.GetComponent<UIDraggableCamera>().enabled = true;
			iTween.MoveTo(tCam.gameObject,iTween.Hash("position",returnPos,"time",transTime,"islocal",true));
			menuState = MenuState.MESSAGE_SELECT;
			break;
		}
	}
	
	/// <summary>
	/// The first mission of each non-empty group goes into consecutive grid slots, skipping empty
	/// groups, with dragging off on those slots. This overload doesn't size the grid, so it must
	/// already hold enough instances.
	/// </summary>
	public void SetupMessages(){
		int slot = 0;
		for(int i = 0;i<missionGroups.Length;i++){
			if(missionGroups[i] != null && missionGroups[i].Length>0)
			{
				grid.GridInstances[slot].GetComponent<PhoneMessage>().Setup(missionGroups[i][0],gameObject,tCam.gameObject,i);
				grid.GridInstances[slot].GetComponent<UIDragCamera>().enabled = false;
				slot++;
			}
		}
		
	}
	
	public void SetupMessages(int category){
		if(category<4){
			grid.InstantiateElements(missionGroups[category].Length);
			for(int i = 0; i<missionGroups[category].Length;i++){
				grid.GridInstances[i].GetComponent<PhoneMessage>().Setup(missionGroups[category][i],gameObject,tCam.gameObject,i);
				// Dragging is on only when the list is longer than minDisplayed. With minDisplayed
				// 4, five missions can scroll and four cannot.
				grid.GridInstances[i].GetComponent<UIDragCamera>().enabled = minDisplayed < missionGroups[category].Length;
			}
		}
		else{
			grid.InstantiateElements(Manager_Challenges.challenges_recieved.Count);
			int i = 0;
			// Challenges fill the slots in the order that challenges_recieved.Values enumerates
			// them.
			foreach(Challenge c in Manager_Challenges.challenges_recieved.Values){
				grid.GridInstances[i].GetComponent<PhoneMessage>().Setup(c,gameObject,tCam.gameObject,i);
				grid.GridInstances[i].GetComponent<UIDragCamera>().enabled = minDisplayed < Manager_Challenges.challenges_recieved.Count;
				i++;
			}
		}
	}
}
