using UnityEngine;

/// <summary>
/// Very simple equipment slot logic.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Shows whatever the equipment holds in the configured slot, or nothing when no equipment is
	/// assigned.
	/// </summary>
	protected override InvGameItem observedItem { get { return equipment != null ? equipment.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no equipment, the item is handed straight back, so nothing is lost.
		return (equipment != null ? equipment.Replace(slot, item) : item);
	}
}
