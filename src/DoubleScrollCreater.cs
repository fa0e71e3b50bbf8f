using UnityEngine;

public class DoubleScrollCreater : MonoBehaviour
{
	public UIScrollView horizontalScrollView;
	void Start ()
	{
		var doubleScroll = gameObject.AddComponent<UIDragScrollViewHorizontal> (); 
		if (horizontalScrollView != null) {
			doubleScroll.scrollView = horizontalScrollView;
		}

		var doubleScroll2 = gameObject.AddComponent<UIDragScrollViewVertical> ();
		Transform tr = transform;
		while (tr != null) {
			UIScrollView sc = tr.GetComponentInParent<UIScrollView> ();
			if (sc != null && !sc.canMoveHorizontally) {
				doubleScroll2.scrollView = sc;
				break;
			}
			tr = sc != null ? sc.transform.parent : null;
		}
	}
}
