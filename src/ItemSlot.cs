/*
 * Shows one inventory item. Setting CurItem stores the item and draws its equipment sprite, or
 * clears the image when set to null. A press on a filled slot passes the item and the slot's
 * second child, its border, to OnItemInteract. Unlike EquipSlot, it never changes itself based on
 * the answer. The Image is fetched in Awake, so CurItem must not be set before then.
 */
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UnityEngine;

public class ItemSlot : MonoBehaviour, IPointerDownHandler
{
    private  const string MASK_PATH = "Game/EquipmentDB/Sprites/Mask/";
    private  const string ARMOR_PATH = "Game/EquipmentDB/Sprites/Armor/";
    private  const string SPEAR_PATH = "Game/EquipmentDB/Sprites/Spear/";

    private Item m_curItem;
    private Image itemImage;

    public event Func<Item, GameObject, bool> OnItemInteract;

    public Item CurItem
    {
        get
        {
            return m_curItem;
        }
        set
        {
            if (value != null)
            {
                m_curItem = value;
                SetSprite(value);
            }
            else
            {
                m_curItem = null;
                itemImage.sprite = null;
            }
        }
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    void SetSprite(Item item)
    {
        // Only equippable items get a sprite; other items keep the current one, which ShowItems
        // has already cleared to null.
        if (item is EquippableItem)
        {
            EquippableItem tempItem = item as EquippableItem;

            itemImage.sprite = AssetLoader.GetEquipmentSprite(tempItem.equipmentType, item.itemImage);
        }
        else
        {

        }
    }

    private void Awake()
    {
        if(GetComponent<Image>() != null)
        {
            itemImage = GetComponent<Image>();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if(m_curItem != null)
        {
            // A handler must be subscribed, because the event is invoked directly; child 1 has to
            // be the border object.
            if (OnItemInteract(m_curItem, transform.GetChild(1).gameObject))
            {
                
            }
        }
    }
}
