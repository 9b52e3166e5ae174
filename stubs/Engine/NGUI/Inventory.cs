// Stand-in for NGUI's example inventory classes (Examples/Inventory): InvBaseItem (an item kind
// in a database), InvGameItem (one item of a kind, with quality and level), InvDatabase (a list
// of item kinds) and InvEquipment (the items a character wears, one per slot). The app carries
// the examples' InvAttachmentPoint, EquipItems and EquipRandomItem scripts, which use these.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A kind of item, as a database lists it.</summary>
[Serializable]
public class InvBaseItem
{
    /// <summary>Where on a character an item is worn.</summary>
    public enum Slot
    {
        None,
        Weapon,
        Shield,
        Body,
        Shoulders,
        Bracers,
        Boots,
        Trinket,
        _LastDoNotUse,
    }

    /// <summary>The item's id within its database.</summary>
    public int id16;
    public string name;
    public Slot slot = Slot.None;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
    /// <summary>The model put on the character's attachment point when the item is worn.</summary>
    public GameObject attachment;
}

/// <summary>One item of a kind, with its quality and level.</summary>
[Serializable]
public class InvGameItem
{
    /// <summary>The quality of an item, worst to best.</summary>
    public enum Quality
    {
        Broken,
        Cursed,
        Damaged,
        Worn,
        Sturdy,
        Polished,
        Improved,
        Crafted,
        Superior,
        Enchanted,
        Epic,
        Legendary,
    }

    int mBaseItemID;
    InvBaseItem mBaseItem;

    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;

    public InvGameItem(int id, InvBaseItem bi)
    {
        mBaseItemID = id;
        mBaseItem = bi;
    }

    /// <summary>The id of its kind (database id << 16 + item id).</summary>
    public int baseItemID
    {
        get { return mBaseItemID; }
    }

    /// <summary>Its kind, looked up in the databases when not given.</summary>
    public InvBaseItem baseItem
    {
        get
        {
            if (mBaseItem == null)
            {
                mBaseItem = InvDatabase.FindByID(mBaseItemID);
            }
            return mBaseItem;
        }
    }
}

/// <summary>A database of item kinds. Every enabled database is in InvDatabase.list.</summary>
public class InvDatabase : MonoBehaviour
{
    static readonly List<InvDatabase> databases = new List<InvDatabase>();

    /// <summary>This database's id: the upper 16 bits of an item's full id.</summary>
    public int databaseID;
    public List<InvBaseItem> items = new List<InvBaseItem>();

    /// <summary>The enabled databases.</summary>
    public static InvDatabase[] list
    {
        get
        {
            databases.RemoveAll(d => d == null);
            return databases.ToArray();
        }
    }

    void OnEnable()
    {
        databases.Add(this);
    }

    void OnDisable()
    {
        databases.Remove(this);
    }

    /// <summary>The item kind with this full id ((database id << 16) + item id), or null.</summary>
    public static InvBaseItem FindByID(int id32)
    {
        int dbID = id32 >> 16;
        int itemID = id32 & 0xFFFF;
        foreach (InvDatabase db in list)
        {
            if (db.databaseID == dbID)
            {
                foreach (InvBaseItem item in db.items)
                {
                    if (item.id16 == itemID)
                    {
                        return item;
                    }
                }
            }
        }
        return null;
    }
}

/// <summary>
/// The items a character wears, one per slot. Equipping tells the InvAttachmentPoint scripts of
/// that slot under the character to show the item's model. InvAttachmentPoint is one of the
/// app's scripts, outside this library, so it is found by its name and called by reflection.
/// </summary>
public class InvEquipment : MonoBehaviour
{
    InvGameItem[] mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];

    /// <summary>
    /// Wears the item in its kind's slot and returns the item that was there before (or null);
    /// an item whose kind is unknown or has no slot is not worn and is handed back.
    /// </summary>
    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null || item.baseItem == null)
        {
            return item;
        }
        return Replace(item.baseItem.slot, item);
    }

    InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        if (slot == InvBaseItem.Slot.None || slot >= InvBaseItem.Slot._LastDoNotUse)
        {
            return item;
        }
        int index = (int)slot - 1;
        InvGameItem prev = mItems[index];
        mItems[index] = item;
        GameObject model = item != null ? item.baseItem.attachment : null;
        foreach (MonoBehaviour mb in gameObject.GetComponentsInChildren<MonoBehaviour>())
        {
            if (mb.GetType().Name != "InvAttachmentPoint")
            {
                continue;
            }
            FieldInfo f = mb.GetType().GetField("slot");
            if (f != null && Equals(f.GetValue(mb), slot))
            {
                Scene.CallMessage(mb, "Attach", model);
            }
        }
        return prev;
    }
}
