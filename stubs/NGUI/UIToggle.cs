// Stand-in for NGUI's UIToggle: a checkbox or, with a group number, a radio button. A click flips
// it; its value shows through the active sprite's alpha, and each change runs onChange with
// UIToggle.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();

	public static UIToggle current;

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted;

	/// <summary>Whether the toggle is on. Before Start this sets the value it starts with (the last one
	/// of its group set on wins).</summary>
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (mStarted)
			{
				if (group == 0 || value)
					Set(value, true);
				return;
			}
			startsActive = value;
			if (value && group != 0)
				foreach (var other in list)
					if (other != this && other.group == group && !other.mStarted)
						other.startsActive = false;
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive, true);
	}

	void OnClick()
	{
		if (enabled && UICamera.currentTouch != null)
			value = !value;
	}

	void Set(bool state, bool notify)
	{
		if (mIsActive == state)
			return;
		if (state && group != 0)
			foreach (var other in list.ToArray())
				if (other != this && other.group == group && other.mStarted)
					other.Set(false, true);
		mIsActive = state;
		if (activeSprite != null)
			activeSprite.alpha = state ? 1f : 0f;
		if (notify)
		{
			var before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}
}
