// Stand-in for NGUI's UIPanel and UIDrawCall. A panel holds the widgets below it: their depth
// among panels, an alpha that multiplies theirs, and the clipping region that hides what lies
// outside it (mClipRange: centre x, y and size in virtual pixels, moved by clipOffset). Without
// clipping a panel spans the whole screen. Nothing is drawn, so no draw calls are made.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }

	/// <summary>Releases the draw calls made for the panels; nothing is drawn, so there are none.</summary>
	public static void ReleaseAll() { }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] Texture2D mClipTexture;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public bool hasClipping { get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask; } }

	/// <summary>The texture whose alpha masks the panel when it clips by a texture mask.</summary>
	public Texture2D clipTexture
	{
		get { return mClipTexture; }
		set { mClipTexture = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	/// <summary>The region that is shown, in the panel's space: the clip region moved by the offset,
	/// or without clipping the whole screen, whose centre is the world's origin.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping == UIDrawCall.Clipping.None)
			{
				var size = GetViewSize();
				var centre = cachedTransform.InverseTransformPoint(Vector3.zero);
				return new Vector4(centre.x, centre.y, size.x, size.y);
			}
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	/// <summary>The size of what the panel shows: its clip region, or the screen in virtual pixels.</summary>
	public Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None)
			return new Vector2(mClipRange.z, mClipRange.w);
		// The screen is 2 world units high; the panel's scale turns them into virtual pixels.
		float scale = cachedTransform.lossyScale.y;
		float h = scale > 0f ? 2f / scale : Screen.height;
		return new Vector2(h * Screen.width / Screen.height, h);
	}

	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	public override Vector3[] worldCorners
	{
		get
		{
			var r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
			var t = cachedTransform;
			return new[] { t.TransformPoint(x0, y0, 0f), t.TransformPoint(x0, y1, 0f), t.TransformPoint(x1, y1, 0f), t.TransformPoint(x1, y0, 0f) };
		}
	}

	/// <summary>Whether any part of the widget lies inside the clipping region.</summary>
	public bool IsVisible(UIWidget w)
	{
		if (!hasClipping)
			return true;
		var r = finalClipRegion;
		float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
		foreach (var c in w.worldCorners)
		{
			var p = cachedTransform.InverseTransformPoint(c);
			minX = Mathf.Min(minX, p.x);
			minY = Mathf.Min(minY, p.y);
			maxX = Mathf.Max(maxX, p.x);
			maxY = Mathf.Max(maxY, p.y);
		}
		return maxX >= r.x - r.z * 0.5f && minX <= r.x + r.z * 0.5f && maxY >= r.y - r.w * 0.5f && minY <= r.y + r.w * 0.5f;
	}

	/// <summary>Rebuilds what the panel shows; nothing is drawn, so the widgets only re-check their
	/// sizes.</summary>
	public void Refresh()
	{
		foreach (var w in GetComponentsInChildren<UIWidget>())
			if (w.panel == this)
				w.MarkAsChanged();
	}

	protected override void OnAnchor()
	{
		if (mClipping == UIDrawCall.Clipping.None)
			return;
		float lt = mClipRange.x - mClipRange.z * 0.5f, rt = lt + mClipRange.z;
		float bt = mClipRange.y - mClipRange.w * 0.5f, tt = bt + mClipRange.w;
		var offset = cachedTransform.localPosition;
		if (leftAnchor != null && leftAnchor.target != null)
			lt = AnchorX(leftAnchor) - offset.x - mClipOffset.x;
		if (rightAnchor != null && rightAnchor.target != null)
			rt = AnchorX(rightAnchor) - offset.x - mClipOffset.x;
		if (bottomAnchor != null && bottomAnchor.target != null)
			bt = AnchorY(bottomAnchor) - offset.y - mClipOffset.y;
		if (topAnchor != null && topAnchor.target != null)
			tt = AnchorY(topAnchor) - offset.y - mClipOffset.y;
		mClipRange = new Vector4((lt + rt) * 0.5f, (bt + tt) * 0.5f, rt - lt, tt - bt);
	}
}
