using UnityEngine;

/// <summary>
/// Class that demonstrates how to attach several items at once.
/// This class would most likely be used for NPCs, as it has an "equip once" kind of feel to it, without editing the equipment.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// Item database identifiers for the items themselves. Use the database to look up item names.
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Runs once. It equips each listed database item with a random quality of 0..11 (int
	/// Random.Range excludes the upper bound) and a level within the item's range. It then removes
	/// only this component, not the GameObject.
	/// </summary>
	void Start()
	{
		// With nothing to equip, the component removes itself straight away.
		if (itemIDs == null || itemIDs.Length == 0)
		{
			Destroy(this);
			return;
		}

		// Find or create an Equipment component
		InvEquipment eq = GetComponent<InvEquipment>();
		if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

		// Number of quality options available
		int q = 12;

		// For each item database ID
		for (int index = 0, imax = itemIDs.Length; index < imax; ++index)
		{
			// Database identifier
			int itemID = itemIDs[index];

			// Base item retrieved from the database
			InvBaseItem bi = InvDatabase.FindByID(itemID);

			// IDs missing from the database are skipped with a warning rather than stopping the
			// loop.
			if (bi != null)
			{
				// Create a new item
				InvGameItem item = new InvGameItem(itemID, bi);

				// Set some random quality for the item
				item.quality = (InvGameItem.Quality)Random.Range(0, q);

				// Although optional, it's always a good idea to set the item level based off of level requirements.
				item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);

				// Equip the item in the same slot that it is in the database
				eq.Equip(item);
			}
			else
			{
				Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}

		// Equipment component is no longer needed
		Destroy(this);
	}
}
