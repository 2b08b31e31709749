// Stand-in for the app store's billing and free-currency offer service behind Manager_IAP: lists the
// currency packs; every purchase answers unpaid and every offer answers nothing earned, unless a
// test's own call set the next answer.
using UnityEngine;

public static class Billing
{
	public class Product
	{
		public readonly string id;		// "iap_" + "co" (coins) or "ca" (cash) + "_" + amount
		public readonly bool isCoins;
		public readonly int amount;
		public readonly string price;	// shown after a "$"

		public Product(string id, bool isCoins, int amount, string price)
		{
			this.id = id;
			this.isCoins = isCoins;
			this.amount = amount;
			this.price = price;
		}
	}

	public static readonly Product[] Products =
	{
		new Product("iap_co_1000", true, 1000, "0.99"),
		new Product("iap_co_6000", true, 6000, "4.99"),
		new Product("iap_co_15000", true, 15000, "9.99"),
		new Product("iap_ca_10", false, 10, "0.99"),
		new Product("iap_ca_60", false, 60, "4.99"),
		new Product("iap_ca_150", false, 150, "9.99"),
	};

	private static bool succeedNextPurchase;
	private static bool nextEarnedIsCoins;
	private static int nextEarnedAmount;

	/// <summary>Test only: the next purchase of a listed product is paid.</summary>
	public static void SucceedNextPurchase()
	{
		succeedNextPurchase = true;
	}

	/// <summary>Test only: the next offer earns this amount of coins or cash.</summary>
	public static void EarnNext(bool isCoins, int amount)
	{
		nextEarnedIsCoins = isCoins;
		nextEarnedAmount = amount;
	}

	/// <summary>True when the purchase was paid.</summary>
	public static bool Purchase(string productId)
	{
		bool listed = false;
		foreach (Product p in Products)
			listed |= p.id == productId;

		bool paid = listed && succeedNextPurchase;
		if (listed)
			succeedNextPurchase = false;
		Debug.Log("Billing: purchase of " + productId + (paid ? " paid" : " not paid"));
		return paid;
	}

	/// <summary>True when the offer earned something, with its kind and amount.</summary>
	public static bool EarnCurrency(out bool isCoins, out int amount)
	{
		isCoins = nextEarnedIsCoins;
		amount = nextEarnedAmount;
		nextEarnedAmount = 0;
		Debug.Log("Billing: currency offer earned " + amount + (isCoins ? " coins" : " cash"));
		return amount > 0;
	}
}
