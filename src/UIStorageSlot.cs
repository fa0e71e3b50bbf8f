using UnityEngine;

/// <summary>
/// Very simple storage slot logic.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot = 0;

	/// <summary>
	/// Shows the storage's item at the given index, or nothing when no storage is set.
	/// </summary>
	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no storage, the caller keeps the item it offered.
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
