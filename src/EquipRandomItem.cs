/*
 * Equips one random item from the first inventory database whenever this object receives OnClick,
 * giving it a random quality and level.
 */
using UnityEngine;

/// <summary>
/// Helper script used in the InventoryCore demo scene.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Get the first inventory data's item list.
		var items = InvDatabase.list[0].items;
		// An empty list returns early, because Random.Range(0, 0) would give an index that is not
		// valid.
		if (items.Count == 0) return;

		// Random rarity
		const int maxRarity = 12;

		// Equip a random item with a random rarity
		int index = Random.Range(0, items.Count);
		InvBaseItem template = items[index];

		// Random equipment item with level within the template's range, and random rarity
		InvGameItem item = new InvGameItem(index, template);
		item.quality = (InvGameItem.Quality)Random.Range(0, maxRarity);
		item.itemLevel = NGUITools.RandomRange(template.minItemLevel, template.maxItemLevel);

		// Replace the currently equipped item (if any) with a new one
		equipment.Equip(item);
	}
}
