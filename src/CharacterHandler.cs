/*
 * Keeps item and equipment lists for a fixed number of character slots and mirrors the selected
 * slot into an InventoryHandler. Awake subscribes to the handler's add, remove, equip and unequip
 * events and fills an empty list with "None" placeholders. Each of those event methods edits the
 * slot at currentIndex and then pushes it back through UpdateInventory. SelectCharacter steps
 * currentIndex with wraparound and loads that slot. CreateCharacter claims the first placeholder.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[System.Serializable]
public class MinMaxCustomSlider : PropertyAttribute
{
    public float PropertyWidth = 600;
}

/// <summary>
/// Wraps the slot list in an object because JsonUtility serializes objects, not bare lists.
/// </summary>
public class EquipmentSaveData
{
    public List<CharacterSlotData> characterSlots = new List<CharacterSlotData>();
}

public class CharacterHandler : MonoBehaviour
{
    [SerializeField]
    private InventoryHandler m_inventoryHandler;
    public List<CharacterSlotData> m_characterSlotData = new List<CharacterSlotData>();

    public TextMeshProUGUI TikiNameText;
    public int characterCreateLimit;

    public int currentIndex;

    private void Awake()
    {
        if (m_inventoryHandler == null)
            m_inventoryHandler = GetComponent<InventoryHandler>();

        m_inventoryHandler.OnAddItem += AddItemID;
        m_inventoryHandler.OnRemoveItem += RemoveItemID;
        m_inventoryHandler.OnEquipItem += EquipItemID;
        m_inventoryHandler.OnUnequipItem += UnequipItemID;

        // Placeholders are added only when the list starts empty. The indexing elsewhere assumes
        // at least characterCreateLimit entries.
        if (m_characterSlotData.Count == 0)
        {
            for (int i = 0; i < characterCreateLimit; i++)
            {
                m_characterSlotData.Add(new CharacterSlotData("None"));
            }
        }
    }

    public void OnSaveData()
    {
        var equipjson = new EquipmentSaveData
        {
            characterSlots = this.m_characterSlotData
        };

        var json = JsonUtility.ToJson(equipjson);
    }

    public void SelectCharacter(int index)
    {
        // The argument is a step, not an index. With a limit of 3, +1 from 2 gives 3, which resets
        // to 0, and -1 from 0 gives -1, which goes to 2. Any overshoot resets to an end rather
        // than wrapping by modulo.
        currentIndex += index;

        if (currentIndex > characterCreateLimit - 1)
        {
            currentIndex = 0;
        }
        else if (currentIndex < 0)
        {
            currentIndex = characterCreateLimit - 1;
        }

        m_inventoryHandler.SetInventory(m_characterSlotData[currentIndex]);
        TikiNameText.text = m_characterSlotData[currentIndex].characterName;
    }

    public CharacterSlotData GetCurrentCharacter() => m_characterSlotData[currentIndex];

    /// <summary>
    /// A step of 0 loads the current slot without moving.
    /// </summary>
    private void Start() => SelectCharacter(0);
    public void EquipItemID(Item item)
    {
        // Equipping always appends a new entry, so the same ID can be equipped more than once.
        ItemData itemData = new ItemData(item.itemID, item.itemQuantity, item.isStackable);

        m_characterSlotData[currentIndex].equippedItems.Add(itemData);

        m_inventoryHandler.UpdateInventory(m_characterSlotData[currentIndex]);
    }

    public void UnequipItemID(Item item)
    {
        // Removes the first equipped entry with this ID. If there is none, itemData is null and
        // the list is left as it was.
        ItemData itemData = m_characterSlotData[currentIndex].GetEquippedItemData(item);

        m_characterSlotData[currentIndex].equippedItems.Remove(itemData);

        m_inventoryHandler.UpdateInventory(m_characterSlotData[currentIndex]);
    }

    public void AddItemID(Item item)
    {
        ItemData itemData = m_characterSlotData[currentIndex].GetItemData(item);

        // Three cases: an unknown ID adds a new entry, a stored stackable entry absorbs the
        // quantity, and a stored non-stackable ID gets a further separate entry. The stored
        // entry's flag decides, not the incoming item's.
        if (itemData == null)
        {
            ItemData newItem = new ItemData(item.itemID, item.itemQuantity, item.isStackable);
            m_characterSlotData[currentIndex].items.Add(newItem);
        }
        else if (itemData.isStackable)
        {
            itemData.itemQuantity += item.itemQuantity;
        }
        else
        {
            ItemData newItem = new ItemData(item.itemID, item.itemQuantity, item.isStackable);
            m_characterSlotData[currentIndex].items.Add(newItem);
        }

        m_inventoryHandler.UpdateInventory(m_characterSlotData[currentIndex]);
    }

    public void RemoveItemID(Item item)
    {
        ItemData itemData = m_characterSlotData[currentIndex].GetItemData(item);

        // An unknown ID changes nothing, but the inventory is still refreshed below.
        if (itemData == null)
        {

        }
        else if (itemData.isStackable)
        {
            // A stored 5 minus 3 keeps 2; minus 5 or more removes the entry.
            itemData.itemQuantity -= item.itemQuantity;
            if (itemData.itemQuantity <= 0)
            {
                m_characterSlotData[currentIndex].items.Remove(itemData);
            }
        }
        else
        {
            m_characterSlotData[currentIndex].items.Remove(itemData);
        }

        m_inventoryHandler.UpdateInventory(m_characterSlotData[currentIndex]);
    }

    public void CreateCharacter(string Name)
    {
        // The name "None" marks a free slot, so any slot with that name counts as free.
        var freeSlot = m_characterSlotData.FindIndex(slot => slot.characterName == "None");
        if (freeSlot < 0)
        {
            GetComponent<CharacterSelectCanvas>().GetButton("AddCharacterBtn").gameObject.SetActive(false);
            return;
        }

        // The slot index is appended to the name, so slot 2 stores the given name followed by "2".
        CharacterSlotData newSlot = new CharacterSlotData(Name + freeSlot);
        m_characterSlotData[freeSlot] = newSlot;

        currentIndex = freeSlot;
        // The add button is hidden in both branches. Unlike SelectCharacter, this does not reload
        // the inventory.
        GetComponent<CharacterSelectCanvas>().GetButton("AddCharacterBtn").gameObject.SetActive(false);
        TikiNameText.text = m_characterSlotData[currentIndex].characterName;
    }
}
