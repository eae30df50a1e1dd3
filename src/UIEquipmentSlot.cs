using UnityEngine;

/// <summary>
/// Slot showing the currently equipped item.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Get the observed item.
	/// </summary>

	override protected InvGameItem observedItem
	{
		// Without an equipment the slot shows nothing.
		get { return (equipment != null) ? equipment.GetItem(slot) : null; }
	}

	/// <summary>
	/// Try to swap out the items.
	/// </summary>

	override protected InvGameItem Replace (InvGameItem item)
	{
		// Without an equipment the offered item is handed back unchanged, so nothing is swapped.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
