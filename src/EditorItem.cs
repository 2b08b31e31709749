/*
 * Shows one part in the editor list: its icon, name and currency sprite, plus either its price or
 * an OWNED mark. Its button is set to send a given integer to a callback object. SetOwned later
 * flips between the priced and owned states using the part stored by Setup, so Setup must run
 * first.
 */
using UnityEngine;

public class EditorItem : MonoBehaviour 
{
	public UISprite partIcon;
	public UILabel partLabel;
	public GameObject button;
	public UILabel buyLabel;
	public UILabel costLabel;
	public UISprite coinSprite;
	public UISprite cashSprite;
	public GameObject ownedObject;
	
	public GameObject priceDisplay;
	
	private EditorPart part;
	
	
	public void Setup( GameObject callback, int msgValue, string iconName, EditorPart data,string realName  )
	{
		this.part = data;
		button.gameObject.GetComponent<UISendIntMessageOnClick>().target = callback;
		button.gameObject.GetComponent<UISendIntMessageOnClick>().valueToSend = msgValue;
		this.partIcon.spriteName = iconName;
		this.partLabel.text = data.partName;
		coinSprite.gameObject.active = data.partCurrency == 0;
		cashSprite.gameObject.active = !coinSprite.gameObject.active;
		
		// Free parts count as owned, matching the equip test in the confirmation popup.
		if( FSSave.DoesOwnPart( data.partID ) || data.partCost == 0 )
		{
			costLabel.text = "OWNED";
			priceDisplay.SetActiveRecursively( false );
		}
		else
		{
			costLabel.text = data.partCost.ToString();
			ownedObject.SetActiveRecursively( false );
		}
	}

	public void SetOwned( bool owned )
	{
		priceDisplay.SetActiveRecursively( !owned );
		ownedObject.SetActiveRecursively( owned );

		if( owned )
		{
			costLabel.text = "OWNED";

		}
		else
		{
			costLabel.text = part.partCost.ToString();
		}
	}
}
