using UnityEngine;

public class PlaySoundClick : MonoBehaviour 
{
	
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnClick()
	{
		// Plays only when FSAudio.Self is set, so clicks made before audio exists are silent.
		if( FSAudio.Self )
		{
			FSAudio.PlaySound( FSAudio.UIButton );
		}
	}
}
