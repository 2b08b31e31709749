/*
 * Fills a confirmation popup for one of three purchases: an editor part to equip or buy, a
 * building, or a currency pack. Each setter writes the prompt and the price label. The part and
 * building setters compare the coach's coins or cash, read through FSSave, against the cost. The
 * building setter also splits its collection interval into hours, minutes and seconds labels. The
 * chosen part, building or product ID is stored on the component.
 */
using UnityEngine;

public class CourtPartConfirm : MonoBehaviour 
{
	public UILabel confirmLabel;
	public UILabel priceLabel;
	public UISprite coinSprite;
	public UISprite cashSprite;
	public GameObject priceDisplayObject;
	public string productID;
	private EditorPart part;
	private Building building;

	public	 UILabel hoursLabel;
	public	 UILabel minutesLabel;
	public	 UILabel secondsLabel;


	public	 UILabel buildingName;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void SetEditorPart( EditorPart p, string realName )
	{
		this.part = p;

		// A part that is already owned or costs nothing only needs equipping, so the price display
		// is hidden.
		if( FSSave.DoesOwnPart( p.partID ) || p.partCost == 0 )
		{
			confirmLabel.text = "DO YOU WANT TO EQUIP " + part.partName + " " + part.category.ToString().Replace('_', ' ') + "?";
			priceDisplayObject.SetActiveRecursively( false );
		}
		else
		{
			// Currency 0 is compared against coins and 1 against cash. If neither test passes, the
			// not-enough message names coins for 0 and cash for any other value.
			if( (part.partCurrency == 0 && FSSave.GetCoach().GetCoins() >= part.partCost) || 
				(part.partCurrency == 1 && FSSave.GetCoach().GetCash() >= part.partCost) )
			{
				confirmLabel.text = "DO YOU WANT TO BUY " + part.partName + " " + part.category.ToString().Replace('_', ' ') + "?";
			}
			else
				confirmLabel.text = "YOU DON'T HAVE ENOUGH " + (part.partCurrency == 0 ? "COINS" : "CASH") + " FOR THIS ITEM.";
			
			priceDisplayObject.SetActiveRecursively( true );
			coinSprite.gameObject.SetActiveRecursively( part.partCurrency == 0);
			// Cash is shown exactly when the coin sprite was just turned off, so only one of the
			// two is visible.
			cashSprite.gameObject.SetActiveRecursively( !coinSprite.gameObject.active );	
		}
		
		priceLabel.text = part.partCost.ToString();
	}
	
	public void SetBuilding( Building b )
	{
		building = b;
		if(confirmLabel != null)
		{
			if( (building.buildingCurrency == 0 && FSSave.GetCoach().GetCoins() >= building.buildingCost) || 
				(building.buildingCurrency == 1 && FSSave.GetCoach().GetCash() >= building.buildingCost) )
			{
				confirmLabel.text = "DO YOU WANT TO BUY " + building.buildingName + "?";
			}
			else
			     confirmLabel.text = "YOU DON'T HAVE ENOUGH " + (building.buildingCurrency == 0 ? "COINS" : "CASH") + " FOR THIS ITEM.";
		}
		
		if(buildingName != null)
		{
			buildingName.text = b.buildingName;
		}

		// Here the price label shows the building's revenue, not its cost.
		priceLabel.text = building.revenue.ToString();

		hoursLabel.text = string.Empty;
		minutesLabel.text = string.Empty;
		secondsLabel.text = string.Empty;
		// The interval is read as hours with a fractional part. For example, 1.75 gives hours "01"
		// (padded because it is below 10), minutes "45" from 0.75 × 60, and seconds "00" from the
		// remaining 0.
		float time = b.collectionInterval;
		
		if( b.collectionInterval < 10 )
			hoursLabel.text += "0";
		
		hoursLabel.text += Mathf.FloorToInt( b.collectionInterval ).ToString();
		
		time -= Mathf.FloorToInt( time );
		
		if( time * 60 < 10 )
			minutesLabel.text += "0";
		
		minutesLabel.text += Mathf.FloorToInt( time * 60).ToString();
		
		time = time * 60 - Mathf.FloorToInt( time * 60);
		
		if( time < 0 )
			time = 0;
		
		if( time * 60 < 10 )
			secondsLabel.text += "0";
		
		secondsLabel.text += Mathf.FloorToInt( time * 60).ToString();
	}

	public void SetCurrencyPack( MenuCash.CurrencyPack pack )
	{
		productID = pack.productID;
		coinSprite.gameObject.SetActiveRecursively( pack.isCoins );
		cashSprite.gameObject.SetActiveRecursively( !pack.isCoins );
		// pack.cost is a string here. It is used both inside the prompt text and directly as the
		// price label.
		confirmLabel.text = "WOULD YOU LIKE TO PURCHASE " + (pack.isCoins ? pack.cost + "COINS" : "FSG CASH") + " FOR $" + pack.cost + "?";
		priceLabel.text = pack.cost;
	}
}
