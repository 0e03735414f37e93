// Stand-in for NGUI's inventory example base classes: an item database found by ID, equipment with
// one item per slot that hangs the item's prefab on the attachment point of that slot, a storage of
// N items, item slots whose click swaps the held item through Replace, and a UI camera that sends
// OnClick to the collider tapped.
using System.Collections.Generic;
using UnityEngine;

public class InvBaseItem
{
    public enum Slot
    {
        None,
        Weapon,
        Shield,
        Body,
        Head
    }

    public int id16;
    public string name = string.Empty;
    public Slot slot = Slot.None;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
    public GameObject attachment;
}

public class InvGameItem
{
    public enum Quality
    {
        Broken,
        Poor,
        Worn,
        Plain,
        Sturdy,
        Fine,
        Polished,
        Superior,
        Rare,
        Enchanted,
        Epic,
        Legendary
    }

    public readonly int baseItemID;
    public readonly InvBaseItem baseItem;
    public Quality quality = Quality.Plain;
    public int itemLevel = 1;

    public InvGameItem(int id, InvBaseItem baseItem)
    {
        baseItemID = id;
        this.baseItem = baseItem;
    }

    public string name
    {
        get { return quality + " " + baseItem.name + " (level " + itemLevel + ")"; }
    }
}

public class InvDatabase
{
    public static List<InvDatabase> list = new List<InvDatabase>();

    public List<InvBaseItem> items = new List<InvBaseItem>();

    public static InvBaseItem FindByID(int id)
    {
        foreach (InvDatabase db in list)
        {
            foreach (InvBaseItem item in db.items)
            {
                if (item.id16 == id)
                {
                    return item;
                }
            }
        }
        return null;
    }
}

public class InvEquipment : MonoBehaviour
{
    private readonly Dictionary<InvBaseItem.Slot, InvGameItem> items = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    public InvGameItem Equip(InvGameItem item)
    {
        return item == null ? null : Replace(item.baseItem.slot, item);
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        InvGameItem item;
        return items.TryGetValue(slot, out item) ? item : null;
    }

    /// <summary>
    /// Puts the item in the slot and returns what was there; an item made for another slot is
    /// handed back unchanged.
    /// </summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        if (slot == InvBaseItem.Slot.None || (item != null && item.baseItem.slot != slot))
        {
            return item;
        }
        InvGameItem previous = GetItem(slot);
        items[slot] = item;
        foreach (InvAttachmentPoint point in gameObject.GetComponentsInChildren<InvAttachmentPoint>())
        {
            if (point.slot == slot)
            {
                point.Attach(item != null ? item.baseItem.attachment : null);
            }
        }
        Player.Print("equipment: " + slot + " = " + (item != null ? item.name : "nothing"));
        return previous;
    }
}

public class UIItemStorage : MonoBehaviour
{
    public int maxItemCount = 8;
    private readonly Dictionary<int, InvGameItem> items = new Dictionary<int, InvGameItem>();

    public InvGameItem GetItem(int slot)
    {
        InvGameItem item;
        return items.TryGetValue(slot, out item) ? item : null;
    }

    public InvGameItem Replace(int slot, InvGameItem item)
    {
        if (slot < 0 || slot >= maxItemCount)
        {
            return item;
        }
        InvGameItem previous = GetItem(slot);
        items[slot] = item;
        return previous;
    }
}

/// <summary>
/// Shows the observed item's name in label each frame; a click puts the held item here and picks up
/// what was there.
/// </summary>
public abstract class UIItemSlot : MonoBehaviour
{
    private static InvGameItem held;

    public string label = string.Empty;

    public static InvGameItem Held
    {
        get { return held; }
    }

    protected abstract InvGameItem observedItem { get; }

    protected abstract InvGameItem Replace(InvGameItem item);

    void OnClick()
    {
        if (held != null)
        {
            held = Replace(held);
        }
        else if (observedItem != null)
        {
            held = Replace(null);
        }
        Player.Print("slot " + name + ": holding " + (held != null ? held.name : "nothing"));
    }

    void Update()
    {
        InvGameItem item = observedItem;
        label = item != null ? item.name : string.Empty;
    }
}

public static class NGUITools
{
    /// <summary>
    /// A whole number from min to max, both included.
    /// </summary>
    public static int RandomRange(int min, int max)
    {
        return max <= min ? min : Random.Range(min, max + 1);
    }
}

/// <summary>
/// Sends OnClick to the object whose collider was both pressed and released.
/// </summary>
public class UICamera : MonoBehaviour
{
    private GameObject pressed;

    private GameObject Hovered()
    {
        RaycastHit hit;
        Camera cam = GetComponent<Camera>();
        return cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider.gameObject : null;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pressed = Hovered();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (pressed != null && Hovered() == pressed)
            {
                pressed.SendMessage("OnClick");
            }
            pressed = null;
        }
    }
}
