/*
 * Stand-in for InvEquipment of NGUI's inventory example: the items a character wears, one per
 * slot. Equipping shows the item's attachment at the character's attachment points for that slot.
 * It lives in the game's assembly, beside InvAttachmentPoint; its kin are in stubs/NGUI/Inventory.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Equipment")]
public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

	/// <summary>
	/// Puts the item into the slot that its base item names and returns the item it replaced.
	/// </summary>
	public InvGameItem Equip (InvGameItem item)
	{
		return Replace(item.baseItem.slot, item);
	}

	/// <summary>
	/// Puts the item (or nothing) into the slot and returns what the slot held. An item made for
	/// another slot, or any item offered to the None slot, is returned unequipped.
	/// </summary>
	public InvGameItem Replace (InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None || (item != null && item.baseItem.slot != slot)) return item;

		InvGameItem prev = mItems[(int)slot];
		mItems[(int)slot] = item;

		foreach (InvAttachmentPoint ap in GetComponentsInChildren<InvAttachmentPoint>())
			if (ap.slot == slot) ap.Attach(item != null ? item.baseItem.attachment : null);
		return prev;
	}

	public InvGameItem GetItem (InvBaseItem.Slot slot)
	{
		return mItems[(int)slot];
	}
}
