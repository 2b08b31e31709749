/*
 * Fills a phone-style message row for either a mission or a challenge. A mission row shows the
 * title, ID, environment and progress. It starts locked, with clicks sent back to this object.
 * OnMessageClicked shows a dialog naming the environment the mission needs. Only a mission whose
 * ID matches one in the mission manager's active list is unlocked and routed to the callback. A
 * challenge row shows the challenger's name and the challenge ID and always goes to the callback.
 */
using UnityEngine;

public class PhoneMessage : MonoBehaviour 
{
	public UILabel messageLabel;
	public UILabel progressLabel;
	public UILabel environmentLabel;
	public UILabel missionIDLabel;
	public UISprite lockSymbol;
	public UISprite lockLayer;
	
	private Mission referencedMission;
	private Challenge referencedChallenge;
	
	public Challenge ReferencedChallenge
	{
		get{ return referencedChallenge; }
		
		set{ referencedChallenge = value; }
	}
	
	public Mission ReferencedMission
	{
		get 
		{ 
			return referencedMission;
		}
		
		set
		{
			referencedMission = value;
		}

	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void OnMessageClicked(int message)
	{
		// This needs ReferencedMission, which only the mission Setup assigns.
		Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY,"This mission is only valid in " + ReferencedMission.environment.ToString().Replace('_', ' ') + ". Please go there to complete it","OK" , null);
	}
	
	public void Setup( Mission m, GameObject callback, GameObject camera, int msg )
	{
		this.referencedMission = m;
		this.messageLabel.text = referencedMission.missionTitle;
		this.missionIDLabel.text = referencedMission.missionID.ToString();
		this.environmentLabel.text = referencedMission.environment.ToString().Replace("_", " ");
		lockSymbol.enabled = true;
		lockLayer.enabled = true;
		
		this.gameObject.GetComponent<UISendIntMessageOnClick>().valueToSend = msg;
		gameObject.GetComponent<UISendIntMessageOnClick>().target = gameObject;
		
		
		foreach(Mission activeMission in Manager_Game.mManager.activeMissions)
		{
			// A match unlocks the row and sends its clicks to the callback. With no match, the row
			// stays locked and clicks stay on this object.
			if(activeMission.missionID.Equals(m.missionID))
			{
				lockSymbol.enabled = false;
				lockLayer.enabled = false;
				this.gameObject.GetComponent<UISendIntMessageOnClick>().valueToSend = msg;
				gameObject.GetComponent<UISendIntMessageOnClick>().target = callback;
			}
		}
		
		this.gameObject.GetComponent<UIDragCamera>().draggableCamera = camera.GetComponent<UIDraggableCamera>();
		this.progressLabel.text = m.GetProgressString();
	}
	
	public void Setup( Challenge c, GameObject callback, GameObject camera, int msg )
	{
		this.referencedChallenge = c;
		this.messageLabel.text = c.getChallengerAccount().name + "'s CHALLENGE";
		this.missionIDLabel.text = referencedChallenge.ID;
		// Challenge rows disable the environment label here and the progress label below, since
		// neither is filled for a challenge.
		this.environmentLabel.enabled = false;
		
		this.gameObject.GetComponent<UISendIntMessageOnClick>().valueToSend = msg;
		gameObject.GetComponent<UISendIntMessageOnClick>().target = callback;
		this.gameObject.GetComponent<UIDragCamera>().draggableCamera = camera.GetComponent<UIDraggableCamera>();
		
		this.progressLabel.enabled = false;
	}
}
