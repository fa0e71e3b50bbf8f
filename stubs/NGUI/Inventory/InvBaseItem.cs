/*
 * Stand-in for InvBaseItem of NGUI's inventory example: the template of an item as an item
 * database holds it, with the slot it is worn in, its level range, its icon and the object shown
 * at an attachment point while it is equipped.
 */
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot
	{
		None,
		Head,
		Chest,
		Hands,
		Legs,
		Feet,
		MainHand,
		OffHand,
	}

	public int id;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public UIAtlas iconAtlas;
	public string iconName = "";
	public GameObject attachment;
}
