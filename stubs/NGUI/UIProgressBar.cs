// Stand-ins for NGUI's UIProgressBar, a value from 0 to 1 shown by its foreground widget and
// thumb, and UISlider, a progress bar that the finger sets: a press or drag on its background
// (or on the slider itself) moves the value to the touched point.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public delegate void OnDragFinished();

	public static UIProgressBar current;

	public OnDragFinished onDragFinished;
	public Transform thumb;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;
	[SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

	protected bool mIsDirty;
	bool mStarted;

	/// <summary>The value, in steps when numberOfSteps is above 1. Setting it runs onChange once the bar has started.</summary>
	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set { Set(value, true); }
	}

	public bool isHorizontal { get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; } }
	public bool isInverted { get { return mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom; } }

	protected void Set(float val, bool notify)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val)
			return;
		float before = value;
		mValue = val;
		if (mStarted && before != value && notify)
			Notify();
		ForceUpdate();
	}

	void Notify()
	{
		current = this;
		EventDelegate.Execute(onChange);
		current = null;
	}

	/// <summary>Starts the bar and runs onChange once, so that its listeners show the start value.</summary>
	protected void Start()
	{
		mStarted = true;
		OnStart();
		Notify();
		ForceUpdate();
	}

	protected virtual void OnStart() { }

	/// <summary>The value at a screen point: where it falls between the ends of the background (or foreground).</summary>
	protected float ScreenToValue(Vector2 screenPos)
	{
		var w = mBG != null ? mBG : mFG;
		if (w == null || UICamera.currentCamera == null)
			return value;
		Vector3 world = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
		Vector3 local = w.cachedTransform.InverseTransformPoint(world);
		Vector3[] c = w.localCorners;
		float v = isHorizontal ? (local.x - c[0].x) / (c[2].x - c[0].x) : (local.y - c[0].y) / (c[1].y - c[0].y);
		return isInverted ? 1f - v : v;
	}

	/// <summary>Shows the value: the foreground fills to it and the thumb sits at it.</summary>
	public virtual void ForceUpdate()
	{
		mIsDirty = false;
		if (mFG != null)
		{
			var sprite = mFG as UIBasicSprite;
			if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
			{
				sprite.invert = isInverted;
				sprite.fillAmount = value;
			}
			else if (isHorizontal)
				mFG.drawRegion = isInverted ? new Vector4(1f - value, 0f, 1f, 1f) : new Vector4(0f, 0f, value, 1f);
			else
				mFG.drawRegion = isInverted ? new Vector4(0f, 1f - value, 1f, 1f) : new Vector4(0f, 0f, 1f, value);
		}
		var w = mFG != null ? mFG : mBG;
		if (thumb != null && w != null)
		{
			Vector3[] c = w.worldCorners;
			Vector3 start = isHorizontal ? Vector3.Lerp(c[0], c[1], 0.5f) : Vector3.Lerp(c[0], c[3], 0.5f);
			Vector3 end = isHorizontal ? Vector3.Lerp(c[2], c[3], 0.5f) : Vector3.Lerp(c[1], c[2], 0.5f);
			SetThumbPosition(Vector3.Lerp(start, end, isInverted ? 1f - value : value));
		}
	}

	protected void SetThumbPosition(Vector3 worldPos)
	{
		thumb.position = worldPos;
	}
}

public class UISlider : UIProgressBar
{
	protected override void OnStart()
	{
		var bg = mBG != null && mBG.GetComponent<Collider>() != null ? mBG.gameObject : gameObject;
		var listener = UIEventListener.Get(bg);
		listener.onPress += OnPressBackground;
		listener.onDrag += OnDragBackground;
	}

	void OnPressBackground(GameObject go, bool isPressed)
	{
		if (UICamera.currentTouch == null)
			return;
		value = ScreenToValue(UICamera.lastTouchPosition);
		if (!isPressed && onDragFinished != null)
			onDragFinished();
	}

	void OnDragBackground(GameObject go, Vector2 delta)
	{
		if (UICamera.currentTouch != null)
			value = ScreenToValue(UICamera.lastTouchPosition);
	}
}
