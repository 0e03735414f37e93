using UnityEngine;

/// <summary>
/// Slot that's capable of displaying the contents inside the storage.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot;

	/// <summary>
	/// With no storage the slot is empty, and Replace returns the item unchanged.
	/// </summary>
	override protected InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }
	override protected InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
