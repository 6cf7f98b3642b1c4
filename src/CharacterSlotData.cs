/*
 * A serializable per-character record holding a name and lists of owned and equipped items. The
 * lookups return the first entry whose itemID matches, or null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterSlotData
{
    public string characterName;

    public List<ItemData> items;
    public List<ItemData> equippedItems;

    public CharacterSlotData(string Name)
    {
        characterName = Name;

        items = new List<ItemData>();
        equippedItems = new List<ItemData>();
    }

    public ItemData GetItemData(Item item) => items.Find(x => x.itemID == item.itemID);

    public ItemData GetEquippedItemData(Item item) => equippedItems.Find(x => x.itemID == item.itemID);
}
