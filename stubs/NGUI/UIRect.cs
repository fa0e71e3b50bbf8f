// Stand-in for NGUI's UIRect: the base of widgets and panels. It holds the four anchors (a side
// follows a point between two sides of its target, plus an offset in virtual pixels), the parent
// rect and the alpha, and applies the anchors every frame in Update. Nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;
		[System.NonSerialized] public UIRect rect;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	bool anchorsCached;
	bool updatingAnchors;

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }

	/// <summary>The alpha multiplied by the alphas of the rects above it.</summary>
	public virtual float finalAlpha
	{
		get
		{
			var p = parent;
			return p != null ? p.finalAlpha * alpha : alpha;
		}
	}

	/// <summary>The nearest rect above this one.</summary>
	public UIRect parent
	{
		get { return cachedTransform.parent != null ? cachedTransform.parent.GetComponentInParent<UIRect>() : null; }
	}

	static bool Anchored(AnchorPoint a) { return a != null && a.target != null; }

	public bool isAnchored
	{
		get { return Anchored(leftAnchor) || Anchored(rightAnchor) || Anchored(bottomAnchor) || Anchored(topAnchor); }
	}

	/// <summary>Looks up the rect on each anchor's target again.</summary>
	public void ResetAnchors()
	{
		anchorsCached = true;
		foreach (var a in new[] { leftAnchor, rightAnchor, bottomAnchor, topAnchor })
			if (a != null)
				a.rect = a.target != null ? a.target.GetComponent<UIRect>() : null;
	}

	public void ResetAndUpdateAnchors()
	{
		ResetAnchors();
		UpdateAnchors();
	}

	/// <summary>Applies the anchors now, after the targets have applied theirs.</summary>
	public void UpdateAnchors()
	{
		if (!anchorsCached)
			ResetAnchors();
		if (!isAnchored || updatingAnchors)
			return;
		updatingAnchors = true;
		foreach (var a in new[] { leftAnchor, rightAnchor, bottomAnchor, topAnchor })
			if (Anchored(a) && a.rect != null)
				a.rect.UpdateAnchors();
		OnAnchor();
		updatingAnchors = false;
	}

	public void Update()
	{
		UpdateAnchors();
	}

	protected abstract void OnAnchor();

	/// <summary>The world corners of the rect: bottom left, top left, top right, bottom right.</summary>
	public abstract Vector3[] worldCorners { get; }

	/// <summary>The middle of the left, top, right and bottom sides, in the space of relativeTo.</summary>
	public Vector3[] GetSides(Transform relativeTo)
	{
		var c = worldCorners;
		var sides = new Vector3[4];
		for (int i = 0; i < 4; i++)
		{
			var mid = (c[i] + c[(i + 1) % 4]) * 0.5f;
			sides[i] = relativeTo != null ? relativeTo.InverseTransformPoint(mid) : mid;
		}
		return sides;
	}

	/// <summary>The sides of an anchor's target in the space of this rect's parent; a target with no
	/// rect is a point.</summary>
	protected Vector3[] GetTargetSides(AnchorPoint a)
	{
		var space = cachedTransform.parent;
		if (a.rect != null)
			return a.rect.GetSides(space);
		var p = space != null ? space.InverseTransformPoint(a.target.position) : a.target.position;
		return new[] { p, p, p, p };
	}

	/// <summary>Where an anchored side lies along the x axis (left, right) or y axis (bottom, top).</summary>
	protected float AnchorX(AnchorPoint a)
	{
		var s = GetTargetSides(a);
		return s[0].x + (s[2].x - s[0].x) * a.relative + a.absolute;
	}

	protected float AnchorY(AnchorPoint a)
	{
		var s = GetTargetSides(a);
		return s[3].y + (s[1].y - s[3].y) * a.relative + a.absolute;
	}

	/// <summary>The parent's transform changed: forget what was found through it.</summary>
	public virtual void ParentHasChanged()
	{
		anchorsCached = false;
	}
}
