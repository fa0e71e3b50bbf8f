/*
 * Stand-in for InvGameItem of NGUI's inventory example: one item a player owns, made from a base
 * item with its own quality and level.
 */
[System.Serializable]
public class InvGameItem
{
	public enum Quality
	{
		Junk,
		Poor,
		Worn,
		Plain,
		Common,
		Sturdy,
		Fine,
		Superior,
		Rare,
		Exquisite,
		Epic,
		Legendary,
	}

	public readonly int baseItemID;
	public Quality quality = Quality.Common;
	public int itemLevel = 1;

	InvBaseItem mBaseItem;

	public InvGameItem (int id, InvBaseItem bi)
	{
		baseItemID = id;
		mBaseItem = bi;
	}

	public InvBaseItem baseItem { get { return mBaseItem; } }
}
