// Stand-in for NGUI's helpers: NGUITools (adding children from prefabs, destroying, activity,
// telling widgets that their parent changed, fitting colliders) and NGUIMath (pivot offsets and the
// bounds of the widgets under a transform).
using UnityEngine;

public static class NGUITools
{
	/// <summary>A copy of the prefab under the parent, at its origin, unrotated, unscaled, on the
	/// parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return Place(parent != null ? Object.Instantiate(prefab, parent.transform, false) : Object.Instantiate(prefab), parent);
	}

	/// <summary>A new empty object under the parent, placed as a copy is.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		var go = new GameObject();
		if (parent != null)
			go.transform.parent = parent.transform;
		return Place(go, parent);
	}

	static GameObject Place(GameObject go, GameObject parent)
	{
		if (go != null && parent != null)
		{
			var t = go.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Destroys the object at the end of the frame; a GameObject or Transform leaves its
	/// parent at once.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null)
			return;
		var t = obj as Transform;
		if (t != null)
		{
			t.parent = null;
			Object.Destroy(t.gameObject);
			return;
		}
		var go = obj as GameObject;
		if (go != null)
			go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	/// <summary>Tells every rect at or below the object that its parent changed.</summary>
	public static void MarkParentAsChanged(GameObject go)
	{
		foreach (var rect in go.GetComponentsInChildren<UIRect>(true))
			rect.ParentHasChanged();
	}

	/// <summary>A random integer from min to max, both included.</summary>
	public static int RandomRange(int min, int max)
	{
		if (min == max)
			return min;
		return Random.Range(min, max + 1);
	}

	/// <summary>Fits the widget's BoxCollider to the widget's rectangle.</summary>
	public static void UpdateWidgetCollider(UIWidget w)
	{
		var box = w.GetComponent<BoxCollider>();
		if (box == null)
			return;
		var c = w.localCorners;
		box.center = new Vector3((c[0].x + c[2].x) * 0.5f, (c[0].y + c[2].y) * 0.5f, box.center.z);
		box.size = new Vector3(c[2].x - c[0].x, c[2].y - c[0].y, box.size.z);
	}
}

public static class NGUIMath
{
	/// <summary>The pivot as a fraction of the size: x from the left, y from the bottom.</summary>
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		var v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom)
			v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight)
			v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right)
			v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight)
			v.y = 1f;
		return v;
	}

	/// <summary>The world-space bounds of the enabled widgets at or below the transform.</summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		return Enclose(trans, false, null, trans.position);
	}

	/// <summary>The bounds of the widgets at or below content, in the space of relativeTo.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
	{
		return Enclose(content, considerInactive, relativeTo, Vector3.zero);
	}

	static Bounds Enclose(Transform content, bool considerInactive, Transform relativeTo, Vector3 empty)
	{
		var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		bool any = false;
		foreach (var w in content.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !w.enabled)
				continue;
			foreach (var c in w.worldCorners)
			{
				var p = relativeTo != null ? relativeTo.InverseTransformPoint(c) : c;
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
				any = true;
			}
		}
		return any ? new Bounds((min + max) * 0.5f, max - min) : new Bounds(empty, Vector3.zero);
	}
}
