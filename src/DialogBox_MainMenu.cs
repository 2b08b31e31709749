using UnityEngine;

/// <summary>
/// The main menu's own two-button dialog. A button press hides it and gives the sender the index
/// of the button (0 for the first).
/// </summary>
public class DialogBox_MainMenu : MonoBehaviour {

	public static DialogBox_MainMenu instance;

	/// <summary>
	/// The dialog panel, a child of this object, hidden until a dialog is shown.
	/// </summary>
	public GameObject dialog;
	public UILabel titleLabel;
	public UILabel textLabel;
	/// <summary>
	/// Two buttons, each with a UISendIntMessageOnClick, and their labels.
	/// </summary>
	public GameObject[] buttons;
	public UILabel[] buttonLabels;

	private Recieves_Callback sender;

	void Awake(){
		instance = this;
		dialog.SetActiveRecursively(false);
	}

	public void DisplayDialogbox(string title, string text, string c1, string c2, Recieves_Callback sender){
		this.sender = sender;
		dialog.SetActiveRecursively(true);
		titleLabel.text = title;
		textLabel.text = text;

		string[] choices = new string[]{ c1, c2 };
		for(int i = 0; i < choices.Length; i++){
			buttonLabels[i].text = choices[i];
			UISendIntMessageOnClick message = buttons[i].GetComponent<UISendIntMessageOnClick>();
			message.target = gameObject;
			message.functionName = "PressedButton";
			message.valueToSend = i;
		}
	}

	void PressedButton(int index){
		dialog.SetActiveRecursively(false);
		sender.OnCallback(index);
	}
}
