// Stand-ins for NGUI's UIScrollView, which moves its panel's content under the finger and keeps
// it within the panel's clip region, UIDragScrollView, which hands a child's press and drag on to
// its scroll view, and UICenterOnChild, which brings the child nearest the centre to the centre.
// Moves here are immediate: there is no momentum or spring.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	public UICenterOnChild centerOnChild;

	UIPanel mPanel;
	bool mPressed;
	Vector3 mLastPos;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
				mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool canMoveHorizontally
	{
		get { return movement != Movement.Vertical; }
	}

	public bool canMoveVertically
	{
		get { return movement != Movement.Horizontal; }
	}

	// The bounds of the active widgets below, in the panel's space.
	bool ContentBounds(out Vector3 min, out Vector3 max)
	{
		min = new Vector3(float.MaxValue, float.MaxValue, 0f);
		max = new Vector3(float.MinValue, float.MinValue, 0f);
		bool any = false;
		foreach (var w in GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled)
				continue;
			foreach (var corner in w.worldCorners)
			{
				Vector3 p = transform.InverseTransformPoint(corner);
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
				any = true;
			}
		}
		return any;
	}

	/// <summary>Moves the content by an offset in the panel's space; the clip region stays where it is on screen.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 clipOffset = panel.clipOffset;
		clipOffset.x -= relative.x;
		clipOffset.y -= relative.y;
		panel.clipOffset = clipOffset;
	}

	void MoveAllowed(Vector3 relative)
	{
		if (!canMoveHorizontally)
			relative.x = 0f;
		if (!canMoveVertically)
			relative.y = 0f;
		relative.z = 0f;
		if (relative != Vector3.zero)
			MoveRelative(relative);
	}

	/// <summary>Puts the content's top left corner at the clip region's top left corner.</summary>
	public void ResetPosition()
	{
		Vector3 min, max;
		if (!ContentBounds(out min, out max))
			return;
		Vector4 clip = panel.finalClipRegion;
		MoveAllowed(new Vector3(clip.x - clip.z * 0.5f - min.x, clip.y + clip.w * 0.5f - max.y, 0f));
	}

	/// <summary>Moves the content back so that it covers the clip region, or lies within it when smaller. True if it moved.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		Vector3 min, max;
		if (!ContentBounds(out min, out max))
			return false;
		Vector4 clip = panel.finalClipRegion;
		var offset = new Vector3(
			Constrain(min.x, max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f),
			Constrain(min.y, max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f), 0f);
		if (!canMoveHorizontally)
			offset.x = 0f;
		if (!canMoveVertically)
			offset.y = 0f;
		if (offset.sqrMagnitude < 0.0001f)
			return false;
		MoveAllowed(offset);
		return true;
	}

	// The shift along one axis that brings [min, max] over [clipMin, clipMax] (or inside it if smaller).
	static float Constrain(float min, float max, float clipMin, float clipMax)
	{
		bool larger = max - min > clipMax - clipMin;
		if (larger ? min > clipMin : min < clipMin)
			return clipMin - min;
		if (larger ? max < clipMax : max > clipMax)
			return clipMax - max;
		return 0f;
	}

	Vector3 TouchPoint()
	{
		var touch = UICamera.currentTouch;
		Vector2 pos = touch != null ? touch.pos : UICamera.lastTouchPosition;
		return UICamera.currentCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f));
	}

	/// <summary>A finger goes down on (pressed) or leaves the content; on release the content is centred or kept in bounds.</summary>
	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy || UICamera.currentCamera == null)
			return;
		mPressed = pressed;
		if (pressed)
			mLastPos = TouchPoint();
		else if (centerOnChild != null)
			centerOnChild.Recenter();
		else
			RestrictWithinBounds(false);
	}

	/// <summary>The pressed finger moved: the content follows it along the allowed axes.</summary>
	public void Drag()
	{
		if (!mPressed || !enabled || !gameObject.activeInHierarchy || UICamera.currentCamera == null)
			return;
		Vector3 now = TouchPoint();
		Transform parent = transform.parent;
		Vector3 offset = parent != null ? parent.InverseTransformPoint(now) - parent.InverseTransformPoint(mLastPos) : now - mLastPos;
		mLastPos = now;
		MoveAllowed(offset);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	protected virtual void Start()
	{
		if (scrollView == null)
			scrollView = GetComponentInParent<UIScrollView>();
	}

	protected virtual void OnPress(bool pressed)
	{
		if (scrollView && enabled && gameObject.activeInHierarchy)
			scrollView.Press(pressed);
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (scrollView && enabled && gameObject.activeInHierarchy)
			scrollView.Drag();
	}
}

public class UICenterOnChild : MonoBehaviour
{
	UIScrollView mScrollView;

	UIScrollView ScrollView
	{
		get
		{
			if (mScrollView == null)
			{
				mScrollView = GetComponentInParent<UIScrollView>();
				if (mScrollView != null)
					mScrollView.centerOnChild = this;
			}
			return mScrollView;
		}
	}

	void OnEnable()
	{
		if (ScrollView != null)
			ScrollView.centerOnChild = this;
	}

	/// <summary>Centres the active child nearest to the centre of the clip region.</summary>
	public void Recenter()
	{
		var sv = ScrollView;
		if (sv == null)
			return;
		Vector3 centre = ClipCentre(sv);
		Transform closest = null;
		float best = float.MaxValue;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeInHierarchy)
				continue;
			float sqrDistance = (child.position - centre).sqrMagnitude;
			if (sqrDistance < best)
			{
				best = sqrDistance;
				closest = child;
			}
		}
		if (closest != null)
			CenterOn(closest);
	}

	/// <summary>Moves the scroll view's content so that the target sits at the centre of the clip region.</summary>
	public void CenterOn(Transform target)
	{
		var sv = ScrollView;
		if (sv == null || target == null)
			return;
		Transform panelTrans = sv.transform;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(ClipCentre(sv));
		if (!sv.canMoveHorizontally)
			offset.x = 0f;
		if (!sv.canMoveVertically)
			offset.y = 0f;
		offset.z = 0f;
		sv.MoveRelative(-offset);
	}

	static Vector3 ClipCentre(UIScrollView sv)
	{
		Vector4 clip = sv.panel.finalClipRegion;
		return sv.transform.TransformPoint(new Vector3(clip.x, clip.y, 0f));
	}
}
