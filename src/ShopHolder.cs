/*
 * Runs the shop screen. On enable it fetches the item list asset from ShopMgr and shows the
 * category panel. ShowItems switches to the scroll view and creates one slot prefab per item of
 * the chosen category, initialising each ShopItemSlot. Slots are tracked in m_itemSlots so the
 * next ShowShopPanel can destroy them. The close button moves between the scroll view and the last
 * slot. The sprite getters look up sprites by name in lists set in the Inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

[Serializable]
class ShopItemSprite
{
    public string spriteName;
    public Sprite sprite;
}

public class ShopHolder : MonoBehaviour
{
    /// <summary>
    /// Filled from ShopMgr on the first enable and kept across later enables.
    /// </summary>
    ShopItemList m_shopItemListScriptableObject;

    List<ShopItemData> m_shopItemList = new List<ShopItemData>();

    List<GameObject> m_itemSlots = new List<GameObject>();

    [SerializeField]
    List<ShopItemSprite> m_categoryItemSprites;

    [SerializeField]
    List<ShopItemSprite> m_bodyItemSprites;

    [SerializeField]
    List<ShopItemSprite> m_priceItemSprites;

    [SerializeField]
    GameObject m_closeBtn;

    [SerializeField]
    GameObject m_shopPanel;
    [SerializeField]
    GameObject m_scrollView;
    [SerializeField]
    GameObject m_shopItemSlotParent;
    [SerializeField]
    GameObject m_shopItemSlotPrefab;

    /// <summary>
    /// True while a category's items are showing, since ShowItems activates the scroll view and
    /// ShowShopPanel deactivates it.
    /// </summary>
    public bool IsOpenCategory { get { return m_scrollView.activeSelf; } }


    void OnEnable()
    {
        if (m_shopItemListScriptableObject == null)
        {
           m_shopItemListScriptableObject = Singleton<ShopMgr>.Instance.ShopItemList;
        }

        ShowShopPanel();
    }

    List<ShopItemData> GetShopItemsOfCategory(ShopItemCategory category)
    {
        // Returns a new list, which is empty when no item has the category.
        return m_shopItemList.FindAll(x => x.shopItemCategory == category);
    }

    public void ShowShopPanel()
    {
        if (m_shopItemListScriptableObject == null)
        {
            return;
        }

        // The list is read from the asset each time the panel opens, so changes to that list
        // appear on the next open.
        m_shopItemList = m_shopItemListScriptableObject.ShopItemDataList;

        // Slots from the last category are destroyed before going back to category view; Destroy
        // takes effect at frame end, but the list is cleared at once.
        m_itemSlots.ForEach(x =>
        {
            Destroy(x);
        });

        m_itemSlots.Clear();

        m_scrollView.SetActive(false);
        m_shopPanel.SetActive(true);
        // Parking the close button under the scroll view keeps it from being destroyed along with
        // the old slot it was attached to.
        m_closeBtn.transform.SetParent(m_scrollView.transform);
    }

    static Action<GameObject> aug;


    public void ShowItems(ShopItemCategory category)
    {
        m_shopPanel.SetActive(false);
        m_scrollView.SetActive(true);

        // Existing slots are not cleared here, so ShowShopPanel has to run between two categories.
        List<ShopItemData> shopItemList = GetShopItemsOfCategory(category);

        // Scrolling is on only for a category of more than four items.
        if (shopItemList.Count > 4)
        {
            if (m_scrollView.GetComponent<ScrollRect>() != null)
            {
                m_scrollView.GetComponent<ScrollRect>().enabled = true;
            }

            if (m_shopItemSlotParent.GetComponent<ContentSizeFitter>() != null)
            {
                m_shopItemSlotParent.GetComponent<ContentSizeFitter>().enabled = true;
            }


        }
        else if (shopItemList.Count <= 4)
        {
            if (m_scrollView.GetComponent<ScrollRect>() != null)
            {
                m_scrollView.GetComponent<ScrollRect>().enabled = false;
            }

            if (m_shopItemSlotParent.GetComponent<ContentSizeFitter>() != null)
            {
                m_shopItemSlotParent.GetComponent<ContentSizeFitter>().enabled = false;
            }
        }

        shopItemList.ForEach(x =>
        {
            // Each slot is a child of the slot parent, so on-screen order follows list order.
            GameObject shopItemSlot = Instantiate(m_shopItemSlotPrefab, m_shopItemSlotParent.transform);
            shopItemSlot.transform.GetComponentInChildren<ShopItemSlot>().Init(x);
            
           
		   m_itemSlots.Add(shopItemSlot);
        });

         // The close button moves onto the last new slot's first child. With no items in the
         // category it stays parked under the scroll view.
         if (m_itemSlots.Count > 0)
         {
             m_closeBtn.transform.SetParent(m_itemSlots[m_itemSlots.Count -1].transform.GetChild(0));
             m_closeBtn.GetComponent<RectTransform>().anchoredPosition = m_itemSlots[m_itemSlots.Count -1].transform.GetComponentInChildren<ShopItemSlot>().CloseBtnTransform.GetComponent<RectTransform>().anchoredPosition;
         }

    }

	public Sprite GetPriceSprite(string name)
    {
        // Matches the exact name; when names repeat, the first entry wins.
        return m_priceItemSprites.Find(x => x.spriteName == name).sprite;

    }

    public Sprite GetBodySprite(string name)
    {
        return m_bodyItemSprites.Find(x => x.spriteName == name).sprite;

    }

    public Sprite GetCategorySprite(string name)
    {
      return m_categoryItemSprites.Find(x => x.spriteName == name).sprite;
    }
}
