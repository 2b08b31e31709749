/*
 * Fills one building entry of a build menu from a Building: its icon, name, cost currency, cost,
 * payout amount and payout interval. It also sets a locked look from the builder's unlocked list.
 * An unlocked entry's click goes to the supplied callback object, and a locked entry's click goes
 * to its own object. PressedPanelButton shows a dialog refusing the build.
 */
using UnityEngine;

public class BuildingButton : MonoBehaviour 
{
    public UISprite partIcon;
    public UILabel partLabel;
    public GameObject button;
    public UILabel costLabel;
    public UISprite coinSprite;
    public UISprite cashSprite;
    public UISprite lockedOverlay;
    public UISprite lockedIcon;
    public UILabel payoutAmountLabel;
    public UILabel payoutTimeLabel;

    public void Setup( GameObject callback, Building b )
    {
        // Both branches send the same value. Only the click target and the lock overlay differ.
        if (Manager_Game.builder.UnlockedBuildings.Contains(b))
        {
            lockedOverlay.enabled = false;
            lockedIcon.enabled = false;

            button.gameObject.GetComponent<UISendIntMessageOnClick>().target = callback;
            // The receiver identifies the building by the stable hash of its name, not by its
            // index in a list.
            button.gameObject.GetComponent<UISendIntMessageOnClick>().valueToSend = b.buildingName.StableHashCode();
        }
        else
        {
            lockedOverlay.enabled = true;
            lockedIcon.enabled = true;

            button.gameObject.GetComponent<UISendIntMessageOnClick>().target = this.gameObject;
            button.gameObject.GetComponent<UISendIntMessageOnClick>().valueToSend = b.buildingName.StableHashCode();
        }

        // If the atlas lacks the building's own sprite, this falls back to a per-type sprite named
        // "buildings/" plus the type name.
        if (partIcon.atlas.GetListOfSprites().Contains(b.spriteName))
        {
            partIcon.spriteName = b.spriteName;
        }
        else
        {
            partIcon.spriteName = "buildings/" + b.buildingType.ToString();
        }

        partLabel.text = b.buildingName;

        // Exactly one currency icon shows for COINS or CASH. Any other currency value hides both.
        coinSprite.gameObject.active = b.buildingCurrency == Building.Currency.COINS;
        cashSprite.gameObject.active = b.buildingCurrency == Building.Currency.CASH;

        costLabel.text = b.buildingCost.ToString();

        // Both payout labels are optional. A null label is skipped.
        if (payoutAmountLabel != null)
        {
            payoutAmountLabel.text = b.revenue.ToString();
        }

        if (payoutTimeLabel != null)
        {
            // The interval is shown as hours. For example, 3.4 shows "3 HOURS" and 0.5 shows "30
            // MINUTES". Exactly 1 falls to the minutes branch and shows "60 MINUTES".
            if (b.collectionInterval > 1)
            {
                payoutTimeLabel.text = Mathf.RoundToInt( b.collectionInterval ).ToString() + " HOURS";
            }
            else
            {
                payoutTimeLabel.text = Mathf.RoundToInt( b.collectionInterval * 60 ).ToString() + " MINUTES";
            }
        }
    }

    public void PressedPanelButton()
    {
        Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Sorry, this building cannot be built in this environment.", "OK");
    }
}
