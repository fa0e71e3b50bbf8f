// Stand-in for UnityEngine.RectTransform: a Transform with a rectangle, sized by its anchors in the
// parent's rectangle plus its offsets and placed around its pivot.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 offsetMin = Vector2.zero;
		public Vector2 offsetMax = Vector2.zero;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		/// <summary>The rectangle in local space.</summary>
		public Rect rect
		{
			get
			{
				var outer = parent as RectTransform;
				var area = outer == null ? Vector2.zero : outer.rect.size;
				float w = area.x * (anchorMax.x - anchorMin.x) + offsetMax.x - offsetMin.x;
				float h = area.y * (anchorMax.y - anchorMin.y) + offsetMax.y - offsetMin.y;
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}

		/// <summary>Fills the rectangle's corners in world space: bottom left, top left, top right, bottom right.</summary>
		public void GetWorldCorners(Vector3[] corners)
		{
			var r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
		}
	}
}
