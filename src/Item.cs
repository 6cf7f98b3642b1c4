/*
 * Item is the asset base holding shared descriptive, rarity, cost and quantity fields. ItemData is
 * a serializable record of only an item's id, quantity and stackability.
 */
using UnityEngine;

public class Item : ScriptableObject
{
    public int itemID;
    public string itemName;
    public bool isStackable;
    public EquipmentRarity itemRarity; //enum
    public int itemCoinCost;
    public int itemGemCost;
    public string itemImage;
    [TextArea] 
    public string itemDescription;
    public int itemQuantity;

}

[System.Serializable]
public class ItemData
{
    public int itemID;
    public int itemQuantity;
    public bool isStackable;

    //Constructor
    public ItemData(int ItemID, int ItemQuantity, bool IsStackable)
    {
        itemID = ItemID;
        itemQuantity = ItemQuantity;
        isStackable = IsStackable;
    }

}
