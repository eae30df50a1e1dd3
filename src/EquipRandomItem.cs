using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple example script showing how to equip a random item.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	/// <summary>
	/// NGUI click handler. It does nothing without an equipment or when the first database has no
	/// items.
	/// </summary>
	void OnClick ()
	{
		if (equipment == null) return;

		// Database should always be the first one
		List<InvBaseItem> list = InvDatabase.list[0].items;

		if (list.Count == 0) return;

		int val = 12;
		// The index is drawn from 0 to Count - 1. With 3 items it is 0, 1 or 2.
		int index = Random.Range(0, list.Count);

		InvBaseItem template = list[index];
		InvGameItem item = new InvGameItem(index, template);
		// Quality is drawn from 0 to 11, because the int maximum is excluded.
		item.quality = (InvGameItem.Quality)Random.Range(0, val);
		item.itemLevel = NGUITools.RandomRange(template.minItemLevel, template.maxItemLevel);
		equipment.Equip(item);
	}
}
