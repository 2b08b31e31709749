/*
 * Keeps one registry of every UI_Element in the scene and a queue of dialog and mission-complete
 * notifications, and sends show, hide and arrow requests to the elements by their type. Start
 * registers the elements and hides each one, creates the queue and registers this object with
 * Manager_Game; the object survives scene loads, so the queue does too. The public DisplayDialog,
 * DisplayImageDialog_Actor and DisplayMissionCompleteBadge calls either show at once through the
 * private DisplayNotification or, when a notification is on screen or display is blocked, append a
 * NotificationRequest. OnNotificationClose pops the next request in arrival order, and
 * OnLevelWasLoaded resumes the queue after a scene load unless a minigame is running. The static
 * helpers look elements up in the shared allElements array, so they depend on RegisterAllElements
 * having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class which organizes communication between external User Interface elements.
/// This class serves as container for global references to UI GameObjects and Scripts and handles calls on these objects.
/// </summary>
public class Manager_UI : MonoBehaviour 
{
	
	//Attributes for Dialog-Notifications
	public bool isDisplayingNotification = false;
	/// <summary>
	/// Add appends at the end and OnNotificationClose takes index 0, so requests are shown in the
	/// order they were made. The list is created in Start, so the queueing calls need Start to have
	/// run first.
	/// </summary>
	private ArrayList notificationQueue;//Store notifications to be displayed in a FIFO queue
	
	//Attributes for whole UI
	private Manager_Game manager;
	
	// + + + + + + + + + + + + + + + + + +
	// All registered UI-Elements
	private static UI_Element[] allElements;
	
	//last UI elements displayed
	public static UI_Element.UI_ElementTypes[] lastElementSet;
	
	//the background panel used for world scrolling
	private static Collider backgroundPanelCollider;
	
	//whether the user's can scroll the world or not
	private static bool scrollingEnabled = true;
	
	//flags for javascript bridge
	private static Dictionary<string, int> jsBridgeFlags;
	// + + + + + + + + + + + + + + + + + +
	
	/// <summary>
	/// Whether or not the ui manager has approval to display a notification
	/// </summary>
	public bool canDisplayNotificaion = true;
	
	/// <summary>
	/// Scrolling enabled property.
	/// </summary>
	public static bool ScrollingEnabled
	{
		// Both accessors work on the static scrollingEnabled flag that EnableWorldScroll also
		// sets. Assigning here changes only that flag; the background panel collider, the world
		// menu camera slider and the camera event mask keep their state, because only
		// EnableWorldScroll updates them.
		get
		{
			return scrollingEnabled;
		}
		
		set
		{
			scrollingEnabled = value;
		}
	}
	
	/// <summary>
	/// Nexts the type of the notification.
	/// </summary>
	/// <returns>
	/// The notification type.
	/// </returns>
	public notificationType NextNotificationType()
	{
		// Reads the type of the oldest waiting request without removing it. The index and cast
		// need a non-empty queue, which NotificationQueueEmpty reports. The request now on screen
		// is not counted, since OnNotificationClose removes each entry as it shows it.
		return ((NotificationRequest)notificationQueue[0]).notification;
	}
	
	
	public bool NotificationQueueEmpty()
	{
		// True when nothing waits. A dialog can still be on screen while this is true;
		// isDisplayingNotification tracks that separately.
		return notificationQueue.Count == 0;
	}
	
	// MONOBEHAVIOUR -------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------
	/**
	 * Unity MonoBehaviour - Gets called upon instantiation
	 * 
	 */
	void Start ()
	{
		//prevent destruction upon level load
		DontDestroyOnLoad(this.gameObject);
		
		//Register all UI Elements for the application
		RegisterAllElements();
		
		//Initialize Notification Queue
		notificationQueue = new ArrayList();
		
		//Find Game Manager
		manager = (Manager_Game)FindObjectOfType(typeof(Manager_Game));
		
		//Register Manager at Game Manager
		Manager_Game.RegisterManager(Manager_Game.ManagerType.UI, this);
		
	}
	
	/// <summary>
	/// Start keeps this object across scene loads, so the queue built up in the previous scene is
	/// still here when this runs. Each load sets canDisplayNotificaion afresh from the current game
	/// mode.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		//if we are loading a game with a web view going, don't evaluate notifications
		if(Manager_Game.CurrentGameMode.Equals(Manager_Game.GameMode.MINIGAME))
		{
			// In minigame mode every later DisplayDialog, DisplayImageDialog_Actor or
			// DisplayMissionCompleteBadge call is queued instead of shown. The queue stays
			// untouched until a later load outside minigame mode.
			canDisplayNotificaion = false;
			// Returning here skips the queue check below, so no request is popped while the
			// minigame scene is loaded.
			return;
		}
		else
		{
			//otherwise, we can display the stored nofication
			canDisplayNotificaion = true;
			
			//if we aren't displaying a notification, and we have notifications
			if(!isDisplayingNotification && notificationQueue.Count!=0)
			{
				// With a non-empty queue, OnNotificationClose shows the oldest request and sets
				// isDisplayingNotification, so queued items resume one at a time. The check on
				// isDisplayingNotification keeps this from replacing a dialog that is already on
				// screen.
				OnNotificationClose();
			}
		}
	}
	
	/// <summary>
	/// Gets the UI elements of a given type
	/// </summary>
	/// <returns>
	/// The UI element.
	/// </returns>
	/// <param name='type'>
	/// Type.
	/// </param>
	public static UI_Element[] GetUIElement(UI_Element.UI_ElementTypes type)
	{
		// Gathers every registered element whose type matches, in the order of allElements.
		List<UI_Element> output = new List<UI_Element>();
		
		// With no registry this returns null, while a registry with no match returns an empty
		// array. Callers that index [0], such as EnableWorldScroll, ActivateArrow and
		// DisplayNotification, need at least one registered element of the type.
		if(allElements==null || allElements.Length==0)
			return null;
		
		foreach(UI_Element e in allElements)
		{
			if(e.UI_ElementType.Equals(type))
				output.Add(e);
		}
		
		return output.ToArray();
	}
	
	/// <summary>
	/// Enables world scrolling if true, and disables if false
	/// </summary>
	/// <param name='enabled'>
	/// Enabled.
	/// </param>
	public static void EnableWorldScroll(bool enabled)
	{
		//load up the background panel if we haven't already
		if(backgroundPanelCollider == null)
		{
			// The collider is looked up once and kept in a static. This needs a registered
			// BACKGROUND_PANEL element with a collider on it or a child; the panel may be hidden.
			backgroundPanelCollider = GetUIElement(UI_Element.UI_ElementTypes.BACKGROUND_PANEL)[0].gameObject.GetComponentsInChildren<Collider>(true)[0];
		}
		
		//enable the collider on the panel
		backgroundPanelCollider.enabled = enabled;
		
		//set global scroll flag
		scrollingEnabled = enabled;
		
		//activate or deactivate the slider on the world menu
		(GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0] as MenuWorld).ActivateCamSlider(enabled);
		
		
		
		//to reset the bounds of the camera so that it doesn't interfere with display objects loaded from other locations
		if(enabled && Camera.main!=null && Camera.main.GetComponent<UICamera>()!=null)
		{
			// The collider, flag and slider steps above run for both values. The mask change below
			// runs only when enabling, and only when the main camera carries a UICamera.
			UICamera cam = Camera.main.GetComponent<UICamera>();
			// Shift binds tighter than OR, so this ORs the Default layer bit into the event mask
			// and leaves the other bits set. Default is layer 0, so 1 << 0 = 1 and a mask of 256
			// becomes 257. Disabling scrolling does not clear the bit again.
			cam.eventReceiverMask = (int)cam.eventReceiverMask | 1 << LayerMask.NameToLayer("Default");
		}
		
	}
	
	/// <summary>
	/// Deactivates the game object of all others elements registered.
	/// </summary>
	public static void DeactivateAllUIElements()
	{
		//list saving active elements
		List<UI_Element.UI_ElementTypes> activeTypes = new List<UI_Element.UI_ElementTypes>();
		
		//all elements registered
		foreach(UI_Element element in allElements)
		{
			//active?
			if(element.gameObject.active)
			{
				//save state
				activeTypes.Add(element.UI_ElementType);
				// Only elements whose GameObject was active are recorded, so elements that were
				// already hidden stay hidden on restore. If two active elements share a type, that
				// type is listed twice. Unlike EnableUIElement, this loop has no null check on
				// allElements, so RegisterAllElements must have run.
				element.DisplayUIElement(false);
			}
		}
		// Replaces any earlier saved set. For example, with MENU_WORLD and DIALOG_VIEW active, the
		// set becomes [MENU_WORLD, DIALOG_VIEW], and a later RestoreLastUIElementSet enables
		// exactly those types.
		lastElementSet = activeTypes.ToArray();
	}
	
	/// <summary>
	/// Deactivates the game object of all others elements registered the
	/// state is saved for later if so specified in the boolean parameter saveState
	/// </summary>
	/// <param name='saveState'>
	/// Save state.
	/// </param>
	public static void DeactivateAllUIElements(bool saveState)
	{
		// true saves the set through the other overload. false hides the same elements but leaves
		// lastElementSet as it was, so a restore after an unsaved call brings back the set from
		// the last saving call.
		if(saveState)
		{
			DeactivateAllUIElements();
		}else{
			// Same hide loop as the saving overload, without recording any types.
			foreach(UI_Element element in allElements)
			{
				//active?
				if(element.gameObject.active)
				{
					element.DisplayUIElement(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Restores the last ui element set displayed
	/// </summary>
	public static void RestoreLastUIElementSet()
	{
		// lastElementSet is only filled by a saving DeactivateAllUIElements call, so a restore
		// before any such call iterates a null array. Restoring does not clear the set, so the
		// same set can be restored again.
		EnableUIElement(lastElementSet);
	}
	
	/// <summary>
	/// Enables the ui element.
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	public static void EnableUIElement(UI_Element.UI_ElementTypes type)
	{
		// Before registration this does nothing. Every element of the type is shown, not only the
		// first.
		if(allElements==null)
			return;
		foreach(UI_Element e in allElements)
		{
			if(e.UI_ElementType.Equals(type))
				e.DisplayUIElement(true);
		}
	}
	
	/// <summary>
	/// Enables the UI elements given a list of types to show.
	/// </summary>
	/// <param name='types'>
	/// Types.
	/// </param>
	public static void EnableUIElement(UI_Element.UI_ElementTypes[] types)
	{
		foreach(UI_Element.UI_ElementTypes type in types)
		{
			// Each type goes through the single-type overload, so types are shown in array order,
			// and a type listed twice is enabled twice.
			EnableUIElement(type);
		}	
	}
	
	/// <summary>
	/// Enables the UI element specified by id.
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	/// <param name='m'>
	/// the previous UI element so that display style can be properly animated.
	/// </param>
	public static void EnableUIElement (UI_Element.UI_ElementTypes type, UI_Element m)
	{
		if(allElements==null)
			return;
		foreach(UI_Element e in allElements)
		{
			// The same m is passed to every element of the matching type.
			if(e.UI_ElementType.Equals(type))
				e.DisplayUIElement(true, m);
		}
	}
	
	/// <summary>
	/// Disables the UI element specified by id.
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	public static void DisableUIElement(UI_Element.UI_ElementTypes type)
	{
		if(allElements==null)
			return;
		foreach(UI_Element e in allElements)
		{
			// Every element of the type is hidden. The saved set is not changed, so this has no
			// effect on RestoreLastUIElementSet.
			if(e.UI_ElementType.Equals(type))
				e.DisplayUIElement(false);
		}
	}
	
	/// <summary>
	/// Disables the UI element specified by the array of types
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	public static void DisableUIElement(UI_Element.UI_ElementTypes[] types)
	{
		foreach(UI_Element.UI_ElementTypes type in types)
		{
			DisableUIElement(type);
		}	
	}
	
	// DIALOG-VIEW_________________________________________________________________________________
	//---------------------------------------------------------------------------------------------
	/**
	 * Gets called when a dialog view gets closed or a new element gets displayed.
	 * If no dialog-notifications are in local notification queue, nothing happens. Otherwise
	 * the next notification will be displayed.
	 */
	public void OnNotificationClose ()
	{
		// Only the head is shown here and the rest stay queued, so each close moves the queue on
		// by one.
		if(notificationQueue.Count!=0)
		{
			// The head is handed to DisplayNotification before it is removed. DisplayNotification
			// sets isDisplayingNotification again, so the flag stays true across the hand-over.
			// This path does not check canDisplayNotificaion.
			DisplayNotification((NotificationRequest) notificationQueue[0]);
			notificationQueue.RemoveAt(0);
		}
		else
		{
			// This is the only place in this class that clears isDisplayingNotification. A close
			// with an empty queue is what lets the next display call show at once instead of
			// queueing.
			isDisplayingNotification=false;
		}
	}
	
	/// <summary>
	/// Placeholder for displaying a simple text notification; currently does nothing.
	/// </summary>
	/// <param name='text'>
	/// Text to display.
	/// </param>
	public void DisplayNotification(string text)
	{
	}
	
	
	//notificationtype, title, text, icon, choices, choice1, choice2, choice3, choice4, sender
	public void DisplayDialog(DialogBox.Actor actor, string messageText, string buttonTitle, Recieves_Callback sender = null)
	{
		// This gate is shared by every queueing display call. A request is queued when a
		// notification is already showing or display is blocked, and shown at once otherwise. For
		// example, two DisplayDialog calls in a row show the first and queue the second, and
		// OnNotificationClose brings the second up after the first closes.
		if(isDisplayingNotification || !canDisplayNotificaion)
		{
			// Choice count 1 tells DisplayNotification which SetupDialog overload to call. Title
			// and icon stay null in the actor form.
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_ACTOR, null, messageText, 
			                                                      null, sender, 1, buttonTitle, null, null, null, null,
			                                                      null, actor);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_ACTOR, null, messageText, null, 1, buttonTitle, null, null, null, null, sender, null, actor);
		}
	}
	
	//notificationtype, title, text, icon, choices, choice1, choice2, choice3, choice4, sender
	public void DisplayDialog(DialogBox.Actor actor, string messageText, string choice1, string choice2,  Recieves_Callback sender)
	{
		// Same gate with two choices; the count 2 selects the two-button setup.
		if(isDisplayingNotification || !canDisplayNotificaion)
		{
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_ACTOR, null, messageText, 
			                                                      null, sender, 2, choice1, choice2, null, null, null,
			                                                      null, actor);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_ACTOR, null, messageText, null, 2, choice1, choice2, null, null, null, sender, null, actor);
		}
	}
	
	//notificationtype, title, text, icon, choices, choice1, choice2, choice3, choice4, sender
	public void DisplayDialog(DialogBox.Actor actor, string messageText, string choice1, string choice2, string choice3, Recieves_Callback sender)
	{
		if(isDisplayingNotification || !canDisplayNotificaion)
		{
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_ACTOR, null, messageText, 
			                                                      null, sender, 3, choice1, choice2, choice3, null, null,
			                                                      null, actor);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_ACTOR, null, messageText, null, 3, choice1, choice2, choice3, null, null, sender, null, actor);
		}
	}
	
	//notificationtype, title, text, icon, choices, choice1, choice2, choice3, choice4, sender
	public void DisplayDialog(DialogBox.Actor actor, string messageText, string choice1, string choice2, string choice3, string choice4, Recieves_Callback sender)
	{
		if(isDisplayingNotification || !canDisplayNotificaion)
		{
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_ACTOR, null, messageText, 
			                                                      null, sender, 4, choice1, choice2, choice3, choice4, null,
			                                                      null, actor);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_ACTOR, null, messageText, null, 4, choice1, choice2, choice3, choice4, null, sender, null, actor);
		}
	}
	
	//notificationtype, title, text, icon, choices, choice1, choice2, choice3, choice4, sender
	public void DisplayDialog(DialogBox.Actor actor, string messageText, string choice1, string choice2, string choice3, string choice4, string choice5, Recieves_Callback sender)
	{
		// With five choices, the count 5 selects the widest setup. The null after choice5 is the
		// linked mission, which only the badge type uses.
		if(isDisplayingNotification || !canDisplayNotificaion)
		{
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_ACTOR, null, messageText, 
			                                                      null, sender, 5, choice1, choice2, choice3, 
			                                                      choice4, choice5, null, actor);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_ACTOR, null, messageText, null, 5, choice1, choice2, choice3, choice4, choice5, sender, null, actor);
		}
	}
	
	public void Override_DisplayDialogBox(string title, string messageText, string icon, string choice1, string choice2, Recieves_Callback sender)
	{
		// Shows at once even while another notification is on screen or display is blocked, and
		// never queues. It sets up the dialog view whatever that view currently shows. The actor
		// argument is not passed on in the plain case.
		DisplayNotification(notificationType.DIALOGBOX_PLAIN, title, messageText, icon, 2, choice1, choice2, null, null, null, sender, null, DialogBox.Actor.CITY_PLANNER);
	}
	
	public void DisplayDialog(string title, string messageText, string icon, string buttonTitle, Recieves_Callback sender = null)
	{
		// Plain dialogs carry a title and an icon. The actor is fixed to CITY_PLANNER, which the
		// plain cases never pass on.
		if(isDisplayingNotification || !canDisplayNotificaion)
		{
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_PLAIN, title, messageText, 
			                                                      icon, sender, 1, buttonTitle, null, null, null, null,
			                                                      null, DialogBox.Actor.CITY_PLANNER);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_PLAIN, title, messageText, icon, 1, buttonTitle, null, null, null, null, sender, null, DialogBox.Actor.CITY_PLANNER);
		}
	}
	
	public void DisplayDialog(string title, string messageText, string icon, string choice1, string choice2, Recieves_Callback sender)
	{
		if(isDisplayingNotification || !canDisplayNotificaion)
		{
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_PLAIN, title, messageText, 
			                                                      icon, sender, 2, choice1, choice2, null, null, null,
			                                                      null, DialogBox.Actor.CITY_PLANNER);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_PLAIN, title, messageText, icon, 2, choice1, choice2, null, null, null, sender, null, DialogBox.Actor.CITY_PLANNER);
		}
	}
	
	public void DisplayDialog(string title, string messageText, string icon, string choice1, string choice2, string choice3, Recieves_Callback sender)
	{
		if(isDisplayingNotification || !canDisplayNotificaion)
		{
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_PLAIN, title, messageText, 
			                                                      icon, sender, 3, choice1, choice2, choice3, null, null,
			                                                      null, DialogBox.Actor.CITY_PLANNER);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_PLAIN, title, messageText, icon, 3, choice1, choice2, choice3, null, null, sender, null, DialogBox.Actor.CITY_PLANNER);
		}
	}
	
	public void DisplayDialog(string title, string messageText, string icon, string choice1, string choice2, string choice3, string choice4, Recieves_Callback sender)
	{
		if(isDisplayingNotification || !canDisplayNotificaion)
		{
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_PLAIN, title, messageText, 
			                                                      icon, sender, 4, choice1, choice2, choice3, choice4, null,
			                                                      null, DialogBox.Actor.CITY_PLANNER);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_PLAIN, title, messageText, icon, 4, choice1, choice2, choice3, choice4, null, sender, null, DialogBox.Actor.CITY_PLANNER);
		}
	}
	
	public void DisplayDialog(string title, string messageText, string icon, string choice1, string choice2, string choice3, string choice4, string choice5, Recieves_Callback sender)
	{
		if(isDisplayingNotification || !canDisplayNotificaion)
		{
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_PLAIN, title, messageText, 
			                                                      icon, sender, 5, choice1, choice2, choice3, 
			                                                      choice4, choice5, null, DialogBox.Actor.CITY_PLANNER);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_PLAIN, title, messageText, icon, 5, choice1, choice2, choice3, choice4, choice5, sender, null, DialogBox.Actor.CITY_PLANNER);
		}
	}
	
	public void DisplayImageDialog_Actor(DialogBox.Actor actor, string spriteName, string messageText, string choice1, Recieves_Callback sender)
	{
		// Image dialogs store the sprite name in the icon slot of the request, and
		// DisplayNotification passes it to SetupImageDialog as the image.
		if(isDisplayingNotification || !canDisplayNotificaion)
		{			
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_IMAGE_ACTOR, null, messageText, 
			                                                      spriteName, sender, 1, choice1, null, null, null, null,
			                                                      null, actor);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_IMAGE_ACTOR, null, messageText, spriteName, 1, choice1, null, null, null, null, sender, null, actor);
		}
	}
	
	public void DisplayImageDialog_Actor(DialogBox.Actor actor, string spriteName, string messageText, string choice1, string choice2, Recieves_Callback sender)
	{
		if(isDisplayingNotification || !canDisplayNotificaion)
		{			
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_IMAGE_ACTOR, null, messageText, 
			                                                      spriteName, sender, 2, choice1, choice2, null, null, null,
			                                                      null, actor);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_IMAGE_ACTOR, null, messageText, spriteName, 2, choice1, choice2, null, null, null, sender, null, actor);
		}
	}
	
	public void DisplayImageDialog_Actor(DialogBox.Actor actor, string spriteName, string messageText, string choice1, string choice2, string choice3, Recieves_Callback sender)
	{
		if(isDisplayingNotification || !canDisplayNotificaion)
		{			
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_IMAGE_ACTOR, null, messageText, 
			                                                      spriteName, sender, 3, choice1, choice2, choice3, null, null,
			                                                      null, actor);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_IMAGE_ACTOR, null, messageText, spriteName, 3, choice1, choice2, choice3, null, null, sender, null, actor);
		}
	}
	
	public void DisplayImageDialog_Actor(DialogBox.Actor actor, string spriteName, string messageText, string choice1, string choice2, string choice3, string choice4, Recieves_Callback sender)
	{
		if(isDisplayingNotification || !canDisplayNotificaion)
		{			
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_IMAGE_ACTOR, null, messageText, 
			                                                      spriteName, sender, 4, choice1, choice2, choice3, choice4, null,
			                                                      null, actor);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_IMAGE_ACTOR, null, messageText, spriteName, 4, choice1, choice2, choice3, choice4, null, sender, null, actor);
		}
	}
	
	public void DisplayImageDialog_Actor(DialogBox.Actor actor, string spriteName, string messageText, string choice1, string choice2, string choice3, string choice4, string choice5, Recieves_Callback sender)
	{
		if(isDisplayingNotification || !canDisplayNotificaion)
		{
			NotificationRequest request = new NotificationRequest(notificationType.DIALOGBOX_IMAGE_ACTOR, null, messageText, 
			                                                      spriteName, sender, 5, choice1, choice2, choice3, choice4, choice5,
			                                                      null, actor);
			
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.DIALOGBOX_IMAGE_ACTOR, null, messageText, spriteName, 5, choice1, choice2, choice3, choice4, choice5, sender, null, actor);
		}
	}
	
	public void DisplayMissionCompleteBadge(Mission mission, Recieves_Callback caller)
	{
		// Logs the same busy-or-blocked condition tested below, so True in the log means the badge
		// is queued rather than shown.
		Debug.Log(this.gameObject.name + "|Manager_UI: Display Mission Complete Badge - Displaying Notification "+(isDisplayingNotification || !canDisplayNotificaion));
		if(isDisplayingNotification || !canDisplayNotificaion)
		{
			//notificationtype, title, text, icon, choices, choice1, choice2, choice3, choice4, choice5, sender
			NotificationRequest request = new NotificationRequest(notificationType.MISSIONCOMPLETEBADGE,
			                                                      null,
			                                                      null,
			                                                      null,
			                                                      caller,
			                                                      0,
			                                                      null,
			                                                      null,
			                                                      null,
			                                                      null,
			                                                      null,
			                                                      mission,
			                                                      DialogBox.Actor.CITY_PLANNER);
			// Choice count 0 works here because the badge case ignores choices; the mission
			// travels in linkedMission.
			notificationQueue.Add(request);
		}
		else
		{			
			DisplayNotification(notificationType.MISSIONCOMPLETEBADGE, null, null, null, 0, null, null, null, null, null, caller, mission, DialogBox.Actor.CITY_PLANNER);
		}
	}
	
	/*
	 * Queueing Logic for Notifications
	 */	
	private class NotificationRequest
	{
		/// <summary>
		/// Selects which branch of DisplayNotification runs when the request is replayed.
		/// </summary>
		public notificationType notification;
		public string title;
		public string text;
		public string ui_icon;
		public Recieves_Callback caller;
		/// <summary>
		/// How many of choice1 to choice5 are used: 1 to 5 for the dialog types and 0 for the
		/// badge.
		/// </summary>
		public int choices;
		public string choice1;
		public string choice2;
		public string choice3;
		public string choice4;
		public string choice5;
		public Mission linkedMission;
		public DialogBox.Actor actor;
		
		/// <summary>
		/// The fields map one-to-one onto the parameters of DisplayNotification, so a queued
		/// request replays the same call that was deferred.
		/// </summary>
		public NotificationRequest(notificationType nType, string nTitle, string nText, string nUI_ICon, Recieves_Callback nCaller, int nChoices,
		                           string nChoice1, string nChoice2, string nChoice3, string nChoice4, string nChoice5, Mission nMission,
		                           DialogBox.Actor nActor)
		{
			notification = nType;
			title = nTitle;
			text = nText;
			ui_icon = nUI_ICon;
			caller = nCaller;
			choices = nChoices;
			choice1 = nChoice1;
			choice2 = nChoice2;
			choice3 = nChoice3;
			choice4 = nChoice4;
			choice5 = nChoice5;
			linkedMission = nMission;
			actor = nActor;
		}
	}
	
	private void DisplayNotification(NotificationRequest nRequest)
	{
		// The constructor takes the caller before the choice count, but DisplayNotification takes
		// the sender after choice5, so the fields are reordered here.
		DisplayNotification(nRequest.notification, nRequest.title, nRequest.text, nRequest.ui_icon, nRequest.choices, 
		                    nRequest.choice1, nRequest.choice2, nRequest.choice3, nRequest.choice4, 
		                    nRequest.choice5, nRequest.caller, nRequest.linkedMission, nRequest.actor);
	}
	
	private void DisplayNotification(notificationType type, string title, string messageText, string icon, int choices, string choice1, string choice2, string choice3, string choice4, string choice5, Recieves_Callback sender, Mission linkedMission, DialogBox.Actor actor)
	{
		// Set before any branch, so it is true even when the switch below matches no case.
		isDisplayingNotification = true;
		
		// A missing first label falls back to OK; the other choice labels get no default.
		if (choice1 == null) choice1 = "OK";
		
		
		// All four dialog types use the first registered DIALOG_VIEW element, looked up again on
		// each call.
		switch(type)
		{
			case notificationType.DIALOGBOX_PLAIN:
			// A choice count outside 1 to 5 matches no case, so nothing is shown while
			// isDisplayingNotification stays true.
			switch(choices){
				case 1:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupDialog(title, messageText, icon, choice1, sender);
					// The setup runs before the view is enabled, so the dialog already has its
					// text and buttons when it appears.
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 2:
					
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupDialog(title, messageText, icon, choice1, choice2, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 3:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupDialog(title, messageText, icon, choice1, choice2, choice3, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 4:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupDialog(title, messageText, icon, choice1, choice2, choice3, choice4, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 5:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupDialog(title, messageText, icon, choice1, choice2, choice3, choice4, choice5, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
			}
			break;
			case notificationType.DIALOGBOX_ACTOR:
			switch(choices){
				case 1:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupDialog(actor, messageText, choice1, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 2:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupDialog(actor, messageText, choice1, choice2, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 3:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupDialog(actor, messageText, choice1, choice2, choice3, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 4:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupDialog(actor, messageText, choice1, choice2, choice3, choice4, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 5:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupDialog(actor, messageText, choice1, choice2, choice3, choice4, choice5, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
			}
			break;
			case notificationType.DIALOGBOX_IMAGE_ACTOR:
			
			switch(choices){
				case 1:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupImageDialog(actor, icon, messageText, choice1, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 2:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupImageDialog(actor, icon, messageText, choice1, choice2, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 3:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupImageDialog(actor, icon, messageText, choice1, choice2, choice3, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 4:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupImageDialog(actor, icon, messageText, choice1, choice2, choice3, choice4, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 5:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupImageDialog(actor, icon, messageText, choice1, choice2, choice3, choice4, choice5, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
			}
			break;
			// The plain image form passes the icon first and then the title, while the actor image
			// form passes the actor and then the icon.
			case notificationType.DIALOGBOX_IMAGE_PLAIN:
			switch(choices){
				case 1:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupImageDialog(icon, title, messageText, choice1, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 2:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupImageDialog(icon, title, messageText, choice1, choice2, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 3:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupImageDialog(icon, title, messageText, choice1, choice2, choice3, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 4:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupImageDialog(icon, title, messageText, choice1, choice2, choice3, choice4, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
				case 5:
					((DialogBox)GetUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW)[0]).SetupImageDialog(icon, title, messageText, choice1, choice2, choice3, choice4, choice5, sender);
					EnableUIElement(UI_Element.UI_ElementTypes.DIALOG_VIEW);
					break;
			}
			break;
			case notificationType.MISSIONCOMPLETEBADGE:
			// Here the element is enabled before its script gets the mission, the reverse of the
			// order used in the dialog cases.
			EnableUIElement(UI_Element.UI_ElementTypes.MISSION_COMPLETE);
			MissionComplete script = (MissionComplete)GetUIElement(UI_Element.UI_ElementTypes.MISSION_COMPLETE)[0];
			script.SetMission(linkedMission, sender);
			// While the badge shows, the phone menu is hidden and the world menu switches to its
			// mission-complete submenu.
			DisableUIElement(UI_Element.UI_ElementTypes.MENU_PHONE);
			(GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0] as MenuWorld).State = MenuWorld.subMenus.subMissionComplete;
			break;
		}
	}
	
	/// <summary>
	/// The explicit values fix the integer of each member.
	/// </summary>
	public enum notificationType{
		DIALOGBOX_PLAIN = 0,
		DIALOGBOX_ACTOR = 1,
		DIALOGBOX_IMAGE_PLAIN = 2,
		DIALOGBOX_IMAGE_ACTOR = 3,
		MISSIONCOMPLETEBADGE = 4
	}
	
	//---------------------------------------------------------------------------------------------
	//---------------------------------------------------------------------------------------------
	
	
	/// <summary>
	/// Registers all UI elements in the scene
	/// </summary>
	public void RegisterAllElements()
	{
		// Unity's FindObjectsOfType returns only active objects, so elements inactive at this
		// moment are not registered and no lookup in this class can reach them. Calling this again
		// replaces the static array.
		allElements = (UI_Element[])(FindObjectsOfType(typeof(UI_Element)));
		foreach(UI_Element element in allElements)
		{
			// Every registered element starts hidden, with null as the previous element.
			element.DisplayUIElement(false, null);
		}
	}
	
	/// <summary>
	/// Activates the specified arrow corresponding to the game object ID of an incoming game object from a UIElement
	/// </summary>
	/// <param name='id'>
	/// ID of the game object to activate the arrow for
	/// </param>
	/// <param name='active'>
	/// Whether or not to activate the arrow
	/// </param>
	public static void ActivateArrow(string id, bool active)
	{
		// Maps an id string to an element type and an arrow; an id that matches no case does
		// nothing. Each case takes the first registered element of its type, so that type must be
		// registered.
		switch(id)
		{
			// COURT_BUTTON, ROSTER_BUTTON, INVITE_BUTTON, BUILD_BUTTON and MESSAGES_BUTTON all go
			// to the world menu, each with its own ArrowLocation value.
			case "COURT_BUTTON": 
				(GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0] as MenuWorld).ActivateArrow(MenuWorld.ArrowLocation.COURT_BUTTON, active);
				break;
			
			case "COURT_EDIT_BUTTON":
				(GetUIElement(UI_Element.UI_ElementTypes.MENU_COURT)[0] as MenuCourt).ActivateArrow(active);
				break;
			
			case "COURT_PART_BUTTON":
				(GetUIElement(UI_Element.UI_ElementTypes.MENU_COURTEDITOR)[0] as MenuCourtEditor).ActivateArrow(CourtEditor.PartCategory.COURT, active);
				break;
			
			// Only the first registered CARD element gets the arrow, even when several cards are
			// registered.
			case "RECRUIT_BUTTON":
				(GetUIElement(UI_Element.UI_ElementTypes.CARD)[0] as Card).ActivateArrow(active);
				break;
			
			case "REPAIR_BUTTON":
				(GetUIElement(UI_Element.UI_ElementTypes.BUILDING_INFO)[0] as BuildingInfo).ActivateArrow(BuildingInfo.ArrowLocation.REPAIR_BUTTON, active);
				break;
			
			case "ROSTER_BUTTON":
				(GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0] as MenuWorld).ActivateArrow(MenuWorld.ArrowLocation.ROSTER_BUTTON, active);
				break;
				
			case "PRACTICE_BUTTON":
				(GetUIElement(UI_Element.UI_ElementTypes.MENU_ROSTER)[0] as MenuRoster).ActivateArrow(active);
				break;
				
			case "INVITE_BUTTON":
				(GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0] as MenuWorld).ActivateArrow(MenuWorld.ArrowLocation.INVITE_BUTTON, active);
				break;
				
			case "DEMOLISH_BUTTON":
				(GetUIElement(UI_Element.UI_ElementTypes.BUILDING_INFO)[0] as BuildingInfo).ActivateArrow(BuildingInfo.ArrowLocation.DESTROY_BUTTON, active);
				break;
			
			case "BUILD_BUTTON":
				(GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0] as MenuWorld).ActivateArrow(MenuWorld.ArrowLocation.BUILD_BUTTON, active);
				break;
				
			case "ENTERTAINMENT_CATEGORY":
				(GetUIElement(UI_Element.UI_ElementTypes.MENU_BUILDER)[0] as MenuBuilder).ActivateArrow(Building.BuildingCategory.ENTERTAINMENT, active);
				break;
				
			case "RUSH_BUTTON":
				(GetUIElement(UI_Element.UI_ElementTypes.BUILDING_INFO)[0] as BuildingInfo).ActivateArrow(BuildingInfo.ArrowLocation.RUSH_BUTTON, active);
				break;
			
			case "MESSAGES_BUTTON":
				(GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0] as MenuWorld).ActivateArrow(MenuWorld.ArrowLocation.MESSAGES_BUTTON, active);
				break;
			
			// PLAYER uses the separate player arrow of MenuCourt rather than its ActivateArrow.
			case "PLAYER":
				(GetUIElement(UI_Element.UI_ElementTypes.MENU_COURT)[0] as MenuCourt).ActivatePlayerArrow(active);
				break;
		}
	}}
