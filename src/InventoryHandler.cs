/*
 * Connects an Inventory asset to the item and equipment slot objects under two parents. Slots are
 * gathered in Awake and subscribed to InteractItem in OnEnable. A first press on a slot selects
 * its item and lights its border; a second press on the same item equips it if it is in the
 * inventory and unequips it otherwise. The actual changes go out through the four events, and a
 * sale goes through CharacterHandler. ShowItems redraws the slots from the normalized inventory,
 * and SetInventory and UpdateInventory rebuild it from a character's data.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryHandler : MonoBehaviour
{
    [SerializeField] private Inventory m_inventory;
    [SerializeField] private Inventory m_itemDB; // Contains base variables

    [SerializeField] private GameObject ItemSlotParent;
    [SerializeField] private GameObject EquipSlotParent;

    private List<ItemSlot> m_itemSlots = new List<ItemSlot>();
    private List<EquipSlot> m_equipSlots = new List<EquipSlot>();

    /// <summary>
    /// The selected item and the border shown for it are set and cleared together in InteractItem
    /// and SellItem; ShowSellPrompt and SellItem rely on them.
    /// </summary>
    private Item m_currentSelectedItem;
    private GameObject m_formerBorder;

    public Inventory CurrentInventory { get => m_inventory; }
    public List<ItemSlot> ItemSlots { get => m_itemSlots; }

    /// <summary>
    /// AddItemToInventory and RemoveItemFromInventory only raise these events, so subscribers do
    /// the real list changes and must exist before those calls.
    /// </summary>
    public event System.Action<Item> OnAddItem;
    public event System.Action<Item> OnRemoveItem;
    public event System.Action<Item> OnEquipItem;
    public event System.Action<Item> OnUnequipItem;

    private void Awake()
    {
        // The slot lists are not serialized, so they have to be rebuilt at runtime as well as in
        // the editor.
        OnValidate();
    }

    private void Start()
    {
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// Slot lists are filled in Awake (through OnValidate), so only slots gathered there get subscribed.
    /// </summary>
    private void OnEnable()
    {
        foreach (ItemSlot slot in m_itemSlots)
        {
            slot.OnItemInteract += InteractItem;
        }

        foreach (EquipSlot slot in m_equipSlots)
        {
            slot.OnEquipInteract += InteractItem;
        }
    }

    private void OnDisable()
    {
        foreach (ItemSlot slot in m_itemSlots)
        {
            slot.OnItemInteract -= InteractItem;
        }

        foreach (EquipSlot slot in m_equipSlots)
        {
            slot.OnEquipInteract -= InteractItem;
        }
    }

    public void SetInventory(CharacterSlotData character)
    {
        // Clearing first means a character named None ends with empty item and equipment slots.
        ClearInventory();
        ClearEquippedItems();

        // The name None marks an empty character; for it the add-character button is shown and no
        // items are loaded.
        if (character.characterName != "None")
        {
            GetComponent<CharacterSelectCanvas>().GetButton("AddCharacterBtn").gameObject.SetActive(false);

            foreach (ItemData data in character.items)
            {
                // A stackable listed twice is stored once, because the second add finds the same
                // database instance; items beyond the slot count are not added, and the result is
                // ignored.
                Item tempItem = m_itemDB.GetItem(data);
                m_inventory.AddItem(tempItem, m_itemSlots.Count);
            }

            ShowItems();
            UpdateEquippedItems(character);
        }
        else
        {
            GetComponent<CharacterSelectCanvas>().GetButton("AddCharacterBtn").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Unlike SetInventory, leaves equipment slots and the add-character button untouched.
    /// </summary>
    public void UpdateInventory(CharacterSlotData character)
    {
        ClearInventory();

        foreach (ItemData data in character.items)
        {
            Item tempItem = m_itemDB.GetItem(data);
            m_inventory.AddItem(tempItem, m_itemSlots.Count);
        }

        ShowItems();
    }

    public void UpdateEquippedItems(CharacterSlotData character)
    {
        ClearEquippedItems();

        // equippedItems must not be null; an empty list just leaves the slots cleared.
        if (character.equippedItems.Count <= 0)
        {
            return;
        }

        foreach (ItemData itemData in character.equippedItems)
        {
            Equip(itemData);
        }
    }

    public void ClearEquippedItems()
    {
        // Null is the only value EquipSlot.CurItem acts on, and it resets sprite and name.
        m_equipSlots.ForEach((EquipSlot slot) =>
        {
            slot.CurItem = null;
        });
    }

    public void ClearInventory()
    {
        m_itemSlots.ForEach((ItemSlot item) =>
        {
            item.CurItem = null;
        });

        m_inventory.ClearInventory();
    }

    public void ShowItems()
    {
        // Example: 5 normalized entries and 4 slots fill all four slots in order, and the fifth
        // entry gets no slot.
        List<Item> normals = m_inventory.GetNormalizedInventory();

        m_itemSlots.ForEach((ItemSlot x) =>
        {
            x.CurItem = null;
        });

        foreach (Item normalItem in normals)
        {
            foreach (ItemSlot slot in m_itemSlots)
            {
                // Each entry takes the first empty slot, so the display order follows the
                // normalized list.
                if (slot.CurItem == null)
                {
                    slot.CurItem = normalItem;
                    break;
                }
            }
        }
    }

    public void SellItemPrompt(bool result)
    {
        // A false answer leaves the selection as it was.
        if (result)
        {
            SellItem(m_currentSelectedItem);
            ShowItems();
        }
        else
        {

        }
    }


    public void ShowSellPrompt()
    {
        if (m_currentSelectedItem != null)
        {
            // SellItemPrompt is passed as the answer callback.
            MenuMgr.Instance.ShowNotificationPrompt("Sell this item?", SellItemPrompt);
        }
    }

    public bool Unequip(Item item)
    {
        // A full inventory refuses the unequip and returns false before any event is raised.
        if (m_inventory.IsFull(m_itemSlots.Count))
        {
            DebugMode.LogUI("Inventory full");
            return false;
        }

        // AddItemToInventory always returns true, so OnUnequipItem is raised whenever there was
        // room.
        if (AddItemToInventory(item))
        {
            OnUnequipItem(item);
            DebugMode.LogUI("Added to inventory: " + item.itemName);
        }

        ShowItems();

        return true;
    }

    /// <summary>
    /// Gathers the slots afresh, so a second validation pass does not add the same slots again.
    /// </summary>
    public void OnValidate()
    {
        m_itemSlots.Clear();
        m_equipSlots.Clear();

        for (int i = 0; i < ItemSlotParent.transform.childCount; i++)
        {
            // Children without an ItemSlot or EquipSlot are skipped.
            if (ItemSlotParent.transform.GetChild(i).GetComponent<ItemSlot>() != null)
            {
                m_itemSlots.Add(ItemSlotParent.transform.GetChild(i).GetComponent<ItemSlot>());
            }
        }

        for (int i = 0; i < EquipSlotParent.transform.childCount; i++)
        {
            if (EquipSlotParent.transform.GetChild(i).GetComponent<EquipSlot>() != null)
            {
                m_equipSlots.Add(EquipSlotParent.transform.GetChild(i).GetComponent<EquipSlot>());
            }
        }
    }

    public bool IsItemInInventory(Item item)
    {
        return m_inventory.FindItem(item);
    }

    public void SellItem(Item item)
    {
        if (item == null)
        {
            return;
        }
        // Afterwards the border is turned off directly, so a selection must already exist when an
        // item is sold.
        GetComponent<CharacterHandler>().RemoveItemID(item);

        m_formerBorder.SetActive(false);
        m_formerBorder = null;
        m_currentSelectedItem = null;
    }

    /// <summary>
    /// Returns true only on a second press of the same item, which an EquipSlot takes as its cue to
    /// empty itself. Example: pressing A selects it and shows its border; pressing B hides A's
    /// border and selects B; pressing B again equips or unequips B, clears the selection and
    /// returns true.
    /// </summary>
    public bool InteractItem(Item selectedItem, GameObject border)
    {
        if (m_currentSelectedItem == null)
        {
            m_currentSelectedItem = selectedItem;
            m_formerBorder = border;
            border.SetActive(true);
        }
        else
        {
            if (selectedItem == m_currentSelectedItem)
            {
                // Membership decides the direction: an inventory item is equipped, and any other
                // item, one shown in an equip slot, is unequipped.
                if (IsItemInInventory(m_currentSelectedItem))
                {
                    if (Equip(selectedItem))
                    {

                    }
                }
                else
                {
                    if (Unequip(selectedItem))
                    {

                    }
                }

                m_currentSelectedItem = null;
                border.SetActive(false);
                m_formerBorder.SetActive(false);
                m_formerBorder = null;

                return true;
            }

            // A different item moves the selection: the old border goes off and the new one comes
            // on.
            m_formerBorder.SetActive(false);
            m_currentSelectedItem = selectedItem;
     
            border.SetActive(true);
            m_formerBorder = border;
        }

        return false;
    }


    /// <summary>
    /// Used when loading a character: places the database item straight into the slot of its type
    /// without touching the inventory or raising events; the item must be an EquippableItem and a
    /// matching slot must exist.
    /// </summary>
    public void Equip(ItemData itemData)
    {
        Item tempItem = m_itemDB.GetItem(itemData);

        EquippableItem eqItem = tempItem as EquippableItem;

        EquipSlot equipSlot = m_equipSlots.Find((EquipSlot x) => x.EquipType == eqItem.equipmentType);

        Item currentEquippedItem;
        equipSlot.EquipItem(eqItem, out currentEquippedItem);
    }

    public bool Equip(Item item)
    {
        if (item is EquippableItem)
        {
            EquippableItem eqItem = item as EquippableItem;

            EquipSlot equipSlot = m_equipSlots.Find((EquipSlot x) => x.EquipType == eqItem.equipmentType);

            // A full inventory blocks every equip, whether or not an item would be swapped out.
            if (m_inventory.IsFull(m_itemSlots.Count))
            {
                DebugMode.LogUI("Inventory full");
                return false;
            }

            Item currentEquippedItem;

            // EquipItem fails only for null, so this branch runs for every equippable item that
            // gets this far.
            if (equipSlot.EquipItem(item, out currentEquippedItem))
            {
                if (currentEquippedItem != null)
                {
                    // The swapped-out item is added back before the new item is removed from the
                    // inventory.
                    if (AddItemToInventory(currentEquippedItem))
                    {
                        OnUnequipItem(currentEquippedItem);
                        DebugMode.LogUI("Added to inventory: " + item.itemName);
                    }
                    if (RemoveItemFromInventory(item))
                    {
                        OnEquipItem(item);
                        DebugMode.LogUI("Removed from inventory: " + item.itemName);
                    }
                }
                else
                {
                    if (RemoveItemFromInventory(item))
                    {
                        OnEquipItem(item);
                        DebugMode.LogUI("Removed from inventory: " + item.itemName);
                    }
                }


                ShowItems();

                return true;
            }
        }
        return false;
    }

    public bool IsInventoryFull()
    {
        return m_inventory.IsFull(m_itemSlots.Count);
    }

    public bool AddItemToInventory(Item item)
    {
        OnAddItem(item);
        return true;
    }

    public bool RemoveItemFromInventory(Item item)
    {
        OnRemoveItem(item);
        return true;
    }

    /// <summary>
    /// Returns the collapsed, type-filtered list, so each stackable appears once.
    /// </summary>
    public List<Item> GetItemsOfEquipmentType(EquipmentType itemType)
    {
        return m_inventory.GetNormalizedInventory(itemType);
    }
}
