using UnityEngine;

/// <summary>
/// Facebook push button.
/// </summary>
public class FacebookPushButton : MonoBehaviour 
{
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
	
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
	
	}
	
	/// <summary>
	/// Clicks reach this method and do nothing.
	/// </summary>
	void OnClick()
	{
		
	}
}
