/*
 * At start, adds a horizontal and a vertical drag component to this object. The horizontal one is
 * bound to the assigned scroll view, and the vertical one to the nearest ancestor scroll view that
 * cannot move horizontally.
 */
using UnityEngine;

public class DoubleScrollCreater : MonoBehaviour
{
	public UIScrollView horizontalScrollView;
	void Start ()
	{
		var horizontalDrag = gameObject.AddComponent<UIDragScrollViewHorizontal> (); 
		if (horizontalScrollView != null) {
			horizontalDrag.scrollView = horizontalScrollView;
		}

		var verticalDrag = gameObject.AddComponent<UIDragScrollViewVertical> ();
		Transform tr = transform;
		// Each pass searches from tr upward, this object included, then resumes above the scroll
		// view just found; if no scroll view is found, the vertical drag is left unbound.
		while (tr != null) {
			UIScrollView sc = tr.GetComponentInParent<UIScrollView> ();
			if (sc != null && !sc.canMoveHorizontally) {
				verticalDrag.scrollView = sc;
				break;
			}
			tr = sc != null ? sc.transform.parent : null;
		}
	}
}
