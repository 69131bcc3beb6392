// Stand-in for the NGUI library: UIGrid, which lays its children out in cells.
using UnityEngine;

/// <summary>
/// Places its active children in child order, left to right in rows of <see cref="maxPerLine"/>
/// (0 = one row), each cell cellWidth wide and rows cellHeight apart going down. It lays out at
/// Start and in the Update after <see cref="repositionNow"/> is set.
/// </summary>
public class UIGrid : UIWidgetContainer
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;
	public bool repositionNow = false;

	protected void Start()
	{
		Reposition();
	}

	protected void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		Transform t = transform;
		int index = 0;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			int column = maxPerLine > 0 ? index % maxPerLine : index;
			int row = maxPerLine > 0 ? index / maxPerLine : 0;
			child.localPosition = new Vector3(column * cellWidth, -row * cellHeight, child.localPosition.z);
			++index;
		}
	}
}
