/*
 * The first time the app pauses, makes the widget keep its aspect ratio based on height and
 * removes all four anchors, so it stops following its targets. The flag makes this happen only
 * once.
 */
using UnityEngine;

public class AnchorUpdater : MonoBehaviour {

	private UIWidget widget;

	private bool anchorsDeleted = false;

	void Awake()
	{
		widget = GetComponent<UIWidget>();
	}

	void OnApplicationPause(bool pauseState)
	{
		if (pauseState && !anchorsDeleted) 
		{
			UpdateAnchors();
		}
	}

	private void UpdateAnchors()
	{
		widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		widget.leftAnchor = null;
		widget.rightAnchor = null;
		widget.topAnchor = null;
		widget.bottomAnchor = null;
		anchorsDeleted = true;
	}
}
