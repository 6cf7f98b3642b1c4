/*
 * Declares the serializable record for one shop item and a ScriptableObject, ShopItemList, that
 * holds a list of these records. The list is read through ShopItemDataList and replaced as a whole
 * by Init. ShopHolder reads this list and filters it by shopItemCategory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//The data that is to be stored in shop item
[Serializable]
public class    ShopItemData
{
    public string name;
    public string productId;
    public string spriteName;
    public string description;
    public int coinRewardAmount;
    public int gemRewardAmount;
    public float price;
    public PricingType pricingType;
    public ShopItemCategory shopItemCategory;
    public ShopItemType shopItemType;

}

class ShopDatabase
{  
    private const string ASSET_PATH = "Game/ShopDB/ShopItemList";
    private const string JSON_PATH = "Game/ShopJson/";
}

class TempShopItemList
{
    public List<ShopItemData> ShopItems= new List<ShopItemData>();
}

[CreateAssetMenu(fileName = "ShopItemList", menuName = "ScriptableObject/Shop/Shop List")]
public class ShopItemList : ScriptableObject
{
    [SerializeField]
    private List<ShopItemData> m_shopItemDataList = new List<ShopItemData>();

    #region PROPERTIES
    public List<ShopItemData> ShopItemDataList { get { return m_shopItemDataList; } }
    #endregion
    /// <summary>
    /// Stores the passed list itself, not a copy, so later changes to the caller's list show up in
    /// the asset too.
    /// </summary>
    public void Init(List<ShopItemData> ShopItemList)
    {
        m_shopItemDataList = ShopItemList;
    }




}
