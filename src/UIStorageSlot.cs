using UnityEngine;

/// <summary>
/// Item slot that's hooked up to a UIItemStorage.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot;

	/// <summary>
	/// Get the observed item.
	/// </summary>

	override protected InvGameItem observedItem
	{
		// Without a storage the slot shows nothing.
		get { return (storage != null) ? storage.GetItem(slot) : null; }
	}

	/// <summary>
	/// Try to swap out the items.
	/// </summary>

	override protected InvGameItem Replace (InvGameItem item)
	{
		// Without a storage the offered item is handed back unchanged, so nothing is swapped.
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
