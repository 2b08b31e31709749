/*
 * Fills one currency-pack button: it shows the title, amount and dollar cost, and hides whichever
 * of the coin or cash icons doesn't match the pack. It also points the click sender at the target
 * with the pack's index, so a click reports which pack was chosen.
 */
using UnityEngine;

public class CashButton : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel costLabel;
	public UILabel amountLabel;
	public UISprite coinSprite;
	public UISprite cashSprite;
	public UISendIntMessageOnClick sendInt;
	
	void Start()
	{
		// Falls back to the first sender found on this object or its children when none is
		// assigned in the inspector.
		if ( sendInt == null )
		{
			sendInt = gameObject.GetComponentInChildren<UISendIntMessageOnClick>();
		}
	}
	
	public void Setup(GameObject target, MenuCash.CurrencyPack pack, int id)
	{
		if ( pack.isCoins )
		{
			titleLabel.text = pack.item;
			cashSprite.gameObject.SetActiveRecursively(false);
		}
		else
		{
			titleLabel.text = pack.item;
			coinSprite.gameObject.SetActiveRecursively(false);
		}
		
		amountLabel.text = pack.description;
		costLabel.text = "$"+pack.cost;
		
		// The id is the pack's position in the caller's array, which the caller later uses as an
		// index.
		sendInt.valueToSend = id;
		sendInt.target = target;
	}
}
