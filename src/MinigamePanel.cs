/*
 * Fills a panel for one minigame with its name, stat category and icon. It sets the play button to
 * send the minigame type, as an integer, to the callback object and hides the lock overlay.
 */
using UnityEngine;

public class MinigamePanel : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel statLabel;
	public GameObject playButton;
	public GameObject unlockButton;
	public UISprite gameIcon;
	
	public GameObject lockObject;
	
	private bool isPracticing = false;
	private System.DateTime practiceEndTime;
	private int displayStat;
	
	public enum RosterSlot
	{
		OCCUPIED,
		AVAILABLE,
		LOCKED
	}
	
	
	public void Setup( GameObject callback, Minigame game, int index )
	{
		// Underscores in the type name become spaces for display.
		this.nameLabel.text = game.minigameType.ToString().Replace('_', ' ');
		bool isLocked = false;
		
		if( isLocked )
		{
			this.statLabel.text = "UNLOCK FOR " + game.unlockCost + " CASH";
			this.unlockButton.GetComponent<UISendIntMessageOnClick>().valueToSend= index;
			this.unlockButton.GetComponent<UISendIntMessageOnClick>().target = callback;
			this.playButton.SetActiveRecursively(false);
			this.lockObject.SetActiveRecursively(true);
		}
		else
		{
			this.statLabel.text = "STAT: " + game.statBoostCatagory;
			this.playButton.GetComponent<UISendIntMessageOnClick>().valueToSend = (int)game.minigameType;
			this.playButton.GetComponent<UISendIntMessageOnClick>().target= callback;
			this.lockObject.SetActiveRecursively(false);
		}
		// The sprite name is "minigames/" followed by the type name, so each minigame type needs a
		// sprite with that exact name.
		gameIcon.spriteName = "minigames/"+game.minigameType.ToString();
	}
}
