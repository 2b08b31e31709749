using UnityEngine;

public class RosterLevelButton : MonoBehaviour {

	public UISprite lockSprite;
	public int levelNum;

	public bool isLocked = true;

	// Use this for initialization
	void Start () {
		CheckLevelReached ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void CheckLevelReached() {
		// The reached level itself counts as unlocked, so equal numbers pass.
		if(levelNum <= FSSave.GetLevelReached()) {
			//Level is unlocked
			isLocked = false;
			lockSprite.enabled = false;
			gameObject.GetComponent<Collider>().enabled = true;
		} else {
			//Level is locked
			isLocked = true;
			lockSprite.enabled = true;
			// Without its collider NGUI sends this button no clicks.
			gameObject.GetComponent<Collider>().enabled = false;
		}
	}
}
