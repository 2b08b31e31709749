using UnityEngine;

/// <summary>
/// Placeholder screen component with no behaviour of its own.
/// </summary>
public class InterstitialScreen : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
	
	}
	

}
