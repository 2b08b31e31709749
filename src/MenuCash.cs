/*
 * Shows purchasable currency packs from Manager_IAP in a horizontally scrollable grid, ordered by
 * the amount parsed from each product ID. Each pack's index in the sorted array becomes its
 * button's click id, so PressedPanelButton maps a click straight back to the pack and starts the
 * purchase. Opening the menu freezes world scrolling, and closing it restores the previous
 * setting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuCash : MenuBase
{
	public CourtPartConfirm confirmPanel;
	public GameObject rightArrow;
	public GameObject leftArrow;
	private float camBounds;
	public int minDisplayed = 3;

	/// <summary>
	/// Display data for one store pack. Only the first word of the given description is kept, so
	/// "500 Coins" stores "500".
	/// </summary>
	public struct CurrencyPack
	{
		public string item;
		public string description;
		public string cost;
		public bool isCoins;
		public string productID;
		
		public CurrencyPack(string itemName, string itemDescription, string itemCost, bool coins, string id)
		{
			item = itemName;
			string[] words = itemDescription.Split(' ');
			description = words[0];
			cost = itemCost;
			isCoins = coins;
			productID = id;
		}
		
		/// <summary>
		/// Parses everything from character index 7 onward as an integer. It throws if the ID is
		/// shorter than 7 characters or that tail isn't numeric.
		/// </summary>
		public int GetValue()
		{
			Debug.Log(productID.Substring(7, productID.Length - 7));
			return int.Parse(productID.Substring(7, productID.Length - 7));
		}
		
		/// <summary>
		/// Returns the two characters at indexes 4 and 5 of the product ID.
		/// </summary>
		public string GetType()
		{
			return productID.Substring(4, 2);
		}
	}
	
	private CurrencyPack[] currencyPacks;
	
	public override UI_ElementTypes UI_ElementType
	{
		get { return UI_ElementTypes.MENU_CASH; }	
	}
	
	void Awake()
	{
		tCamPos = tCam.transform.localPosition;
	}
	
	/// <summary>
	/// Reset by BuyCancel.
	/// </summary>
	private int selectedIndex = -1;
	public override void DisplayUIElement ( bool active, UI_Element m )
	{
		if(active)
		{
			master = m;
			backupScroll = Manager_UI.ScrollingEnabled;
			Manager_UI.EnableWorldScroll(false);
			
			this.gameObject.SetActiveRecursively(true);
			confirmPanel.gameObject.SetActiveRecursively(false);
			
			SetupPanels();
			
			// When every pack fits on screen, both arrows are hidden; with no grid at all, they
			// are left as they are.
			if(grid.GridInstances != null && grid.GridInstances.Length <= minDisplayed)
			{
				leftArrow.SetActiveRecursively(false);
				rightArrow.SetActiveRecursively(false);
			}
		}
		else
		{
			this.gameObject.SetActiveRecursively(false);
			Manager_UI.EnableWorldScroll(backupScroll);
			
			if( master != null )
				master.PressedCancel();
			grid.ClearElements();
		}
	}
	
	public override void PressedCancel()
	{
		DisplayUIElement(false);
	}
	
	protected override void PressedPanelButton (int id)
	{
		// The id is the pack's index in the sorted currencyPacks array, matching the value
		// CashButton.Setup gave the button.
		Manager_IAP.instance.PurchaseProduct(currencyPacks[id].productID);
	}
	
	void BuyConfirm()
	{
		Manager_Game.iapManager.PurchaseProduct(confirmPanel.productID);
	}
	
	void BuyCancel()
	{
		selectedIndex = -1;
		confirmPanel.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Returns early on a null or empty pack list, which leaves the grid and camBounds unchanged.
	/// Sorting must happen before the buttons are set up, so that button ids match the sorted
	/// indices.
	/// </summary>
	protected override void SetupPanels ()
	{	
		currencyPacks = Manager_IAP.instance.GetCurrencyPacks();
		if(currencyPacks == null || currencyPacks.Length == 0)
		{
			return;
		}
		
		SortPanels();
		grid.InstantiateElements(currencyPacks.Length);
		for(int i = 0; i < currencyPacks.Length; i++)
		{
			grid.GridInstances[i].GetComponent<CashButton>().Setup(this.gameObject, currencyPacks[i], i);
		}
		
		// The scroll range is the built grid's width minus the viewport width, clamped at 0.
		float tableWidth = NGUIMath.CalculateRelativeWidgetBounds(grid.parentTrans).extents.x*2;
		
		float camWidth = tCam.GetComponent<UIViewport>().bottomRight.localPosition.x - tCam.GetComponent<UIViewport>().topLeft.localPosition.x;
		
		camBounds = tableWidth - camWidth;
		if(camBounds < 0)	camBounds = 0;
	}
	
	/// <summary>
	/// Steps one item width right, snapping to the right limit when within 10 units of it.
	/// </summary>
	private void ClickedRightArrow()
	{
		Vector3 camPos = tCam.transform.localPosition;
		camPos.x += grid.normalOffset.x;
		if(camPos.x > tCamPos.x + camBounds - 10)
		{
			camPos.x = tCamPos.x + camBounds;
			rightArrow.SetActiveRecursively(false);
		}
		leftArrow.SetActiveRecursively(true);
		tCam.transform.localPosition = camPos;
	}
	
	private void ClickedLeftArrow()
	{
		Vector3 camPos = tCam.transform.localPosition;
		camPos.x -= grid.normalOffset.x;
		if(camPos.x < tCamPos.x + 10)
		{
			camPos.x = tCamPos.x;
			
			if(grid.GridInstances.Length > minDisplayed)
				leftArrow.SetActiveRecursively(false);
		}
		rightArrow.SetActiveRecursively(true);
		tCam.transform.localPosition = camPos;
	}
	
	/// <summary>
	/// Reorders the packs ascending by GetValue, using a SortedList keyed on that value. Two packs
	/// with the same value make Add throw ArgumentException.
	/// </summary>
	private void SortPanels()
	{
		SortedList sortAlgorithm = new SortedList();
		for(int i = 0; i < currencyPacks.Length; i++) //inserts into sortlist
		{
			sortAlgorithm.Add(currencyPacks[i].GetValue(), currencyPacks[i]);
		}
		for(int i = 0; i < currencyPacks.Length; i++) //replaces in order
		{
			currencyPacks[i] = (CurrencyPack)(sortAlgorithm.GetByIndex(i));
		}
		Debug.Log("Panels Sorted");
		foreach(CurrencyPack pack in currencyPacks)
		{
			Debug.Log(pack.productID);
		}
	}
}
