using UnityEngine;

/// <summary>
/// Base of the interface helpers that send a message to the target object.
/// </summary>
public class UISend : MonoBehaviour {
	public GameObject target;

	/// <summary>
	/// Sends functionName with value to target. Nothing is sent while target is not set.
	/// </summary>
	protected void Send(string functionName, int value){
		if(target != null){
			target.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
