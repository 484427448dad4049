using UnityEngine;

/// <summary>
/// Example script that equips a random item from the inventory with a random value assigned.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	/// <summary>
	/// Nothing happens on click until this is assigned.
	/// </summary>
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// If the item database has no items, then do nothing
		var items = InvDatabase.list[0].items;
		// Only the first database in InvDatabase.list is used. An empty list, rather than an empty
		// database, would throw at the line above.
		if (items.Count == 0) return;

		// The number of different item level ranges to choose from
		const int qualityRanges = 12;

		// Pick a random item ID
		int itemID = UnityEngine.Random.Range(0, items.Count);

		// Find the database that has the specified item ID
		InvBaseItem baseItem = items[itemID];

		// Create the item
		InvGameItem item = new InvGameItem(itemID, baseItem);

		// Assigning a random, yet valid range of item levels to every item
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityRanges);
		// Quality covers 0 to 11 and the level stays within the base item's bounds. The ID passed
		// to InvGameItem is the list index, not the item's database ID.
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Ask the equipment to equip the newly created item
		equipment.Equip(item);
	}
}
