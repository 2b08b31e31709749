/*
 * At Start, copies the linked MainMenu's editor token into MainMenu's static field.
 */
using UnityEngine;

public class SetMainMenuEditorAccessToken : MonoBehaviour {
	
	public MainMenu mainMenu;
	
	void Start(){
		MainMenu.editorFacebookAccessToken = mainMenu.EditorFacebookAccessToken;
		Debug.Log("Setting Editor Access token");
	}
}
