// Stand-in for NGUI 2.x: UIInput, a one-line text field; the player's typing is the host setting text, and Return submits.
using UnityEngine;

public class UIInput : MonoBehaviour {
	/// <summary>Gets the OnSubmit message; the input's own object when not set.</summary>
	public GameObject eventReceiver;

	public string text = "";

	/// <summary>Whether the field has the keyboard focus.</summary>
	public bool selected;

	/// <summary>Return pressed while selected submits: the field loses focus and OnSubmit is sent with the text.</summary>
	void Update() {
		if (selected && Input.GetKeyDown(KeyCode.Return)) {
			selected = false;
			GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
			receiver.SendMessage("OnSubmit", text, SendMessageOptions.DontRequireReceiver);
		}
	}
}
