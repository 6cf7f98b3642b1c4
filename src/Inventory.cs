/*
 * Stores a list of item references as a ScriptableObject. A stackable item keeps its count in
 * itemQuantity instead of appearing more than once. Fullness is judged on the normalized view,
 * which collapses repeated stackable entries, against a slot count the caller passes in. Adds
 * raise a stored stackable's quantity or append when there is room. Removals lower the quantity
 * and drop the entry at zero or below. Lookups compare references, except GetItem(ItemData), which
 * matches itemID.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.UIElements;
using UnityEngine;
[CreateAssetMenu(fileName = "Inventory", menuName = "Inventory")]
public class Inventory : ScriptableObject
{
    [SerializeField] private List<Item> m_items;
    public List<Item> Items { get => m_items; }

    public bool IsFull(int itemSlotsCount)
    {
        // Example: [A, A, B] with A stackable counts as 2 entries, so it is full with 2 slots but
        // not with 3.
        if(GetNormalizedInventory().Count >= itemSlotsCount)
        {
            return true;
        }

        if(GetNormalizedInventory().Count < itemSlotsCount)
        {
            return false;
        }

        return false;
    }

    public void ClearInventory()
    {
        Items.Clear();
    }

    /// <summary>
    /// Builds a copy with each stackable item kept once. Example: [A, A, B] with A stackable gives
    /// [A, B], because Remove drops the earliest copies.
    /// </summary>
    public List<Item> GetNormalizedInventory()
    {
        List<Item> tempInventory = new List<Item>();
        
        m_items.ForEach((Item item) =>
        {
            tempInventory.Add(item);
        });

        m_items.ForEach((Item item) =>
        {
            if (item.isStackable)
            {
                // FindAll compares references, so count minus one is the number of extra copies;
                // later passes over the same item find one copy left and remove none.
                int itemCount = tempInventory.FindAll(x => x == item).Count - 1;
                for (int i=0; i<itemCount; i++)
                {
                    tempInventory.Remove(item);
                }
            }
        });
        
        return tempInventory;
    }

    public Item GetItem(ItemData itemData)
    {
        foreach (Item item in m_items)
        {
            // Matches by itemID, so a database inventory can turn saved ItemData back into its own
            // Item instance.
            if (item.itemID == itemData.itemID)
            {
                return item;
            }
        }

        return null;
    }

    public Item GetItem(Item itemToGet)
    {
        foreach (Item item in m_items)
        {
            if (item == itemToGet)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Same collapse as the overload above, then keeps only items whose equipmentType equals
    /// itemType.
    /// </summary>
    public List<Item> GetNormalizedInventory(EquipmentType itemType)
    {
        List<Item> tempInventory = new List<Item>();

        m_items.ForEach((Item item) =>
        {
            tempInventory.Add(item);
        });

        m_items.ForEach((Item item) =>
        {
            if (item.isStackable)
            {
                int itemCount = tempInventory.FindAll(x => x == item).Count - 1;
                for (int i = 0; i < itemCount; i++)
                {
                    tempInventory.Remove(item);
                }
            }
        });

        List<Item> itemsOfType = new List<Item>();
        

        tempInventory.ForEach((Item item) =>
        {
            // Every entry must be an EquippableItem, since eqItem is used without a null check.
            EquippableItem eqItem = item as EquippableItem;
            if (eqItem.equipmentType == itemType)
            {
                itemsOfType.Add(item);
            }
        });

        return itemsOfType;
    }

    /// <summary>
    /// Counts list entries by reference and ignores itemQuantity, so a stack of 5 counts as 1.
    /// </summary>
    public int GetItemCount(Item item)
    {
        int count = 0;

        m_items.ForEach((Item x) =>
        {
            if (x == item)
            {
                count++;
            }
        });

        return count;
    }

    public bool FindItem(Item item)
    {
        bool exists = false;
        m_items.ForEach((Item x) =>
        {
            if (item == x)
            {
                exists = true;
            }
        });

        return exists;
    }

    /// <summary>
    /// Example: stackable A stored with quantity 3 and AddItem(A, 2, n) gives 5 without any room
    /// check; a new item is appended only while the normalized count is below itemSlotsCount.
    /// </summary>
    public bool AddItem(Item item, int quantity, int itemSlotsCount)
    {
        if (item.isStackable)
        {
            if (FindItem(item))
            {
                Item tempItem = GetItem(item);
                tempItem.itemQuantity += quantity;
                return true;
            }
            else if (!IsFull(itemSlotsCount))
            {
                m_items.Add(item);
                return true;
            }
        }
        else if (!IsFull(itemSlotsCount))
        {
            m_items.Add(item);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike the overload above, a stored stackable gets its quantity replaced rather than
    /// increased; because lookup is by reference, tempItem is the incoming item itself.
    /// </summary>
    public bool AddItem(Item item, int itemSlotsCount)
    {
        if (item.isStackable)
        {
            if (FindItem(item))
            {
                Item tempItem = GetItem(item);
                tempItem.itemQuantity = item.itemQuantity;
                return true;
            }
            else if (!IsFull(itemSlotsCount))
            {
                m_items.Add(item);
                return true;
            }
        }
        else if (!IsFull(itemSlotsCount))
        {
            m_items.Add(item);
            return true;
        }

        return false;
    }

    /// <summary>
    /// A stackable loses quantity and leaves the list at zero or below (3 minus 5 gives -2, so it
    /// is removed); a non-stackable loses one list entry whatever quantity is passed.
    /// </summary>
    public bool RemoveItem(Item item, int quantity)
    {
        if(FindItem(item))
        {
            Item tempItem = GetItem(item);
            if(item.isStackable)
            {
                tempItem.itemQuantity -= quantity;
                if(tempItem.itemQuantity <= 0)
                {
                    // List.Remove drops only the first matching reference.
                    m_items.Remove(item);
                }
            }
            else
            {
                m_items.Remove(item);
            }
            return true;
        }
        else
        {
            return false;
        }
    }
}
