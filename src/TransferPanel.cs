/*
 * Panel that shows the coin and cash totals of the CurrencyTransfer found in the scene and lets
 * the player collect them. Enabling it shows the transfer button and the pre-transfer text.
 * Confirming logs the totals to analytics, calls Collect, swaps to the main-menu button and
 * rereads the totals under the post-transfer text.
 */
using UnityEngine;

public class TransferPanel : MonoBehaviour {

	public UILabel[] coinLabels;
	public UILabel[] cashLabels;
	public UILabel infoLabel;
	
	public string preTransferText;
	public string postTransferText;
	
	public MainMenu parentMenu;

	CurrencyTransfer currencyTransfer;

	public GameObject	transferButton;
	public GameObject	mainMenuButton;

	// Use this for initialization
	void Start () {
		currencyTransfer = (CurrencyTransfer)FindObjectOfType(typeof(CurrencyTransfer));
		// Without a CurrencyTransfer in the scene, the totals stay as they are but the text and
		// buttons still change.
		if(currencyTransfer)
		{
			for(int i = 0; i < coinLabels.Length; i++)
				coinLabels[i].text = currencyTransfer.TotalCoins.ToString();
			
			for(int i = 0; i < cashLabels.Length; i++)
				cashLabels[i].text = currencyTransfer.TotalCash.ToString();
		}

		
		infoLabel.text = preTransferText;
	}

	public void OnEnable()
	{
		transferButton.SetActiveRecursively(true);
		mainMenuButton.SetActiveRecursively(false);
		
		infoLabel.text = preTransferText;
	}
	
	public void TransferUpdate()
	{
		if(currencyTransfer)
		{
			for(int i = 0; i < coinLabels.Length; i++)
					coinLabels[i].text = currencyTransfer.TotalCoins.ToString();
			
			for(int i = 0; i < cashLabels.Length; i++)
					cashLabels[i].text = currencyTransfer.TotalCash.ToString();
		}
		
		infoLabel.text = postTransferText;
		
	}
	
	void PressedCancel()
	{
		// Returns to the parent menu: shows its main menu, resets its transfer label, and hides
		// its login panel and this panel.
		parentMenu.mainMenu.SetActiveRecursively(true);
		parentMenu.transferLabel.text = "TRANSFER";
		parentMenu.loginPanel.SetActiveRecursively(false);
		gameObject.SetActiveRecursively(false);
	}
	
	public void OnTransferConfirmPressed()
	{
		if(currencyTransfer)
		{
			if(currencyTransfer.TotalCoins > 0)
			{
				// Only non-zero totals are logged, and both are read before Collect runs.
				GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.CURRENCY_TRANSFER, "TRANSFER FROM STANDALONE", "COINS", currencyTransfer.TotalCoins);
			}
			if(currencyTransfer.TotalCash > 0)
			{
				GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.CURRENCY_TRANSFER, "TRANSFER FROM STANDALONE", "CASH", currencyTransfer.TotalCash);	
			}
			currencyTransfer.Collect();
		}
		
		transferButton.SetActiveRecursively(false);
		mainMenuButton.SetActiveRecursively(true);
		TransferUpdate();
	}
}
