/*
 * Marks a point on a character where equipped items appear, holding at most one instance of the
 * current prefab as a child.
 */
using UnityEngine;

/// <summary>
/// Attach this script to where you want to attach equipped items.
/// In the case of a weapon, you want it to be under the character's hand.
/// Other slots can simply be attached to extremities, such as head, chest, feet, etc.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	public GameObject Attach (GameObject prefab)
	{
		// Attaching the same prefab again returns the existing child and creates no new one. A
		// null prefab just clears the current child.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation);
				Transform ct = mChild.transform;
				// After parenting, the local transform is reset so the child sits exactly at the
				// point, whatever the prefab's own offsets.
				ct.parent = t;
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
