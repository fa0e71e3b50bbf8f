/*
 * Stand-in for UIItemStorage of NGUI's inventory example: holds up to maxItemCount items and, at
 * start, lays out one copy of the slot template per item, maxColumns to a row, spacing pixels
 * apart. It lives in the game's assembly, beside UIStorageSlot; its kin are in
 * stubs/NGUI/Inventory.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Item Storage")]
public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	public int maxColumns = 4;
	public int spacing = 128;
	public GameObject template;

	List<InvGameItem> mItems = new List<InvGameItem>();

	public InvGameItem GetItem (int slot)
	{
		return (slot > -1 && slot < mItems.Count) ? mItems[slot] : null;
	}

	/// <summary>
	/// Puts the item (or nothing) into the slot and returns what it held; a slot past
	/// maxItemCount takes nothing and returns the item.
	/// </summary>
	public InvGameItem Replace (int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= maxItemCount) return item;
		while (mItems.Count <= slot) mItems.Add(null);

		InvGameItem prev = mItems[slot];
		mItems[slot] = item;
		return prev;
	}

	void Start ()
	{
		if (template == null) return;

		for (int i = 0; i < maxItemCount; ++i)
		{
			GameObject go = NGUITools.AddChild(gameObject, template);
			go.transform.localPosition = new Vector3((i % maxColumns) * spacing, -(i / maxColumns) * spacing, 0f);

			UIStorageSlot slot = go.GetComponent<UIStorageSlot>();
			if (slot != null)
			{
				slot.storage = this;
				slot.slot = i;
			}
		}
	}
}
