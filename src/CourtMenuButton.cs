/*
 * Switches a court menu button between a locked and an unlocked look. Locked shows the lock and
 * dim sprites, hides the lit one and disables the collider so the button takes no clicks.
 * Unlocking reverses each of these.
 */
using UnityEngine;

public class CourtMenuButton : MonoBehaviour 
{
	public UISprite lockSprite;
	public UISprite dimSprite;
	public UISprite litSprite;
	public bool isLocked = false;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetLocked( bool locked )
	{
		isLocked = locked;
		if( isLocked )
		{
			lockSprite.gameObject.SetActiveRecursively(true);
			litSprite.gameObject.SetActiveRecursively(false);
			dimSprite.gameObject.SetActiveRecursively(true);
			this.gameObject.GetComponent<Collider>().enabled = false;
		}
		else
		{
			lockSprite.gameObject.SetActiveRecursively(false);
			litSprite.gameObject.SetActiveRecursively(true);
			dimSprite.gameObject.SetActiveRecursively(false);
			this.gameObject.GetComponent<Collider>().enabled = true;
		}
	}
}
