using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that demonstrates how to equip a random item.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	/// <summary>
	/// NGUI calls this when the object is clicked.
	/// </summary>
	void OnClick()
	{
		if (equipment == null) return;

		// Item base list
		List<InvBaseItem> itemList = InvDatabase.list[0].items;
		// Only the first database is used. An empty item list equips nothing.
		if (itemList.Count == 0) return;

		// Quality is drawn from 0..11 because int Random.Range excludes the maximum. The same rule
		// keeps the picked list index valid.
		int imax = 12;

		// Pick a random list index
		int index = Random.Range(0, itemList.Count);

		// Get the base item from the list
		InvBaseItem baseItem = itemList[index];

		// Create a new inventory item
		InvGameItem gi = new InvGameItem(index, baseItem);

		// (Optional, but recommended) assign some random quality
		gi.quality = (InvGameItem.Quality)Random.Range(0, imax);

		// Assign some item level
		gi.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip it and be done with it.
		equipment.Equip(gi);
	}
}
