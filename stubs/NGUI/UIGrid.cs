// Stand-in for NGUI's UIGrid and UITable: they lay their children out on Reposition, which runs on
// Start. A grid puts each child in a cell of
// cellWidth by cellHeight, maxPerLine to a line (0: one line); a table puts each child below or
// above the one before, columns to a row, each row as tall and each column as wide as its largest
// child's widgets.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
	void Start()
	{
		Reposition();
		enabled = false;
	}

	void Update()
	{
		enabled = false;
	}

	public abstract void Reposition();

	/// <summary>The children to lay out, in sibling order or sorted as asked.</summary>
	protected List<Transform> GetChildList(bool hideInactive, UIGrid.Sorting sorting)
	{
		var list = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf)
				list.Add(t);
		if (sorting == UIGrid.Sorting.Alphabetic)
			list = list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
		else if (sorting == UIGrid.Sorting.Horizontal)
			list = list.OrderBy(t => t.localPosition.x).ToList();
		else if (sorting == UIGrid.Sorting.Vertical)
			list = list.OrderByDescending(t => t.localPosition.y).ToList();
		return list;
	}
}

public class UIGrid : UIWidgetContainer
{
	public delegate void OnReposition();

	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;
	public OnReposition onReposition;

	public override void Reposition()
	{
		int x = 0, y = 0;
		foreach (var t in GetChildList(hideInactive, sorting))
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (onReposition != null)
			onReposition();
	}
}

public class UITable : UIWidgetContainer
{
	public delegate void OnReposition();

	public enum Direction { Down, Up }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public UIGrid.Sorting sorting = UIGrid.Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;

	public override void Reposition()
	{
		var list = GetChildList(hideInactive, sorting);
		int cols = columns > 0 ? columns : list.Count;
		var bounds = list.Select(t => NGUIMath.CalculateRelativeWidgetBounds(t, t, !hideInactive)).ToList();
		var colWidth = new float[Mathf.Max(cols, 1)];
		var rowHeight = new float[list.Count / Mathf.Max(cols, 1) + 1];
		for (int i = 0; i < list.Count; i++)
		{
			var size = Vector3.Scale(bounds[i].size, list[i].localScale);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size.y);
		}
		for (int i = 0; i < list.Count; i++)
		{
			int col = i % cols, row = i / cols;
			float x = padding.x, y = padding.y;
			for (int c = 0; c < col; c++)
				x += colWidth[c] + padding.x * 2f;
			for (int r = 0; r < row; r++)
				y += rowHeight[r] + padding.y * 2f;
			var t = list[i];
			var b = bounds[i];
			var s = t.localScale;
			float px = x - b.min.x * s.x;
			float py = direction == Direction.Down ? -y - b.max.y * s.y : y - b.min.y * s.y;
			t.localPosition = new Vector3(px, py, t.localPosition.z);
		}
		if (onReposition != null)
			onReposition();
	}
}
