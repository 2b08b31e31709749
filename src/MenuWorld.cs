/*
 * The main world screen's button bar routes presses to sub-menus and records which one is open in
 * state. Each Pressed method first calls HideCurrentMenu, which closes the menu named by state and
 * resets it to subNone. It then opens the new menu and sets state to match. PressedCancel and the
 * menus' own close paths return state to subNone. The same object also places tutorial arrows,
 * moves the button panel, shows the mission count and maps the camera slider onto the world
 * camera's height and tilt.
 */
using UnityEngine;
using System;

[AddComponentMenu("Menus/World Menu")]
public class MenuWorld : UI_Element
{
	public enum subMenus
	{
		subNone,
		subBuild,
		subRoster,
		subCourt,
		subMissions,
		subPhone,
		subMissionComplete,
		subMinigames,
		subMap,
		subCash,
		subChallenge
	}
	
	public enum ArrowLocation
	{
		COURT_BUTTON,
		ROSTER_BUTTON,
		INVITE_BUTTON,
		BUILD_BUTTON,
		MESSAGES_BUTTON,
		NONE
	}
	
	/// <summary>
	/// Both managers are found by scene search in Start and used by the dialog buttons.
	/// </summary>
	Manager_UI uiManager;
	Manager_Game gManager;
	
	public GameObject buildButton;
	public UILabel buildLabel;
	public GameObject rosterButton,missionsButton,minigameButton,exitCourtButton;
	
	public override UI_Element.UI_ElementTypes UI_ElementType 
	{
		get 
		{
			return UI_Element.UI_ElementTypes.MENU_WORLD;
		}
	}
	
	public float animInTime,animOutTime;
	public GameObject locationTag;
	public UILabel notifierLabel;
	
	public GameObject clickTag;
	public GameObject buttonPanel;
	public GameObject buildingPopup;
	
	public GameObject messageNotifier,messageNumberIndicator;
	public UILabel messageNumberLabel;
	
	/// <summary>
	/// Overwritten in DisplayUIElement by a scene-wide search, so any inspector contents are
	/// replaced on the first open.
	/// </summary>
	public UIStateColors[] stateColors;
	
	public UISlider worldCamslider;
	
	public float worldCamMaxHeight_web = 200;
	public float worldCamMinHeight_web = 80;
	public float worldCamMaxHeight_iOS = 120;
	public float worldCamMinHeight_iOS = 80;
	/// <summary>
	/// Lerp bounds for OnSliderChange, filled in Start.
	/// </summary>
	private float worldCamMaxHeight;
	private float worldCamMinHeight;
	
	/// <summary>
	/// Tilt range in degrees for the camera's x rotation, paired with the height range: slider 0
	/// gives the lowest and flattest view, 1 the highest and steepest.
	/// </summary>
	private float worldCamMaxRotation = 46.7f;
	private float worldCamMinRotation = 33.4f;
	
	/// <summary>
	/// Arrow target kept while the menu is hidden so SetArrow can reapply it when the menu opens.
	/// </summary>
	private ArrowLocation curArrowLocation = ArrowLocation.NONE;
	
	public bool NeedsTip
	{
		get
		{
			return needsTip;
		}
		set
		{
			needsTip = value;
		}
	}
	
	public subMenus State
	{
		get
		{
			return state;
		}
		set
		{
			state = value;
		}
	}
	
	public Location_World location_CourtZoom;
	
	public float slideDistance;
	/// <summary>
	/// While true, Open, ShowButtonPanel and HideButtonPanel return without acting.
	/// </summary>
	private bool isLocked;
	
	public void DisableAll()
	{
		buttonPanel.SetActiveRecursively(false);
	}
	
	public void EnableAll()
	{
		this.gameObject.SetActiveRecursively(true);
	}

	public float GetMaxCameraHeight()
	{
		return worldCamMaxHeight;
	}

	// Use this for initialization
	void Start () 
	{
		// Web heights are always used here; nothing reads the iOS fields.
		worldCamMaxHeight = worldCamMaxHeight_web;
		worldCamMinHeight = worldCamMinHeight_web;
		
		// Every lookup here is a scene-wide search done once; the menus found must already exist
		// in the scene when Start runs.
		gManager = FindObjectOfType(typeof(Manager_Game)) as Manager_Game;
		uiManager = FindObjectOfType(typeof(Manager_UI)) as Manager_UI;
		
		bCam = FindObjectOfType(typeof(builderCam)) as builderCam;
		build = FindObjectOfType(typeof(MenuBuilder)) as MenuBuilder;
		roster = FindObjectOfType(typeof(MenuRoster)) as MenuRoster;
		court = FindObjectOfType(typeof(MenuCourt)) as MenuCourt;
		missions = FindObjectOfType(typeof(MenuMissions)) as MenuMissions;
		messages = FindObjectOfType(typeof(MenuPhoneMessages)) as MenuPhoneMessages;

		if (clickTag)
			clickTag.SetActiveRecursively(false);
		
		this.state = subMenus.subNone;
	}
	
	public void LevelLoaded()
	{
		// Standalone court in environment mode uses the build button to open the court editor and
		// offers an exit button; buildMenuColors needs at least two entries, index 1 here and
		// index 0 below.
		if (Manager_Game.instance.standaloneCourt && Manager_Game.CurrentGameMode == Manager_Game.GameMode.ENVIRONMENT)
		{//standAlone court mode, we show different buttons, and only really build court
			buildLabel.text = "EDIT COURT";
			exitCourtButton.gameObject.SetActiveRecursively(true);
			buildMenuBackgroud.enabled = true;
			buildMenuBackgroud.color = buildMenuColors[1];
		}
		else
		{
			buildLabel.text = "BUILD";
			exitCourtButton.gameObject.SetActiveRecursively(false);
			buildMenuBackgroud.enabled = false;
			buildMenuBackgroud.color = buildMenuColors[0];
		}
	}
	
	public override void DisplayUIElement (bool active, UI_Element m)
	{
		//get the state buttons of this scene and make sure they are in the default state, this is just for safety
		stateColors = (UIStateColors[]) FindObjectsOfType(typeof(UIStateColors));
		foreach (UIStateColors colors in stateColors)
		{
			colors.currentState = 0;
		}
        
		if (active)
		{
			Open(m);
			buildingPopup.SetActiveRecursively(false);
			ShowMessageNotifier(false);
			UpdateMissionNumber();
			
			// Minigame and challenge menus are cached lazily from the first registered element of
			// their type, because Start does not fill them.
			if (minigames == null)
				minigames = (MenuMinigames)Manager_UI.GetUIElement(UI_ElementTypes.MENU_MINIGAMES)[0];
			
			if (challenges == null)
				challenges = (MenuChallenge_Select)Manager_UI.GetUIElement(UI_ElementTypes.MENU_CHALLENGE_SELECT)[0];
			
			// Standalone court hides the camera slider; otherwise the exit-court button is hidden.
			if (Manager_Game.instance.standaloneCourt)
				ActivateCamSlider(false);
			else
				exitCourtButton.SetActiveRecursively(false);
			
			// The slider is also hidden whenever the court menu is showing, so camera height
			// cannot be changed over the court view.
			if (Manager_UI.GetUIElement(UI_ElementTypes.MENU_COURT)[0].gameObject.active == true)
				ActivateCamSlider(false);
			
			// Applies any arrow requested by ActivateArrow while this menu was inactive.
			SetArrow();
		}
		else
		{
			Close();
		}
		
		// The friends menu opens and closes together with this one in both branches.
		Manager_UI.GetUIElement(UI_ElementTypes.MENU_FRIENDS)[0].DisplayUIElement(active, m);
	}
	
	private void Open(UI_Element m)
	{
		
		// prevent some user input while animating world in
		if (isLocked)
		{
			return;
		}

		// make live again so player can tap buttons
		EnableAll();
		
		ShowButtonPanel();
		
	}
	
	private void Close()
	{
		this.gameObject.SetActiveRecursively(false);
		exitCourtButton.SetActiveRecursively(false);
	}




	
	/// <summary>
	/// Flags set by the panel and click-tag methods.
	/// </summary>
	bool showPanel;
	bool showArrow;
	bool needsTip = false;
	builderCam bCam;
	
	private subMenus state;
	private bool hideMissions;
	private bool hideBuilder;
	private bool hideRoster;
	
	
	private MenuBuilder build;
	private MenuRoster roster;
	private MenuLevelSelect levelSelect;
	private MenuCourt court;
	private MenuMissions missions;
	private MenuPhoneMessages messages;
	private MenuMinigames minigames;
	private MenuChallenge_Select challenges;
	
	public Transform extendPosition,hidePosition;
	
	public GameObject courtButton;
	public GameObject inviteButton;
	public GameObject messagesButton;
	
	public GameObject clickArrow;
	
	public Color[] buildMenuColors;
	public UISprite buildMenuBackgroud;


	/// <summary>
	/// Sets state without calling HideCurrentMenu first, so an already open menu stays up.
	/// </summary>
	void PressedMissions()
	{
		Debug.Log("PressedMissions()");
		missions.DisplayUIElement(true, this);
		state = subMenus.subMissions;
		if (FSAudio.Self) { FSAudio.PlaySound(FSAudio.UIButton); }
	}
	
	void PressedMessages()
	{
		// Toggles the phone; the closing branch cancels through the phone menu and resets state
		// directly instead of going through HideCurrentMenu.
		if (state != subMenus.subPhone)
		{
			HideCurrentMenu();
			messages.menuState = MenuPhoneMessages.MenuState.CONTACT_SELECT;
			messages.DisplayUIElement(true, this);
			state = subMenus.subPhone;
		}
		else
		{
			messages.PressedCancel();
			state = subMenus.subNone;
		}
		
		if (FSAudio.Self) { FSAudio.PlaySound(FSAudio.UIButton); }
	}
	
	public void PressedMissionDetails(Mission m)
	{
		// The mission is set before the phone is shown so the phone menu has it when it opens; on
		// the closing branch it is still stored.
		messages.jumpToMission = m;
		if (state != subMenus.subPhone)
		{
			HideCurrentMenu();
			messages.DisplayUIElement(true, this);
			state = subMenus.subPhone;
		}
		else
		{
			messages.DisplayUIElement(false);
			state = subMenus.subNone;
		}
	}
	
	public void PressedBuild()
	{
		// In normal play the builder opens only if UserActionLock allows it; a rejected press
		// returns before the button sound.
		if (!Manager_Game.instance.standaloneCourt)
		{
			if (!UserActionLock.CheckAction(UserActionLock.UserAction.OPEN_BUILDER)) return;
			
			// Reopens when state says build but the builder was closed elsewhere, so a stale state
			// value does not block the press.
			if (state != subMenus.subBuild || !build.gameObject.active) 
			{
				HideCurrentMenu();
				Debug.Log("PressedBuild()");

				build.DisplayUIElement(true, this);
				state = subMenus.subBuild;

				// The world bar hides while the builder is up; PressedCancel in subBuild brings it
				// back.
				DisplayUIElement(false);
			}
		}
		else
		{
			// Standalone court: the build button opens the court editor through the court menu,
			// with OpenEditor set before display.
			if (state != subMenus.subCourt || !Manager_UI.GetUIElement(UI_ElementTypes.MENU_COURTEDITOR)[0].gameObject.active) 
			{
				HideCurrentMenu();
				Debug.Log("PressedBuild()");
				court.OpenEditor = true;
				court.DisplayUIElement(true, this);
				state = subMenus.subCourt;
				
				DisplayUIElement(false);
			}
		}
		
		if (FSAudio.Self) { FSAudio.PlaySound(FSAudio.UIButton); }
	}
	
	public void PressedRoster()
	{
		if (!UserActionLock.CheckAction(UserActionLock.UserAction.OPEN_ROSTER)) return;
		
		if (state != subMenus.subRoster || !roster.gameObject.active)
		{
			HideCurrentMenu();
			roster.DisplayUIElement(true, this);
			state = subMenus.subRoster;
		}
		if (FSAudio.Self) { FSAudio.PlaySound(FSAudio.UIButton); }
	}
	
	void PressedChallenges()
	{
		// Pressing while the challenge menu is open and current closes it.
		if (state != subMenus.subChallenge || !challenges.gameObject.active)
		{
			HideCurrentMenu();
			state = subMenus.subChallenge;
			challenges.DisplayUIElement(true, this);
		}
		else
		{
			HideCurrentMenu();
		}
		if (FSAudio.Self) { FSAudio.PlaySound(FSAudio.UIButton); }
	}
	
	void PressedMinigames()
	{
		// Three cases: a different menu open switches to minigames, minigames open and visible
		// closes it, and a state of minigames with the menu already hidden reopens it.
		if (state != subMenus.subMinigames)
		{
			HideCurrentMenu();
			state = subMenus.subMinigames;
			minigames.DisplayUIElement(true, this);
		}
		else if (minigames.gameObject.active)
		{
			HideCurrentMenu();
		}
		else
		{
			HideCurrentMenu();
			state = subMenus.subMinigames;
			minigames.DisplayUIElement(true, this);
		}
		
		if (FSAudio.Self) { FSAudio.PlaySound(FSAudio.UIButton); }
	}
	
	public void PressedCourt()
	{
		// Ignored unless no sub-menu is open.
		if (state != subMenus.subNone) return;
		
		bCam.BlendTo("court");

		state = subMenus.subCourt;

		Manager_UI.EnableUIElement(UI_Element.UI_ElementTypes.MENU_COURT, this);
		Manager_UI.EnableWorldScroll(false);

		UICamera cam = Camera.main.GetComponent<UICamera>();
		// XOR flips the Default layer bit in the UI camera's event mask, so world objects stop
		// receiving UI events; the subCourt branch of PressedCancel flips it back, and the two
		// calls must stay paired or the bit ends up inverted.
		cam.eventReceiverMask = cam.eventReceiverMask ^ (1 << LayerMask.NameToLayer("Default"));
	}
	
	public void PressedCourtLocation()
	{
		if (Manager_Game.currentEnvironment == Manager_Game.Environment.Tutorial)
		{
			// Tutorial path clears the open menu first so PressedCourt, which requires subNone,
			// goes ahead, then shows as many court players as the coach has slots.
			HideCurrentMenu();
			Manager_UI.ScrollingEnabled = true;
			Manager_Game.Camera_BlendtoCourt();
			PressedCourt();
			Manager_Game.courtManager.SetPlayersDisplayed(FSSave.GetCoach().numPlayerSlots);
		}
		else
		{
			// Outside the tutorial the camera only blends while world scrolling is enabled.
			if (!Manager_UI.ScrollingEnabled) return;
			
			Manager_Game.Camera_BlendtoCourt();
		}
	}
	
	/// <summary>
	/// Undoes what the open sub-menu changed on the world view: re-shows this menu for build, court
	/// and cash, and for court also restores the event mask and camera. Every state, including ones
	/// with no case, ends as subNone.
	/// </summary>
	public override void PressedCancel ()
	{
		switch(state)
		{
			case subMenus.subBuild:
			{
				DisplayUIElement(true);
				break;
			}
			case subMenus.subRoster:
			{
				bCam.BlendTo("main");
				break;
			}
			case subMenus.subCourt:
			{
				DisplayUIElement(true);

				UICamera cam = Camera.main.GetComponent<UICamera>();
				cam.eventReceiverMask = cam.eventReceiverMask ^ (1 << LayerMask.NameToLayer("Default"));
				
				bCam.BlendTo("main");
				break;
			}
			case subMenus.subCash:
			{
				DisplayUIElement(true);
				break;
			}
		}
		
		state = subMenus.subNone;
	}
	
	public void PressedCashButton()
	{
		// Only opens; pressing again while cash is current just plays the sound.
		if (state != subMenus.subCash)
		{
			HideCurrentMenu();
			Manager_UI.GetUIElement(UI_ElementTypes.MENU_CASH)[0].DisplayUIElement(true, this);
			DisplayUIElement(false);
			state = subMenus.subCash;
		}
		if (FSAudio.Self) { FSAudio.PlaySound(FSAudio.UIButton); }
	}

	public void PressedEarnCoins()
	{
		Manager_Game.iapManager.EarnCurrency();
	}

	public void PressedMapButton()
	{
		if (state != subMenus.subMap)
		{
			HideCurrentMenu();
			if (levelSelect == null)
				levelSelect = (MenuLevelSelect)Manager_UI.GetUIElement(UI_ElementTypes.MENU_LEVELSELECT)[0];
			
			levelSelect.DisplayUIElement(true, this);
			state = subMenus.subMap;
		}
		else
		{
			HideCurrentMenu();
		}
	}
	
	public void PressedMainMenu()
	{
		gManager.LoadMainMenuDialog();
	}
	
	public void PressedTrophiesButton()
	{
		gManager.LoadTrophyDialog();
	}
	
	public void PressedExitCourt()
	{
		Manager_UI.ScrollingEnabled = true;

		// Levels 0 and 1 both go to the street environment; any other level loads nothing, though
		// scrolling is still re-enabled.
		switch(FSUtility.curLevel)
		{
			case 0:
			{
				Manager_Game.LoadEnvironment(Manager_Game.Environment.Street);
				break;
			}
			case 1:
			{
				Manager_Game.LoadEnvironment(Manager_Game.Environment.Street);
				break;
			}
			case 2:
			{
				Manager_Game.LoadEnvironment(Manager_Game.Environment.College);
				break;
			}
			case 3:
			{
				Manager_Game.LoadEnvironment(Manager_Game.Environment.Professional);
				break;
			}
		}
	}
	
	public void SetLocationTag()
	{
	}
	
	/// <summary>
	/// The click tag is reparented under the given sprite so it follows it, with offset in the
	/// sprite's local space.
	/// </summary>
	public void PlaceClickTag(Transform sprite, Vector3 offset)
	{
		showArrow = true;
		
		if (clickTag)
		{
			clickTag.SetActiveRecursively(true);
			clickTag.transform.parent = sprite;
			clickTag.transform.localPosition = offset;
		}
	}
	
	public void HideClickTag()
	{
		showArrow = false;
		
		if (clickTag)
		{
			clickTag.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Only the colliders are turned off, so the buttons stay visible but cannot be pressed.
	/// </summary>
	public void HideButtons(bool missions, bool builder, bool roster)
	{
		hideMissions = missions;
		hideBuilder = builder;
		hideRoster = roster;
		
		missionsButton.GetComponent<Collider>().enabled = !hideMissions;
		buildButton.GetComponent<Collider>().enabled = !hideBuilder;
		rosterButton.GetComponent<Collider>().enabled = !hideRoster;
	}
	
	public void HideAllButtons(bool hide)
	{
		HideButtons(hide, hide, hide);
	}
	
	public void HideButtonPanel()
	{
		if (isLocked)
		{
			return;
		}

		// Tweens in the panel's local space toward the hide marker over animOutTime.
		iTween.MoveTo(buttonPanel, iTween.Hash("position",hidePosition.localPosition,
											   "time",animOutTime,
											   "easeType",iTween.EaseType.linear,
											   "islocal",true));
		showPanel = false;
	}
	
	public void ShowButtonPanel()
	{
		if (isLocked)
		{
			return;
		}

		iTween.MoveTo(buttonPanel, iTween.Hash("position",extendPosition.localPosition,
											   "time",animOutTime,
											   "easeType",iTween.EaseType.linear,
											   "islocal",true));
		showPanel = true;
	}
	
	public void ShowMessageNotifier(bool show)
	{
		messageNotifier.SetActiveRecursively(show);
	}
	
	public void SetLocked(bool locked)
	{
		isLocked = locked;
	}

	/// <summary>
	/// Each state maps to the menu it opened; states without a case, such as subNone, only get
	/// reset.
	/// </summary>
	public void HideCurrentMenu()
	{
		if (state == subMenus.subNone)
		{
			return;
		}
		else
		{
			switch(state)
			{
				case subMenus.subBuild:
				{
					build.DisplayUIElement(false);
					break;
				}
				case subMenus.subCourt:
				{
					Manager_UI.GetUIElement(UI_ElementTypes.MENU_COURTEDITOR)[0].DisplayUIElement(false);
					break;
				}
				case subMenus.subMissions:
				{
					missions.DisplayUIElement(false);
					break;
				}
				case subMenus.subPhone:
				{
					messages.PhoneDeactivateTransition();
					break;
				}
				case subMenus.subRoster:
				{
					roster.DisplayUIElement(false);
					break;
				}
				case subMenus.subMissionComplete:
				{
					Manager_UI.GetUIElement(UI_ElementTypes.MISSION_COMPLETE)[0].DisplayUIElement(false);
					break;
				}
				case subMenus.subMinigames:
				{
					minigames.DisplayUIElement(false);
					break;
				}
				case subMenus.subMap:
				{
					messages.PhoneDeactivateTransition();
					break;
				}
				case subMenus.subCash:
				{
					Manager_UI.GetUIElement(UI_ElementTypes.MENU_CASH)[0].DisplayUIElement(false);
					break;
				}
				case subMenus.subChallenge:
				{
					challenges.DisplayUIElement(false);
					break;
				}
			}
			
			state = subMenus.subNone;
		}
	}
	
	public void UpdateMissionNumber()
	{
		// Hides the count badge for a null or empty mission list; with three active missions the
		// label reads "3".
		if (Manager_Game.mManager.activeMissions==null||Manager_Game.mManager.activeMissions.Length==0)
		{
			messageNumberIndicator.SetActiveRecursively(false);
		}
		else
		{
			messageNumberLabel.text = Manager_Game.mManager.activeMissions.Length.ToString();
			messageNumberIndicator.SetActiveRecursively(true);
		}
	}
	
	void OnSliderChange()
	{
		if (Manager_Game.gameCamera != null)
		{
			Vector3 newPos = Manager_Game.gameCamera.transform.localPosition;
			// Slider value interpolates height and tilt together; for example 0.5 with the web
			// heights gives height 140 and tilt about 40.05 degrees.
			newPos.y = Mathf.Lerp(worldCamMinHeight,worldCamMaxHeight,worldCamslider.sliderValue); 
			
			// Only the x Euler angle changes; y and z keep the camera's current heading.
			Quaternion newQ = Manager_Game.gameCamera.transform.rotation;
			float newX = Mathf.Lerp(worldCamMinRotation,worldCamMaxRotation,worldCamslider.sliderValue);
			newQ.eulerAngles = new Vector3(newX,newQ.eulerAngles.y,newQ.eulerAngles.z);
			
			Manager_Game.gameCamera.transform.localPosition = newPos;
			Manager_Game.gameCamera.transform.rotation = newQ;
		}
	}
	
	public void ActivateCamSlider(bool activate)
	{
		worldCamslider.gameObject.SetActiveRecursively(activate);
		// The slider is reset to its top value each time it is shown or hidden.
		worldCamslider.sliderValue = 1;
	}
	
	public void ActivateArrow(ArrowLocation location, bool activate)
	{
		if (!activate)
		{
			curArrowLocation = ArrowLocation.NONE;
		}
		else
		{
			curArrowLocation = location;
		}
		
		// While this menu is inactive the location is only stored; DisplayUIElement applies it on
		// the next open.
		if (this.gameObject.active)
			SetArrow();
	}
	
	void SetArrow()
	{
		// Moves the arrow to the button's world position; an unknown value leaves the arrow as it
		// is.
		switch (curArrowLocation)
		{
			case ArrowLocation.NONE:
				clickArrow.SetActiveRecursively(false);
				break;
			case ArrowLocation.BUILD_BUTTON:
				clickArrow.transform.position = buildButton.transform.position;
				clickArrow.SetActiveRecursively(true);
				break;
			case ArrowLocation.COURT_BUTTON:
				clickArrow.transform.position = courtButton.transform.position;
				clickArrow.SetActiveRecursively(true);
				break;
			case ArrowLocation.INVITE_BUTTON:
				clickArrow.transform.position = inviteButton.transform.position;
				clickArrow.SetActiveRecursively(true);
				break;
			case ArrowLocation.MESSAGES_BUTTON:
				clickArrow.transform.position = messagesButton.transform.position;
				clickArrow.SetActiveRecursively(true);
				break;
			case ArrowLocation.ROSTER_BUTTON:
				clickArrow.transform.position = rosterButton.transform.position;
				clickArrow.SetActiveRecursively(true);
				break;
		}
	}
}
