using UnityEngine;

/// <summary>
/// Currency packs bought through the store's billing, and the free currency offer. Only an answered
/// payment credits the pack to the coach.
/// </summary>
public class Manager_IAP : MonoBehaviour
{
	public static Manager_IAP instance;

	void Start()
	{
		// Manager_Game sets instance when it is still empty.
		Manager_Game.RegisterManager(Manager_Game.ManagerType.IAP, this);
	}

	/// <summary>
	/// The packs the store lists, as MenuCash shows them. The description's first word is the
	/// amount.
	/// </summary>
	public MenuCash.CurrencyPack[] GetCurrencyPacks()
	{
		MenuCash.CurrencyPack[] packs = new MenuCash.CurrencyPack[Billing.Products.Length];
		for(int i = 0; i < packs.Length; i++)
		{
			Billing.Product p = Billing.Products[i];
			string kind = p.isCoins ? "Coins" : "Cash";
			packs[i] = new MenuCash.CurrencyPack(kind, p.amount + " " + kind, p.price, p.isCoins, p.id);
		}
		return packs;
	}

	/// <summary>
	/// An unpaid purchase changes nothing. A paid one credits the pack's amount as coins or cash,
	/// saves, refreshes the stat strip and counts for PURCHASE missions.
	/// </summary>
	public void PurchaseProduct(string productID)
	{
		if(!Billing.Purchase(productID))
		{
			Debug.Log("Manager_IAP: purchase of " + productID + " did not go through");
			return;
		}

		foreach(MenuCash.CurrencyPack pack in GetCurrencyPacks())
		{
			if(pack.productID.Equals(productID))
			{
				Collect(pack.isCoins, pack.GetValue());
				Manager_Game.mManager.SendMissionEvent(Mission.MissionType.PURCHASE, pack);
			}
		}
	}

	/// <summary>
	/// The free currency offer; nothing changes unless it earned something.
	/// </summary>
	public void EarnCurrency()
	{
		bool isCoins;
		int amount;
		if(Billing.EarnCurrency(out isCoins, out amount))
		{
			Collect(isCoins, amount);
		}
	}

	private void Collect(bool isCoins, int amount)
	{
		if(isCoins)
		{
			FSSave.Data.coach.CollectCoins(amount);
		}
		else
		{
			FSSave.Data.coach.CollectCash(amount);
		}
		FSSave.Save();
		((StatStrip)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.STAT_STRIP)[0]).RefreshValues();
	}
}
