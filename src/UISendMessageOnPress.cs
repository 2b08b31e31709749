/*
 * Sends functionName with 1 on press and 0 on release.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Send Int Message (On Click)")]
public class UISendMessageOnPress : UISend {
	public string functionName = "OnSendMessage";
	
	void OnPress (bool isDown)
	{		
		if(isDown)
		{
			Send(functionName, 1);
		}
		else
		{
			Send(functionName, 0);
		}
	}
}
