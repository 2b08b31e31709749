using UnityEngine;

/// <summary>
/// The card of a court player: name, level, portrait and stat bars. Its acquire button sends
/// "Acquire" to the target that SetAcquireTarget gave (the AIPicker); the button shows only for a
/// player not yet on the roster, and not while the card is up for a game.
/// </summary>
public class Card : UI_Element {

	public UILabel nameLabel;
	public UILabel rankLabel;
	public UISprite playerPortrait;
	public UISendMessageOnClick acquireButton;

	//Tutorial arrow pointing at the acquire button
	public GameObject clickArrow;

	//Each steroid shot adds this much to all four stats
	const int STEROIDS_BOOST = 25;

	FSPlayer showing;
	bool forGame;
	bool arrow;

	public override UI_ElementTypes UI_ElementType{
		get{return UI_ElementTypes.CARD; }
	}

	public override void DisplayUIElement(bool active, UI_Element m)
	{
		master = m;
		base.DisplayUIElement(active, m);

		// Activating the card turns on all its children, so the player's parts are set again
		// after it.
		if(active){
			ShowPlayer();
		}
		clickArrow.SetActiveRecursively(active && arrow && CanAcquire());
	}

	/// <summary>
	/// The cancel goes to the element that opened the card (the court menu), which deselects the
	/// player and hides the card.
	/// </summary>
	public override void PressedCancel()
	{
		if(master != null){
			master.PressedCancel();
		}
	}

	/// <summary>
	/// Stored only here; it takes effect the next time the card is displayed.
	/// </summary>
	public void SetShowing(FSPlayer p){
		showing = p;
	}

	public void SetAcquireTarget(GameObject t){
		acquireButton.target = t;
		acquireButton.functionName = "Acquire";
	}

	/// <summary>
	/// Stored only here; it takes effect the next time the card is displayed.
	/// </summary>
	public void ForGame(bool g){
		forGame = g;
	}

	/// <summary>
	/// Stored only here; it takes effect the next time the card is displayed.
	/// </summary>
	public void ActivateArrow(bool a){
		arrow = a;
	}

	//Cheat: raises every stat of the player shown and saves
	public void Steroids(){
		showing.ballHandling += STEROIDS_BOOST;
		showing.shooting += STEROIDS_BOOST;
		showing.rebounding += STEROIDS_BOOST;
		showing.blocking += STEROIDS_BOOST;
		FSSave.Save();

		ShowPlayer();
	}

	bool CanAcquire(){
		return !forGame && !FSSave.OwnsPlayer(showing);
	}

	void ShowPlayer(){
		nameLabel.text = showing.GetName();

		// Street players and recruits (who join the street team) show at the street level.
		PlayerPart.ShowLevel(Mathf.Max(showing.teamLevel, (int)TeamData.Levels.STREET), showing.race, rankLabel, playerPortrait);

		PlayerStatBar[] bars = GetComponentsInChildren<PlayerStatBar>();
		for(int i = 0; i < bars.Length; i++){
			bars[i].SetPlayer(showing);
		}

		acquireButton.gameObject.SetActiveRecursively(CanAcquire());
	}
}
