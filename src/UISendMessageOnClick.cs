using UnityEngine;

/// <summary>
/// Sends functionName to target when the widget is clicked.
/// </summary>
public class UISendMessageOnClick : UISend {
	public string functionName = "OnSendMessage";

	void OnClick(){
		if(target != null){
			target.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
