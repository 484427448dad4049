/*
 * Checks the example's equipment object. At start, items with ids 1 and 3 are equipped with drawn
 * quality and level, and EquipItems then removes itself. A tap equips one more random item, but
 * only while EquipRandomItem's equipment field is set.
 */
using System.Linq;
using Xunit;

public class EquipTests : SceneTest
{
	private InvEquipment Equipment { get { return example.equipment.GetComponent<InvEquipment>(); } }

	private static void AssertDrawn(InvGameItem item)
	{
		// A drawn item's quality must lie in 0 to 11, and its level within its base item's bounds.
		Assert.InRange((int)item.quality, 0, 11);
		Assert.InRange(item.itemLevel, item.baseItem.minItemLevel, item.baseItem.maxItemLevel);
	}

	[Fact]
	public void ListedItemsAreEquippedAtStartAndTheScriptRemovesItself()
	{
		Assert.Equal(new[] { 1, 3 }, Equipment.equipped.Select(i => i.baseItem.id));
		Assert.All(Equipment.equipped, AssertDrawn);
		Assert.Null(example.equipment.GetComponent<EquipItems>());
	}

	[Fact]
	public void ClickEquipsARandomItemOnlyWhileEquipmentIsAssigned()
	{
		example.Run("tap OnClick Equipment");
		Assert.Equal(3, Equipment.equipped.Count);
		AssertDrawn(Equipment.equipped[2]);

		example.equipment.GetComponent<EquipRandomItem>().equipment = null;
		example.Run("tap OnClick Equipment");
		Assert.Equal(3, Equipment.equipped.Count);
	}
}
