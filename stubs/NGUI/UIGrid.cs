// Stand-in for NGUI's UIGrid and UITable: they lay their children out on Reposition, which runs on
// Start. A grid puts each child in a cell of
// cellWidth by cellHeight, all on one line; a table puts each child below the one before, columns to
// a row, each row as tall and each column as wide as its largest child's widgets.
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

	/// <summary>The children to lay out, in sibling order.</summary>
	protected List<Transform> GetChildList(bool hideInactive)
	{
		var list = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf)
				list.Add(t);
		return list;
	}
}

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;

	public override void Reposition()
	{
		int x = 0;
		foreach (var t in GetChildList(hideInactive))
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, 0f, depth)
				: new Vector3(0f, -cellHeight * x, depth);
			++x;
		}
	}
}

public class UITable : UIWidgetContainer
{
	public int columns = 0;
	public bool hideInactive = true;

	public override void Reposition()
	{
		var list = GetChildList(hideInactive);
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
			float x = 0f, y = 0f;
			for (int c = 0; c < col; c++)
				x += colWidth[c];
			for (int r = 0; r < row; r++)
				y += rowHeight[r];
			var t = list[i];
			var b = bounds[i];
			var s = t.localScale;
			float px = x - b.min.x * s.x;
			float py = -y - b.max.y * s.y;
			t.localPosition = new Vector3(px, py, t.localPosition.z);
		}
	}
}
