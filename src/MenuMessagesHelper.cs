using UnityEngine;

public class MenuMessagesHelper : MonoBehaviour 
{
	public GameObject relayTarget;
		
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	/// <summary>
	/// The phone sends its messages here, and this object forwards them to one target.
	/// </summary>
	public void OnPhoneOut() // first level of indirection limits the number of objects with the same message relays
	{
		relayTarget.SendMessage("OnPhoneOut");
	}
	
	public void OnPhoneAway()
	{
		relayTarget.SendMessage("OnPhoneAway");
	}
}
