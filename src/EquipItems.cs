/*
 * At startup, equips every item listed by ID on this object's InvEquipment, creating that
 * component if it is missing, and then removes itself.
 */
using UnityEngine;

/// <summary>
/// Helper script used in the InventoryCore demo scene.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		// Make sure we have item IDs to work with
		if (itemIDs != null && itemIDs.Length > 0)
		{
			// Get or create the equipment
			InvEquipment eq = GetComponent<InvEquipment>();
			// The equipment component is added on demand, so the script also works on an object
			// that has none.
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			const int maxQuality = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int baseItemID = itemIDs[i];
				InvBaseItem template = InvDatabase.FindByID(baseItemID);

				if (template != null)
				{
					// Random equipment item with level within the template's range, and random rarity
					InvGameItem item = new InvGameItem(baseItemID, template);
					// With int bounds, Random.Range excludes 12, so quality falls in 0 to 11.
					item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
					item.itemLevel = NGUITools.RandomRange(template.minItemLevel, template.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + baseItemID);
			}
		}
		// Runs even when no IDs are set, so this component always removes itself after its first
		// Start.
		Destroy(this);
	}
}
