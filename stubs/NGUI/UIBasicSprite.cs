// Stand-in for NGUI's sprite widgets: UIBasicSprite (how a picture fills the widget: type, fill
// direction and amount, flip), UISprite (a named sprite of an atlas), UITexture (a whole texture)
// and UI2DSprite (a Unity Sprite). Nothing is drawn; they hold what they would show.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
	[SerializeField] protected float mFillAmount = 1f;
	[SerializeField] protected bool mInvert = false;
	[SerializeField] protected Flip mFlip = Flip.Nothing;

	public virtual Type type { get { return mType; } set { mType = value; } }
	public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	public bool invert { get { return mInvert; } set { mInvert = value; } }
	public Flip flip { get { return mFlip; } set { mFlip = value; } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas == value)
				return;
			mAtlas = value;
			MarkAsChanged();
		}
	}

	/// <summary>Swaps the atlas without marking the widget as changed.</summary>
	public UIAtlas atlasWithoutRedraw
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName == value)
				return;
			mSpriteName = value;
			MarkAsChanged();
		}
	}

	public UISpriteData GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
	}

	public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } }

	/// <summary>Sizes the widget to its sprite's rectangle in the atlas.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		var sd = GetAtlasSprite();
		if (sd == null || (type != Type.Simple && type != Type.Filled))
			return;
		width = sd.width;
		height = sd.height;
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;

	public override Texture mainTexture
	{
		get { return mTexture != null ? mTexture : mMat != null ? mMat.mainTexture : null; }
		set
		{
			mTexture = value;
			MarkAsChanged();
		}
	}

	public override Material material
	{
		get { return mMat; }
		set
		{
			mMat = value;
			MarkAsChanged();
		}
	}
}

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] Sprite mSprite;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set
		{
			mSprite = value;
			MarkAsChanged();
		}
	}

	public override Texture mainTexture { get { return mSprite != null ? mSprite.texture : null; } }
}
