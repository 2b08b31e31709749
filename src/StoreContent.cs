using System;
using UnityEngine;
using System.Collections.Generic;

public class StoreContent : MonoBehaviour
{
    [System.Serializable]
    public class SaleItem
    {
        public string id;
        public string display;
        public int cost;
        public bool lockedAtStart;
        public string data;                         // may have extra data for consumables, like killerball quantity
        public bool consumable;                     // can be sold multiple times
        public int consumableCount;
        public int lockedUntilLevel;

    }

    // top transform must be styled with SaleItem
    // secondary children are two options: DummySingleOption and DummySingleOptionEnd
    // each is styled with SaleItem
    // set transform name equal to the id of sale item - this is how the program tracks it
    public Transform firstStoreItem;

    // each item will be cloned below the first one - these are the ones displayed
    // you may have unlimited items in this array - create pairs or also the final dummy one
    public SaleItem[] items;

    /// <summary>
    /// The first item reuses the existing template. Every later item is cloned under the same
    /// parent, so children follow the order of items.
    /// </summary>
    private void Awake()
    {
        Transform t = firstStoreItem;

        foreach (SaleItem saleItem in items)
        {
            if (null == t)
                t = Instantiate(firstStoreItem, firstStoreItem.transform.parent);

            // set the children in the same order as the items
            t.name = saleItem.id;
            bool owned = IsItemOwned(saleItem.id);

            // set the properties
            var itemHelper = t.GetComponent<ItemHelper>();
            itemHelper.itemData = saleItem;
            itemHelper.Refresh();

            t = null;
        }

        // Moves the end dummy after all the clones so it stays at the bottom of the list.
        Transform last = GameUtility.FindTransformByName(firstStoreItem.parent, "DummySingleOptionEnd", false);
        if (null != last) last.SetAsLastSibling();
    }

    public static bool IsItemOwned(string id)
    {
        int count = StoreContent.GetItemOwnedCount(id);
        return count > 0;
    }

    public static bool IsItemOwned(SaleItem item)
    {
        return IsItemOwned(item.id);
    }

    /// <summary>
    /// Owned counts are kept as a JSON object of id to count in the ItemsOwned PlayerPref.
    /// </summary>
    public static int GetItemOwnedCount(string id)
    {
        string owned = PlayerPrefs.GetString("ItemsOwned");

        Dictionary<string, System.Object> dict = null;
        if (false == string.IsNullOrEmpty(owned))
        {
            var test = MiniJSON.jsonDecode(owned);
            if (null != test && test.GetType() == typeof(Dictionary<string, object>))
                dict = test as Dictionary<string, System.Object>;
        }
        else
            dict = new Dictionary<string, System.Object>();

        int count = dict.getInt(id, false);
        return count;
    }

    public static bool IsItemLocked(SaleItem item)
    {
        // The level lock is checked first, so an owned item still counts as locked until its level
        // is unlocked.
        if (item.lockedUntilLevel > 0)
        {
            if (false == LevelManager.instance.IsLevelUnlocked(item.lockedUntilLevel))
                return true;
        }

        if (StoreContent.IsItemOwned(item))
            return false;

        if (item.lockedAtStart)
            return true;

        return false;
    }

    public static bool IsItemSelected(string id)
    {
        if (id.StartsWith("Player."))
        {
            // The Skin pref is zero-based and option ids are one-based. Skin 0 selects
            // "Player.Option1".
            int skin = PlayerPrefs.GetInt("Skin", 0) + 1;
            return (id == string.Format("Player.Option{0}", skin));
        }

        if (id.StartsWith("Court.HS."))
            return (PlayerPrefs.GetString("VariantCourtHighSchool") == id);
        if (id.StartsWith("Court.College."))
            return (PlayerPrefs.GetString("VariantCourtCollege") == id);
        if (id.StartsWith("Court.Pro."))
            return (PlayerPrefs.GetString("VariantCourtPro") == id);

        return false;
    }

    public static int AddItemOwnedCount(string id, int count = 1)
    {
        string owned = PlayerPrefs.GetString("ItemsOwned");

        Dictionary<string, System.Object> dict = null;
        if (false == string.IsNullOrEmpty(owned))
        {
            var test = MiniJSON.jsonDecode(owned);
            if (null != test && test.GetType() == typeof(Dictionary<string, object>))
                dict = test as Dictionary<string, System.Object>;
        }
        else
            dict = new Dictionary<string, System.Object>();

        // Adds to any stored count. A stored 2 plus the default 1 gives 3, which is saved and
        // returned.
        int total = dict.getInt(id, false) + count;

        dict[id] = total;
        owned = MiniJSON.jsonEncode(dict);

        PlayerPrefs.SetString("ItemsOwned", owned);

        return total;
    }
}
