/*
 * Waits one frame, aims the tween pos units along x from the widget's position, then plays it one
 * frame later.
 */
using System.Collections;
using UnityEngine; 

public class Tweener : MonoBehaviour { 
	public UIWidget widget;
	public TweenPosition twp;
    public float pos;

	// Use this for initialization
	IEnumerator Start () {
		yield return null;
		twp.from = widget.transform.localPosition;
		twp.to = widget.transform.localPosition + new Vector3(pos, 0, 0);
		yield return null;
		twp.PlayForward ();
	}
}
