using UnityEngine;

/// <summary>
/// The dialog view: a title or the speaking actor, a text, an optional icon and one to five
/// buttons. A button press closes the dialog, lets Manager_UI show the next queued request, and
/// then gives the sender the index of the button (0 for the first).
/// </summary>
public class DialogBox : UI_Element {

	public enum Actor {
		WALLY,
		CITY_PLANNER,
		COACH,
		MOGUL
	}

	public override UI_ElementTypes UI_ElementType { get { return UI_ElementTypes.DIALOG_VIEW; } }

	public UILabel titleLabel;
	public UILabel textLabel;
	/// <summary>
	/// The actor's portrait; its sprite is named after the actor.
	/// </summary>
	public UISprite actorSprite;
	public UISprite iconSprite;
	/// <summary>
	/// Five buttons, each with a UISendIntMessageOnClick, and their labels.
	/// </summary>
	public GameObject[] buttons;
	public UILabel[] buttonLabels;

	private Recieves_Callback sender;
	private int buttonCount;

	#region Plain dialogs

	public void SetupDialog(string title, string text, string icon, string c1, Recieves_Callback sender){
		Setup(title, null, text, icon, sender, c1);
	}

	public void SetupDialog(string title, string text, string icon, string c1, string c2, Recieves_Callback sender){
		Setup(title, null, text, icon, sender, c1, c2);
	}

	public void SetupDialog(string title, string text, string icon, string c1, string c2, string c3, Recieves_Callback sender){
		Setup(title, null, text, icon, sender, c1, c2, c3);
	}

	public void SetupDialog(string title, string text, string icon, string c1, string c2, string c3, string c4, Recieves_Callback sender){
		Setup(title, null, text, icon, sender, c1, c2, c3, c4);
	}

	public void SetupDialog(string title, string text, string icon, string c1, string c2, string c3, string c4, string c5, Recieves_Callback sender){
		Setup(title, null, text, icon, sender, c1, c2, c3, c4, c5);
	}

	#endregion

	#region Actor dialogs

	public void SetupDialog(Actor actor, string text, string c1, Recieves_Callback sender){
		Setup(null, actor, text, null, sender, c1);
	}

	public void SetupDialog(Actor actor, string text, string c1, string c2, Recieves_Callback sender){
		Setup(null, actor, text, null, sender, c1, c2);
	}

	public void SetupDialog(Actor actor, string text, string c1, string c2, string c3, Recieves_Callback sender){
		Setup(null, actor, text, null, sender, c1, c2, c3);
	}

	public void SetupDialog(Actor actor, string text, string c1, string c2, string c3, string c4, Recieves_Callback sender){
		Setup(null, actor, text, null, sender, c1, c2, c3, c4);
	}

	public void SetupDialog(Actor actor, string text, string c1, string c2, string c3, string c4, string c5, Recieves_Callback sender){
		Setup(null, actor, text, null, sender, c1, c2, c3, c4, c5);
	}

	#endregion

	#region Image dialogs

	public void SetupImageDialog(Actor actor, string icon, string text, string c1, Recieves_Callback sender){
		Setup(null, actor, text, icon, sender, c1);
	}

	public void SetupImageDialog(Actor actor, string icon, string text, string c1, string c2, Recieves_Callback sender){
		Setup(null, actor, text, icon, sender, c1, c2);
	}

	public void SetupImageDialog(Actor actor, string icon, string text, string c1, string c2, string c3, Recieves_Callback sender){
		Setup(null, actor, text, icon, sender, c1, c2, c3);
	}

	public void SetupImageDialog(Actor actor, string icon, string text, string c1, string c2, string c3, string c4, Recieves_Callback sender){
		Setup(null, actor, text, icon, sender, c1, c2, c3, c4);
	}

	public void SetupImageDialog(Actor actor, string icon, string text, string c1, string c2, string c3, string c4, string c5, Recieves_Callback sender){
		Setup(null, actor, text, icon, sender, c1, c2, c3, c4, c5);
	}

	public void SetupImageDialog(string icon, string title, string text, string c1, Recieves_Callback sender){
		Setup(title, null, text, icon, sender, c1);
	}

	public void SetupImageDialog(string icon, string title, string text, string c1, string c2, Recieves_Callback sender){
		Setup(title, null, text, icon, sender, c1, c2);
	}

	public void SetupImageDialog(string icon, string title, string text, string c1, string c2, string c3, Recieves_Callback sender){
		Setup(title, null, text, icon, sender, c1, c2, c3);
	}

	public void SetupImageDialog(string icon, string title, string text, string c1, string c2, string c3, string c4, Recieves_Callback sender){
		Setup(title, null, text, icon, sender, c1, c2, c3, c4);
	}

	public void SetupImageDialog(string icon, string title, string text, string c1, string c2, string c3, string c4, string c5, Recieves_Callback sender){
		Setup(title, null, text, icon, sender, c1, c2, c3, c4, c5);
	}

	#endregion

	/// <summary>
	/// An actor dialog is titled with the actor's name. The icon shows only when one is named.
	/// </summary>
	private void Setup(string title, Actor? actor, string text, string icon, Recieves_Callback caller, params string[] choices){
		sender = caller;
		buttonCount = choices.Length;

		titleLabel.text = actor.HasValue ? actor.Value.ToString().Replace("_", " ") : title;
		textLabel.text = text;

		actorSprite.enabled = actor.HasValue;
		if(actor.HasValue){
			actorSprite.spriteName = actor.Value.ToString();
		}
		iconSprite.enabled = !string.IsNullOrEmpty(icon);
		iconSprite.spriteName = icon;

		for(int i = 0; i < buttonCount; i++){
			buttonLabels[i].text = choices[i];
			UISendIntMessageOnClick message = buttons[i].GetComponent<UISendIntMessageOnClick>();
			message.target = gameObject;
			message.functionName = "PressedButton";
			message.valueToSend = i;
		}
	}

	/// <summary>
	/// Showing the dialog activates all of it, so the buttons beyond this dialog's choices are
	/// hidden again.
	/// </summary>
	public override void DisplayUIElement(bool active, UI_Element m){
		base.DisplayUIElement(active, m);
		if(active){
			for(int i = buttonCount; i < buttons.Length; i++){
				buttons[i].SetActiveRecursively(false);
			}
		}
	}

	/// <summary>
	/// The sender is kept before OnNotificationClose, which may set this dialog up again for the
	/// next queued request.
	/// </summary>
	void PressedButton(int index){
		Recieves_Callback caller = sender;
		DisplayUIElement(false);
		Manager_Game.uiManager.OnNotificationClose();
		if(caller != null){
			caller.OnCallback(index);
		}
	}
}
