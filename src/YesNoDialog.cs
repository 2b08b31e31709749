/*
 * Yes/no dialog that hides its label, pane, character, buttons and camera until opened. While open
 * it disables the collider on the object tagged "Background Button", so clicks do not fall
 * through. Cancel closes it and passes the cancel on to the element that opened it.
 */
using UnityEngine;

public class YesNoDialog : UI_Element
{
	public UILabel label;
	public UISprite pane;
	public UISprite character;
	public UISendMessageOnClick yesButton;
	public UISendMessageOnClick noButton;
	
	public override UI_ElementTypes UI_ElementType
	{
		get { return UI_ElementTypes.YES_NO_DIALOG; }
	}
	
	// Use this for initialization
	void Start () 
	{
		label.text = "TEST";
		label.enabled = false;
		pane.enabled = false;
		character.enabled = false;
		
		yesButton.gameObject.SetActiveRecursively(false);
		noButton.gameObject.SetActiveRecursively(false);
		cam.enabled = false;
	}
	
	public override void DisplayUIElement(bool active, UI_Element m)
	{
		if (active)
		{
			Open(m);
		}
		else
		{
			Close();
		}
	}
	
	void Open(UI_Element m)
	{
		GameObject.FindGameObjectWithTag("Background Button").GetComponent<Collider>().enabled = false;
		// Remembered so PressedCancel can pass the cancel back to the opener.
		master = m;
		label.enabled = true;
		pane.enabled = true;
		character.enabled = true;
		cam.enabled = true;
		this.gameObject.SetActiveRecursively(true);
		yesButton.gameObject.SetActiveRecursively(true);
		noButton.gameObject.SetActiveRecursively(true);
	}

	void Close()
	{
		GameObject.FindGameObjectWithTag("Background Button").GetComponent<Collider>().enabled = true;
		label.enabled = false;
		pane.enabled = false;
		character.enabled = false;
		cam.enabled = false;
		yesButton.gameObject.SetActiveRecursively(false);
		noButton.gameObject.SetActiveRecursively(false);
	}
	
	public override void PressedCancel ()
	{
		Close();
		// With no opener recorded, cancel only closes the dialog.
		if(master != null)
			master.PressedCancel();
	}
}
