using UnityEngine;

public class MuteButton : MonoBehaviour 
{
	public UISprite icon;
	private bool muted;
	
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
		// Starts unmuted and sets the global listener volume; the icon is half transparent while
		// muted.
		this.muted = !this.muted;
		AudioListener.volume = (this.muted ? 0 : 1.0f );
		float alpha = (this.muted ? 0.5f : 1.0f );
		
		icon.color = new Color( 1f, 1f, 1f, alpha );
	}
}
