using UnityEngine;

/// <summary>
/// Sends functionName with valueToSend to target when the widget is clicked.
/// </summary>
public class UISendIntMessageOnClick : UISend {
	public string functionName = "OnSendMessage";
	public int valueToSend;

	void OnClick(){
		Send(functionName, valueToSend);
	}
}
