/*
 * Stand-in for InvDatabase of NGUI's inventory example: a list of base items; every enabled
 * database is in InvDatabase.list, and FindByID looks an item up by its id in all of them.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Item Database")]
public class InvDatabase : MonoBehaviour
{
	static List<InvDatabase> mList = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	static public List<InvDatabase> list { get { return mList; } }

	void OnEnable () { mList.Add(this); }

	void OnDisable () { mList.Remove(this); }

	static public InvBaseItem FindByID (int id)
	{
		foreach (InvDatabase db in mList)
			foreach (InvBaseItem item in db.items)
				if (item.id == id) return item;
		return null;
	}
}
