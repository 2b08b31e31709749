/*
 * Shows one mission as a list row: title, text, a check mark when its data is marked completed,
 * and a bar filled by its progress value. SetBG alternates the background, light gray on even rows
 * and dark gray on odd rows.
 */
using UnityEngine;

public class MissionDisplayItem : MonoBehaviour 
{
	public UILabel missionName;
	public UILabel description;
	public UISprite checkMark;
	public UISprite bgSprite;
	public UIFilledSprite progressBar;
	
	private Mission myMission;
	
	public Mission MyMission
	{
		get { return myMission; }
		set { myMission = value; }
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void SetMission( Mission m )
	{	
		this.myMission = m;
		this.missionName.text = m.missionTitle;
		this.description.text = m.missionText;
		this.checkMark.enabled = m.MyData.completed;
		
		this.progressBar.fillAmount = m.GetProgressValue();
	}
	
	public void SetBG( int row )
	{
		if( row % 2 == 0 )
			bgSprite.spriteName = "Bar Light Gray Large";
		else
			bgSprite.spriteName = "Bar Dark Gray Large";
		
	}
}
