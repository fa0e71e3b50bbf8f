// Stand-ins for NGUI's UIButtonColor, which tints its target widget by state (normal, pressed,
// disabled) as the object is pressed and released, and UIButton, which adds the onClick list and a
// sprite for each state. Touches do not hover, so the hover state looks like the normal one.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.gray;
	public float duration = 0.2f;

	protected State mState = State.Normal;
	protected UIWidget mWidget;
	Color mDefaultColor = Color.white;
	bool mInitDone;

	public Color defaultColor
	{
		get
		{
			Init();
			return mDefaultColor;
		}
		set
		{
			Init();
			mDefaultColor = value;
			SetState(mState, true);
		}
	}

	public virtual bool isEnabled
	{
		get
		{
			if (!enabled)
				return false;
			var col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set { enabled = value; }
	}

	protected void Init()
	{
		if (mInitDone)
			return;
		mInitDone = true;
		if (tweenTarget == null)
			tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null)
			mDefaultColor = mWidget.color;
	}

	protected virtual void Start() { Init(); }

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled)
			SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	/// <summary>Puts the button in the state and tints its target with that state's colour, at once or over the duration.</summary>
	public virtual void SetState(State state, bool instant)
	{
		Init();
		mState = state;
		if (tweenTarget == null)
			return;
		Color c = state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor;
		TweenColor.Begin(tweenTarget, instant ? 0f : duration, c);
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] string mNormalSprite;
	public string pressedSprite;
	public string disabledSprite;

	UISprite mSprite;

	public override bool isEnabled
	{
		get { return base.isEnabled; }
		set
		{
			var col = GetComponent<Collider>();
			if (col != null)
				col.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>The sprite the target shows in the normal state.</summary>
	public string normalSprite
	{
		get
		{
			InitSprite();
			return mNormalSprite;
		}
		set
		{
			InitSprite();
			mNormalSprite = value;
			if (mState == State.Normal)
				SetSprite(value);
		}
	}

	void InitSprite()
	{
		Init();
		if (mSprite == null && tweenTarget != null)
		{
			mSprite = tweenTarget.GetComponent<UISprite>();
			if (mSprite != null && string.IsNullOrEmpty(mNormalSprite))
				mNormalSprite = mSprite.spriteName;
		}
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled)
			return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		InitSprite();
		string name = state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : null;
		SetSprite(string.IsNullOrEmpty(name) ? mNormalSprite : name);
	}

	void SetSprite(string name)
	{
		if (mSprite != null && !string.IsNullOrEmpty(name) && mSprite.spriteName != name)
			mSprite.spriteName = name;
	}
}
