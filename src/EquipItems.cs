using UnityEngine;

/// <summary>
/// Example script that adds the listed items to the equipment.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	/// <summary>
	/// Runs once. The component removes itself afterwards, so the items are equipped only at
	/// startup.
	/// </summary>
	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			// Adds equipment on demand so the listed items always have somewhere to go.
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			// Twelve quality values are drawn, from 0 to 11, since Random.Range with ints excludes
			// the upper bound.
			const int qualityRanges = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				// Unknown IDs are logged and skipped; the remaining items are still equipped.
				InvBaseItem db = InvDatabase.FindByID(id);

				if (db != null)
				{
					InvGameItem gi = new InvGameItem(id, db);
					// Assigning a random, yet valid range of item levels to every item
					gi.quality = (InvGameItem.Quality)Random.Range(0, qualityRanges);
					// The level is drawn between the item's own min and max level.
					gi.itemLevel = NGUITools.RandomRange(db.minItemLevel, db.maxItemLevel);

					// Ask the equipment to equip the newly created item
					eq.Equip(gi);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		// Runs even when itemIDs is null or empty.
		Destroy(this);
	}
}
