/*
 * Shows one item in a tappable slot. Assigning CurItem stores the item. For an EquippableItem it
 * also loads a sprite through AssetLoader from the equipment type and image name. It then writes
 * the item's cost and name into child text labels. Awake has to run before the first assignment,
 * because the setter uses the image that Awake finds. A press on a filled slot passes the item and
 * the slot's second child to the OnChoiceClick subscriber.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ItemSlotChoice : MonoBehaviour, IPointerDownHandler
{
    private const string MASK_PATH = "Game/EquipmentDB/Sprites/Mask/";
    private const string ARMOR_PATH = "Game/EquipmentDB/Sprites/Armor/";
    private const string SPEAR_PATH = "Game/EquipmentDB/Sprites/Spear/";


    Item m_curItem = null;
    public Item CurItem
    {
        get
        {
            return m_curItem;
        }
        set
        {
            // Assigning null clears the stored item and the sprite, but the cost and name labels
            // keep their old text.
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
    private Image itemImage;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //set the name of the item in the slot
    void SetName(string text)
    {
        // The name label is child 4 and the cost label is child 5, so reordering the prefab's
        // children breaks these lookups.
        transform.GetChild(4).GetComponent<TMPro.TextMeshProUGUI>().text = text;
    }

    void SetValue(int value)
    {
        transform.GetChild(5).GetComponent<TMPro.TextMeshProUGUI>().text = value.ToString();
    }
    void SetSprite(Item item)
    {
        if  (item is EquippableItem)
        {
            var equippableItem = item as EquippableItem;

            itemImage.sprite = AssetLoader.GetEquipmentSprite(equippableItem.equipmentType, item.itemImage);
        }
        else
        {

        }

        // Every item gets its cost and name written, but only an EquippableItem gets a new sprite;
        // any other item keeps the previous sprite.
        SetValue(item.itemCoinCost);
        SetName(item.itemName);
        
    }

    void Awake()
    {
        // The check looks at the slot's own Image, but the image stored is the one on child 0,
        // which is where item sprites appear.
        if (GetComponent<Image>() != null)
        {
            itemImage = transform.GetChild(0).GetComponent<Image>();
        }

    }

    public event Func<Item, GameObject, bool> OnChoiceClick;
    public void OnPointerDown(PointerEventData eventData)
    {
        // The subscriber's bool result has no effect here.
        if (m_curItem!=null && OnChoiceClick(m_curItem, transform.GetChild(1).gameObject))
        {
        }
    }




}
