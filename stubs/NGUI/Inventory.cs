// Stand-in for the NGUI widget library's inventory example classes: item templates in databases,
// items made from them, an equipment that holds one item per slot and a slot widget that shows
// and swaps its item.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
    public enum Slot { None, Weapon, Shield, Body, Boots }

    public int id;
    public string name;
    public Slot slot = Slot.None;
    public int minItemLevel;
    public int maxItemLevel;
}

public class InvGameItem
{
    public enum Quality { }

    public Quality quality;
    public int itemLevel = 1;

    public InvGameItem(int id, InvBaseItem baseItem)
    {
        this.baseItem = baseItem;
    }

    public InvBaseItem baseItem { get; private set; }
    public string name { get { return baseItem == null ? null : baseItem.name; } }
}

public class InvDatabase : MonoBehaviour
{
    /// <summary>Every enabled database, in the order they were enabled.</summary>
    public static readonly List<InvDatabase> list = new List<InvDatabase>();

    public List<InvBaseItem> items = new List<InvBaseItem>();

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }

    public static InvBaseItem FindByID(int id)
    {
        foreach (InvDatabase database in list)
            foreach (InvBaseItem item in database.items)
                if (item.id == id)
                    return item;
        return null;
    }
}

public class InvEquipment : MonoBehaviour
{
    readonly Dictionary<InvBaseItem.Slot, InvGameItem> equipped = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    /// <summary>Puts the item in its own slot and hands back what was there.</summary>
    public InvGameItem Equip(InvGameItem item)
    {
        return item == null || item.baseItem == null ? item : Replace(item.baseItem.slot, item);
    }

    /// <summary>
    /// Puts the item (or nothing) in the slot and hands back what was there; an item made for
    /// another slot is handed straight back.
    /// </summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        if (item != null && item.baseItem.slot != slot)
            return item;
        InvGameItem previous = GetItem(slot);
        equipped[slot] = item;
        return previous;
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        InvGameItem item;
        return equipped.TryGetValue(slot, out item) ? item : null;
    }
}

public abstract class UIItemSlot : MonoBehaviour
{
    /// <summary>The item that the pointer carries between slots.</summary>
    static InvGameItem carriedItem;

    protected abstract InvGameItem observedItem { get; }

    protected abstract InvGameItem Replace(InvGameItem item);

    /// <summary>Shows the observed item's name in the label on this object.</summary>
    void Update()
    {
        UILabel label = GetComponent<UILabel>();
        InvGameItem item = observedItem;
        if (label != null)
            label.text = item != null ? item.name : "";
    }

    void OnClick()
    {
        carriedItem = Replace(carriedItem);
        Update();
    }
}
