/*
 * Shows one play in a list: its name, a coloured type label, four bonus percentages, and either a
 * price or a lock depending on ownership. A play counts as owned if its own flag is set or the
 * save holds a flag for its ID. SetOwned writes that result back onto the play. OnClick then uses
 * the flag to either select the play through the scene's MenuSim or start a purchase.
 */
using UnityEngine;

public class EditorItemPlay : MonoBehaviour 
{
	public UILabel partLabel;
	public Play buttonPlay;
	private MenuSim menu;
	
	public bool isSelected = false;
	private ToggleButton toggle;
	
	public UISprite coins;
	public GameObject lockObject;
	public UILabel costLabel;
	public UILabel normalBonusPlayer;
	public UILabel normalBonusOpponent;
	public UILabel advBonusPlayer;
	public UILabel advBonusOpponent;
	
	public UILabel typeLabel;
	
	public Color aggressiveColor;
	public Color controlColor;
	public Color techniqueColor;
	
	// Use this for initialization
	void Start () 
	{
		toggle =  GetComponent<ToggleButton>();
	}
	
	/// <summary>
	/// Setup the specified moveTarget, callback and play.
	/// </summary>
	/// <param name='moveTarget'>
	/// The object holding the draggable camera.
	/// </param>
	/// <param name='callback'>
	/// The Callback.
	/// </param>
	/// <param name='play'>
	/// The play.
	/// </param>
	public void Setup( Transform moveTarget, GameObject callback, Play play )
	{
		gameObject.GetComponent<UIDragCamera>().draggableCamera = moveTarget.gameObject.GetComponent<UIDraggableCamera>();
		
		buttonPlay = play;
		
		partLabel.text = buttonPlay.displayName;
		
		// A play type outside these three cases leaves the type label as it was.
		switch( buttonPlay.playType )
		{
			case Play.PlayType.AGGRO:
				typeLabel.text = "AGGRESSIVE";
				typeLabel.color = aggressiveColor;
				break;
			
			case Play.PlayType.CONTROL:
				typeLabel.text = "CONTROL";
				typeLabel.color = controlColor;
				break;
			
			case Play.PlayType.TECH:
				typeLabel.text = "TECHNIQUE";
				typeLabel.color = techniqueColor;
				break;
		}
		
		
		normalBonusPlayer.text = DisplayStat( buttonPlay.disPlayerBonus );
		normalBonusOpponent.text = DisplayStat( buttonPlay.disOppBonus );
		advBonusPlayer.text = DisplayStat( buttonPlay.advPlayerBonus );
		advBonusOpponent.text = DisplayStat( buttonPlay.advOppBonus );
		
		
		SetOwned( this.buttonPlay.owned || FSSave.GetPlay( buttonPlay.playId) );
		
		// menu is found only here, so OnClick depends on Setup having run.
		menu = (MenuSim)FindObjectOfType(typeof(MenuSim));
	}
	
	public void OnClick()
	{
		if( buttonPlay.owned )
			menu.PlaySelected( buttonPlay );
		else
			menu.Purchase( buttonPlay );
	}
	
	public void UpdateColor()
	{
		if( isSelected )
		{
			// toggle is fetched in Start, so this depends on Start having run first.
			toggle.TurnOnOff( true );
		}
		else
		{
			toggle.TurnOnOff( false );
		}
	}
	

	public void SetOwned( bool owned )
	{
		buttonPlay.owned = owned;
		coins.enabled = !owned;
		costLabel.enabled = !owned;
		costLabel.text = buttonPlay.cost.ToString();
		
		if( lockObject )
			lockObject.SetActiveRecursively(!owned);

	}
	
	public void UpdateOwned()
	{
		SetOwned( this.buttonPlay.owned || FSSave.GetPlay( buttonPlay.playId) );
	}
	
	public string DisplayStat( float stat )
	{
		// Bonuses are fractions shown as signed percentages. For example, 0.25 gives "+25%", -0.5
		// gives "-50%", and zero gives "+0%".
		return ((stat >= 0 ) ? "+" : string.Empty) + (stat * 100).ToString() + '%';
	}
}
