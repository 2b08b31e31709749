/*
 * Shows short status messages and an error dialog through static methods, which act on the single
 * instance registered in Start. A timed message hides itself in Update once its span has passed. A
 * fixed message stays until RemoveNotification is called. An error shows both a fixed message and
 * the dialog, which either OnCallback overload closes.
 */
using UnityEngine;

public class MainMenu_NotificationBar : Recieves_Callback {
	
	public UILabel notificationText;
	public GameObject errorDialogBox;	
	public UILabel errorText;
	
	static MainMenu_NotificationBar instance;
	
	bool timerEnabled = false;
	float defaultNotificationTimeSpan = 5;
	float notificationTimeSpan;
	float notificationTimeStart = 0;
	
	// Use this for initialization
	void Start () {
		instance = this;
		
		errorDialogBox.SetActiveRecursively(false);
	
		if(notificationText == null){
			notificationText = (UILabel)gameObject.GetComponentInChildren (typeof(UILabel));
		}
		RemoveNotification();
	}
	
	/// <summary>
	/// Does nothing if called before Start has registered the instance.
	/// </summary>
	public static void DisplayNotification(string text){
		if(instance != null)
		{
			instance.gameObject.SetActiveRecursively(true);
			instance.notificationText.text = text;
			instance.timerEnabled = true;
			instance.notificationTimeSpan = instance.defaultNotificationTimeSpan;
			instance.notificationTimeStart = Time.time;
		}
	}
	
	public static void DisplayNotification_Error(string text)
	{
		// The fixed message stays after the dialog is closed.
		DisplayFixedNotification(text);
		if(instance != null)
		{
			instance.errorDialogBox.SetActiveRecursively(true);
			instance.errorText.text = text;
		}
	}
	
	public static void DisplayNotification(string text, float time){
		if(instance != null)
		{
			instance.gameObject.SetActiveRecursively(true);
			instance.notificationText.text = text;
			instance.timerEnabled = true;
			instance.notificationTimeSpan = time;
			instance.notificationTimeStart = Time.time;
		}
	}
	
	public static void DisplayFixedNotification(string text){
		if(instance != null)
		{
			instance.gameObject.SetActiveRecursively(true);
			instance.notificationText.text = text;
			instance.timerEnabled = false;
		}
	}
	
	public static void RemoveNotification(){
		if(instance != null)
		{
			instance.gameObject.SetActiveRecursively(false);
			instance.timerEnabled = false;
		}
	}
	
	public void Update()
	{
		// The message is removed on the first frame at or past start plus span. For example, a
		// message shown at 10 s with the default 5 s span is removed at 15 s.
		if(timerEnabled)
			if(Time.time - notificationTimeStart >= notificationTimeSpan)
				RemoveNotification();
	}
	
	public override void OnCallback ()
	{
		errorDialogBox.SetActiveRecursively(false);
	}
	
	public override void OnCallback (int playerChoice)
	{
		errorDialogBox.SetActiveRecursively(false);
	}
}
