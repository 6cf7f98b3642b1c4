/*
 * Shows one equipment slot. EquipItem shows an item's name and, for equippable items, its sprite,
 * and hands back the item it replaced. A press on a filled slot passes its item and its second
 * child to OnEquipInteract, and the slot empties itself when that handler returns true. itemImage
 * is fetched in Awake, so the slot needs its own Image component before any of this runs.
 */
using UnityEngine.EventSystems;
using TMPro;
using System;
using UnityEngine;
using UnityEngine.UI;
public class EquipSlot : MonoBehaviour, IPointerDownHandler
{
    private const string MASK_PATH = "Game/EquipmentDB/Sprites/Mask/";
    private const string ARMOR_PATH = "Game/EquipmentDB/Sprites/Armor/";
    private const string SPEAR_PATH = "Game/EquipmentDB/Sprites/Spear/";

    private Item m_curItem;
    private Image itemImage;

    [SerializeField] private EquipmentType m_equipmentType;
    public EquipmentType EquipType { get => m_equipmentType; set => m_equipmentType = value; }

    public event Func<Item, GameObject, bool> OnEquipInteract;

    public Item CurItem
    {
        get
        {
            return m_curItem;
        }
        set
        {
            // Only null is handled here; assigning an item leaves the slot unchanged, so items go
            // in through EquipItem.
            if (value == null)
            {
                m_curItem = null;
                itemImage.sprite = null;
                SetName("None");
            }
        }
    }

    public bool EquipItem(Item item, out Item previousItem)
    {
        if (item == null)
        {
            previousItem = null;
            return false;
        }

        SetName(item.itemName);

        // A non-equippable item gets its name but keeps the old sprite.
        if (item is EquippableItem)
        {
            EquippableItem tempItem = item as EquippableItem;
            itemImage.sprite = AssetLoader.GetEquipmentSprite(tempItem.equipmentType, item.itemImage);
        }

        

        // The replaced item goes back to the caller through previousItem; this slot only
        // overwrites its reference below.
        if (m_curItem != null)
        {
            previousItem = m_curItem;
            DebugMode.LogUI(previousItem.itemName);
        }
        else
        {
            previousItem = null;
        }

        m_curItem = item;
        return true;
    }

    public void SetName(string name)
    {
        // Child 0 must hold the TextMeshProUGUI label.
        transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = name;
    }

    private void Awake()
    {
        if (GetComponent<Image>() != null)
        {
            itemImage = GetComponent<Image>();
        }
    }


    public void OnPointerDown(PointerEventData eventData)
    {

        if (m_curItem == null)
        {
            return;
        }

        // Child 1 is passed as the selection border. A handler must be subscribed before a filled
        // slot is pressed, because the event is invoked directly.
        if (OnEquipInteract(m_curItem, transform.GetChild(1).gameObject))
        {
            DebugMode.LogUI("Unequipped " + m_curItem.itemName);

            m_curItem = null;
            itemImage.sprite = null;
            SetName("None");
        }
    }



}
