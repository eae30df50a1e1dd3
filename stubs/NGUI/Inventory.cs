// Small working replacement for the NGUI inventory example's classes the scripts call: items, item
// databases, equipment, storage and item slots. Not NGUI itself; written from its callers here.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Head }

	public int id;
	public string name;
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public GameObject attachment;
}

public class InvGameItem
{
	public enum Quality { Junk, Poor, Plain, Common, Decent, Good, Fine, Great, Superior, Rare, Epic, Mythic }

	public Quality quality = Quality.Common;
	public int itemLevel = 1;
	private readonly int mBaseItemID;
	private readonly InvBaseItem mBaseItem;

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		mBaseItemID = id;
		mBaseItem = baseItem;
	}

	public int baseItemID { get { return mBaseItemID; } }
	public InvBaseItem baseItem { get { return mBaseItem; } }
	public string name { get { return mBaseItem == null ? null : quality + " " + mBaseItem.name; } }
}

/// <summary>Every database of the scene is in 'list' while it is enabled.</summary>
public class InvDatabase : MonoBehaviour
{
	public static List<InvDatabase> list = new List<InvDatabase>();
	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }

	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in list)
			foreach (InvBaseItem item in db.items)
				if (item.id == id) return item;
		return null;
	}
}

/// <summary>One item a slot; an equipped item's prefab hangs on the attachment point of its slot.</summary>
public class InvEquipment : MonoBehaviour
{
	private readonly Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	public InvGameItem Equip(InvGameItem item)
	{
		return item == null ? null : Replace(item.baseItem.slot, item);
	}

	/// <summary>Puts the item into the slot and returns the one it replaced; an item of another slot is handed back.</summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (item != null && item.baseItem.slot != slot) return item;
		InvGameItem prev = GetItem(slot);
		mItems[slot] = item;
		foreach (InvAttachmentPoint point in GetComponentsInChildren<InvAttachmentPoint>())
			if (point.slot == slot) point.Attach(item != null ? item.baseItem.attachment : null);
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		InvGameItem item;
		return mItems.TryGetValue(slot, out item) ? item : null;
	}
}

public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	private readonly List<InvGameItem> mItems = new List<InvGameItem>();

	public InvGameItem GetItem(int slot) { return slot >= 0 && slot < mItems.Count ? mItems[slot] : null; }

	/// <summary>Puts the item into the place and returns what was there; past maxItemCount the item is handed back.</summary>
	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= maxItemCount) return item;
		while (mItems.Count <= slot) mItems.Add(null);
		InvGameItem prev = mItems[slot];
		mItems[slot] = item;
		return prev;
	}
}

/// <summary>A click swaps the item held by the pointer with the slot's item; the label shows the slot's item.</summary>
public abstract class UIItemSlot : MonoBehaviour
{
	public static InvGameItem heldItem;
	public UILabel label;

	abstract protected InvGameItem observedItem { get; }

	abstract protected InvGameItem Replace(InvGameItem item);

	void OnClick()
	{
		heldItem = Replace(heldItem);
		UpdateLabel();
	}

	void Update() { UpdateLabel(); }

	void UpdateLabel()
	{
		InvGameItem item = observedItem;
		if (label != null) label.text = item != null ? item.name : string.Empty;
	}
}
