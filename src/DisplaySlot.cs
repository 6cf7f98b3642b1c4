using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// Shows one equipped item: its sprite on this object's own Image and its name on child 0.
/// </summary>
public class DisplaySlot : MonoBehaviour ,IPointerDownHandler
{
    Item m_curItem = null;
    public Item CurItem
    {
        get
        {
            return m_curItem;
        }
        set
        {
            // Assigning null blanks the sprite and shows "None" as the name.
            if(value != null)
            { 
                m_curItem = value;
                SetSprite(value);
            }
            else
            {
                m_curItem = null;
                itemImage.sprite = null;
                SetName("None");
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
    public EquipmentType ItemType;

    //set the name of the item in the slot
    void SetName(string text)
    {
        // Relies on the prefab's child order: the name text must be child 0.
        transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = text;
    }

    void SetValue(int value)
    {
        transform.GetChild(5).GetComponent<TMPro.TextMeshProUGUI>().text = value.ToString();
    }
   void SetSprite(Item item)
    {
        // Only equippable items get a sprite; any other item keeps the previous one and only the
        // name is updated.
        if (item is EquippableItem)
        {
            var equippableItem = item as EquippableItem;

            itemImage.sprite = AssetLoader.GetEquipmentSprite(equippableItem.equipmentType, item.itemImage);
                
        }
        else
        {

        }

        SetName(item.itemName);
       
    }

    /// <summary>
    /// The CurItem setter depends on itemImage being set here.
    /// </summary>
    void Awake()
    {
        if (GetComponent<Image>() != null)
        {
            itemImage = transform.GetComponent<Image>();
      
        }
        
    }
    // reaction when item in slot is selected
    [SerializeField]
    private Item m_equippedItem;
    public Func <DisplaySlot , bool> OnDisplayItemClick;
    public void OnPointerDown(PointerEventData eventData)
    {
        DebugMode.LogUI("Tapped");

        // A null m_curItem short-circuits, so an empty slot never calls the handler; otherwise the
        // handler must be set or the tap throws.
        if(m_curItem != null && OnDisplayItemClick(this))
        {
        }
    }
}
