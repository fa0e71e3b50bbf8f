/*
 * Stand-in for UIItemSlot of NGUI's inventory example: a slot that shows the icon of the item it
 * observes and, on click, swaps that item with the one in the player's hand.
 */
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
	public UISprite icon;

	// The item picked up and not yet put down, shared by all slots.
	static InvGameItem mDraggedItem;

	abstract protected InvGameItem observedItem { get; }

	/// <summary>
	/// Puts the item into the slot and returns what it held; an item that the slot can't take comes back.
	/// </summary>
	abstract protected InvGameItem Replace (InvGameItem item);

	void OnClick ()
	{
		mDraggedItem = Replace(mDraggedItem);
	}

	void Update ()
	{
		if (icon == null) return;
		InvGameItem item = observedItem;
		InvBaseItem bi = (item != null) ? item.baseItem : null;

		if (bi == null)
		{
			icon.enabled = false;
			return;
		}
		icon.atlas = bi.iconAtlas;
		icon.spriteName = bi.iconName;
		icon.enabled = true;
	}
}
