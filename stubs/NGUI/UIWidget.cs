// Stand-in for NGUI's UIWidget: a rectangle of width by height virtual pixels placed on its
// transform by its pivot, with depth, color and alpha, the panel that holds it, its corners and the
// anchors it follows. Nothing is drawn; the widget holds state and geometry.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public delegate void OnRenderCallback(Material mat);

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;
	public bool autoResizeBoxCollider = false;

	/// <summary>Called with the material when the widget is drawn; nothing is drawn here.</summary>
	public OnRenderCallback mOnRender;

	UIPanel mPanel;

	public int minWidth { get { return 2; } }
	public int minHeight { get { return 2; } }

	public int width
	{
		get { return mWidth; }
		set
		{
			value = Mathf.Max(value, minWidth);
			if (value == mWidth)
				return;
			// An anchored side moves by its share of the change, so the pivot stays in place.
			int delta = value - mWidth;
			float px = pivotOffset.x;
			if (leftAnchor != null && leftAnchor.target != null)
				leftAnchor.absolute -= Mathf.RoundToInt(delta * px);
			if (rightAnchor != null && rightAnchor.target != null)
				rightAnchor.absolute += delta - Mathf.RoundToInt(delta * px);
			mWidth = value;
			if (keepAspectRatio == AspectRatioSource.BasedOnWidth)
				mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
			MarkAsChanged();
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			value = Mathf.Max(value, minHeight);
			if (value == mHeight)
				return;
			int delta = value - mHeight;
			float py = pivotOffset.y;
			if (bottomAnchor != null && bottomAnchor.target != null)
				bottomAnchor.absolute -= Mathf.RoundToInt(delta * py);
			if (topAnchor != null && topAnchor.target != null)
				topAnchor.absolute += delta - Mathf.RoundToInt(delta * py);
			mHeight = value;
			if (keepAspectRatio == AspectRatioSource.BasedOnHeight)
				mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
			MarkAsChanged();
		}
	}

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>The pivot as a fraction of the size: x from the left, y from the bottom.</summary>
	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	/// <summary>The part of the rectangle that is shown, as fractions: left, bottom, right, top.</summary>
	public Vector4 drawRegion
	{
		get { return mDrawRegion; }
		set { mDrawRegion = value; }
	}

	/// <summary>The sliced border in pixels: left, bottom, right, top; a plain widget has none.</summary>
	public virtual Vector4 border { get { return Vector4.zero; } }

	public virtual Material material
	{
		get { return null; }
		set { throw new System.NotImplementedException(GetType() + " has no material setter"); }
	}

	public virtual Texture mainTexture
	{
		get { return material != null ? material.mainTexture : null; }
		set { throw new System.NotImplementedException(GetType() + " has no mainTexture setter"); }
	}

	/// <summary>The panel that holds the widget: the nearest one above it.</summary>
	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
				mPanel = GetComponentInParent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>Shown: active, not transparent, and inside its panel's clipping.</summary>
	public bool isVisible
	{
		get { return NGUITools.GetActive(this) && finalAlpha > 0.001f && (panel == null || panel.IsVisible(this)); }
	}

	/// <summary>Corners relative to the widget's transform: bottom left, top left, top right, bottom right.</summary>
	public Vector3[] localCorners
	{
		get
		{
			var po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			var c = localCorners;
			for (int i = 0; i < 4; i++)
				c[i] = cachedTransform.TransformPoint(c[i]);
			return c;
		}
	}

	public virtual void MarkAsChanged()
	{
		if (autoResizeBoxCollider)
			ResizeCollider();
	}

	/// <summary>Fits the BoxCollider on the widget's object to the widget's rectangle.</summary>
	public void ResizeCollider()
	{
		NGUITools.UpdateWidgetCollider(this);
	}

	public virtual void MakePixelPerfect()
	{
		var pos = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
	}

	public override void ParentHasChanged()
	{
		base.ParentHasChanged();
		mPanel = null;
	}

	protected override void OnAnchor()
	{
		var pos = cachedTransform.localPosition;
		var pvt = pivotOffset;
		float lt = pos.x - pvt.x * mWidth, rt = lt + mWidth;
		float bt = pos.y - pvt.y * mHeight, tt = bt + mHeight;

		if (leftAnchor != null && leftAnchor.target != null)
			lt = AnchorX(leftAnchor);
		if (rightAnchor != null && rightAnchor.target != null)
			rt = AnchorX(rightAnchor);
		if (bottomAnchor != null && bottomAnchor.target != null)
			bt = AnchorY(bottomAnchor);
		if (topAnchor != null && topAnchor.target != null)
			tt = AnchorY(topAnchor);

		var newPos = new Vector3(lt + (rt - lt) * pvt.x, bt + (tt - bt) * pvt.y, pos.z);
		int w = Mathf.FloorToInt(rt - lt + 0.5f);
		int h = Mathf.FloorToInt(tt - bt + 0.5f);
		if (keepAspectRatio != AspectRatioSource.Free && aspectRatio != 0f)
		{
			if (keepAspectRatio == AspectRatioSource.BasedOnHeight)
				w = Mathf.RoundToInt(h * aspectRatio);
			else
				h = Mathf.RoundToInt(w / aspectRatio);
		}
		w = Mathf.Max(w, minWidth);
		h = Mathf.Max(h, minHeight);

		if ((pos - newPos).sqrMagnitude > 0.001f)
			cachedTransform.localPosition = newPos;
		if (mWidth != w || mHeight != h)
		{
			mWidth = w;
			mHeight = h;
			MarkAsChanged();
		}
	}
}
