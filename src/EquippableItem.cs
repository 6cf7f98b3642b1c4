/*
 * Defines equipment as an Item asset with integer and float bonuses for str, vit, int and agi,
 * plus an EquipmentType. EquippableItemData is a serializable plain-class counterpart with the
 * same fields and Item's descriptive fields, except itemQuantity. The armor and mask JSON wrapper
 * lists hold this data class.
 */
using System;
using System.ComponentModel;
using UnityEngine;

[CreateAssetMenu(fileName = "Equipment", menuName = "Item/Equipment")]
public class EquippableItem : Item
{
    /// <summary>
    /// Integer and float bonuses are kept as separate fields, mirrored in EquippableItemData below.
    /// </summary>
    public int strBonus;
    public int vitBonus;
    public int intBonus;
    public int agiBonus;

    [Space]
    public float strPBonus;
    public float vitPBonus;
    public float intPBonus;
    public float agiPBonus;

    [Space]
    public EquipmentType equipmentType;

}

[System.Serializable]
public class EquippableItemData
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

    public int strBonus;
    public int vitBonus;
    public int intBonus;
    public int agiBonus;

    [Space]
    public float strPBonus;
    public float vitPBonus;
    public float intPBonus;
    public float agiPBonus;

    [Space]
    public EquipmentType equipmentType;

    //Constructor
    public EquippableItemData(int ItemID, string ItemName, bool IsStackable, EquipmentRarity Rarity, int CoinCost, int GemCost, string SpriteName,
        string Description, int StrBonus, int VitBonus, int IntBonus, int AgiBonus, float StrPBonus, float VitPBonus, float IntPBonus,
        float AgiPBonus, EquipmentType Type)
    {
        // Arguments map one-to-one onto fields, with SpriteName stored as itemImage, Rarity as
        // itemRarity and Type as equipmentType.
        itemID = ItemID;
        itemName = ItemName;
        isStackable = IsStackable;
        itemRarity = Rarity;
        itemCoinCost = CoinCost;
        itemGemCost= GemCost;
        itemImage = SpriteName;
        itemDescription = Description;

        //Attributes Bonus
        strBonus = StrBonus;
        vitBonus = VitBonus;
        intBonus = IntBonus;
        agiBonus = AgiBonus;

        strPBonus = StrPBonus;
        vitPBonus= VitPBonus;
        intPBonus = IntPBonus;
        agiPBonus = AgiPBonus;

        equipmentType = Type;
    }

}
