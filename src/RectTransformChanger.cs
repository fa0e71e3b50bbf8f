/*
 * Keeps a static handle to the most recently woken instance so other code can ask it to
 * reposition, and caches its NGUI widget and RectTransform for that. The bottom offset for ads is
 * a fraction chosen from the loaded level and from whether ScreenSizeHelper reports that a size
 * change is needed.
 */
using UnityEngine;
using System.Collections;

public class RectTransformChanger : MonoBehaviour {

	[HideInInspector]
	public float bottomPositionWithAds;
	private static RectTransformChanger _instance = null;
	private UIWidget _widget;
	private RectTransform _rectTransform;

	public bool IsAds = false;

	public static RectTransformChanger Instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;

		_widget = gameObject.GetComponent<UIWidget>();
		_rectTransform = gameObject.GetComponent<RectTransform>();
	
		changePosition();
	}

	IEnumerator Start()
	{
		yield return new WaitForSeconds (0.21f);
	}

	/// <summary>
	/// Does nothing if no instance has woken yet.
	/// </summary>
	public static void ChangePosition()
	{
		if (_instance != null)
			_instance.changePosition();
	}

	public 	void changePosition()
	{
		ChangeBottomPositionWithADS();
		changeOffsetMin(IsAds ? bottomPositionWithAds : 0f);
	}

	private void ChangeBottomPositionWithADS()
	{
		// When a size change is needed, the values from this branch are used and the ones below
		// are skipped. A level other than 1 or 2 leaves the field unchanged.
		if (ScreenSizeHelper.NeedChangeScreenSize())
		{
			if (Application.loadedLevel == 1)
			{
				bottomPositionWithAds = 0.1171875f; // 60 / 512
			}
			else if (Application.loadedLevel == 2)
			{
				bottomPositionWithAds = 0.2604167f; // 200 / 768;
			}
			return;
		}
		if (Application.loadedLevel == 1)
		{
			bottomPositionWithAds = 0.1432292f;
		}
		else if (Application.loadedLevel == 2)
		{
			bottomPositionWithAds = 0.2734375f; // 210 / 768;
		}
	}

	private void changeOffsetMin(float position)
	{
		if (_widget != null)
		{
			// The same value goes to whichever of the two components exists. If neither exists,
			// nothing changes.
			_widget.bottomAnchor.Set(position, 0f);
			_widget.ResetAndUpdateAnchors();
		}

		if (_rectTransform != null)
		{
			_rectTransform.offsetMin = new Vector2(0f, position);
		}
	}
}
