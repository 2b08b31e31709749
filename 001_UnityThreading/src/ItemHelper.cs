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
}
