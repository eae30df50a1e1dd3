/*
 * Equips one randomly rolled item for each listed ID that the database resolves, adding an
 * InvEquipment component if none exists, then removes this script.
 */
using UnityEngine;

/// <summary>
/// Simple example script showing how to equip a set of items by ID.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			for (int val = 12, i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem template = InvDatabase.FindByID(id);

				if (template != null)
				{
					InvGameItem item = new InvGameItem(id, template);
					// Integer Random.Range excludes its upper bound, so quality is drawn from 0 to
					// 11.
					item.quality = (InvGameItem.Quality)Random.Range(0, val);
					item.itemLevel = NGUITools.RandomRange(template.minItemLevel, template.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		// Runs even when nothing was equipped, so Start acts only once.
		Destroy(this);
	}
}
