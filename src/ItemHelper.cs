using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the store list: shows its sale item's name, price or owned count, and whether it is
/// locked or currently selected.
/// </summary>
public class ItemHelper : MonoBehaviour
{
    public StoreContent.SaleItem itemData;

    public Text labelName;
    public Text labelCost;
    public GameObject lockedIcon;
    public GameObject selectedIcon;

    public void Refresh()
    {
        int owned = StoreContent.GetItemOwnedCount(itemData.id);

        labelName.text = itemData.display;
        // Consumables show how many are held next to their price; anything else shows its price
        // until it is bought.
        if (itemData.consumable)
            labelCost.text = string.Format("{0}  (x{1})", itemData.cost, owned);
        else
            labelCost.text = owned > 0 ? "OWNED" : itemData.cost.ToString();

        lockedIcon.SetActive(StoreContent.IsItemLocked(itemData));
        selectedIcon.SetActive(StoreContent.IsItemSelected(itemData.id));
    }

    /// <summary>
    /// The entry's button: buys the item when it is not locked and the points cover its cost
    /// (consumables on every press, anything else once), then chooses an owned skin or court
    /// variant, or puts a bought power-up ball into play, and refreshes the entries.
    /// </summary>
    public void ItemPressed()
    {
        if (StoreContent.IsItemLocked(itemData))
            return;

        if (itemData.consumable || false == StoreContent.IsItemOwned(itemData))
        {
            if (StandaloneGameManager.Instance.streetCredPoints < itemData.cost)
                return;

            StandaloneGameManager.Instance.UpdatePoints(-itemData.cost);
            StoreContent.AddItemOwnedCount(itemData.id);
        }

        // Player.OptionN is skin N-1, as StoreContent.IsItemSelected reads the Skin pref.
        if (itemData.id.StartsWith("Player.Option"))
            ThreePointMinigameScript.instance.SetPlayerSkin(int.Parse(itemData.id.Substring("Player.Option".Length)) - 1);
        else if (itemData.id.StartsWith("Court.HS."))
            ChooseCourt(Manager_Game.Environment.HighSchool, "VariantCourtHighSchool");
        else if (itemData.id.StartsWith("Court.College."))
            ChooseCourt(Manager_Game.Environment.College, "VariantCourtCollege");
        else if (itemData.id.StartsWith("Court.Pro."))
            ChooseCourt(Manager_Game.Environment.Professional, "VariantCourtPro");
        else if (itemData.id.StartsWith("Balls."))
        {
            StandaloneGameManager.Instance.SetPowerUpActive(itemData.id);
            StandaloneGameManager.Instance.SetupPlayerPowerUpBall();
        }

        foreach (ItemHelper entry in transform.parent.GetComponentsInChildren<ItemHelper>())
            entry.Refresh();
    }

    /// <summary>
    /// Saves the variant for its court, which the court set-up reads, and previews it.
    /// </summary>
    private void ChooseCourt(Manager_Game.Environment court, string variantPref)
    {
        PlayerPrefs.SetString(variantPref, itemData.id);
        StandaloneGameManager.Instance.SetCurrentCourtTease(court, itemData.id);
    }
}
