// Stand-in for NGUI (2.x): UIGrid and UITable, which lay out their active children.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool repositionNow;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// Puts the active children in cells, a line at a time (by name, when sorted), starting at the grid's origin.
	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in UITable.ActiveChildren(transform, sorted))
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

public class UITable : MonoBehaviour
{
	public bool repositionNow;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// Stacks the active children downwards, each as tall as the tallest widget under it.
	public void Reposition()
	{
		float y = 0f;
		foreach (Transform t in ActiveChildren(transform, false))
		{
			t.localPosition = new Vector3(0f, y, t.localPosition.z);
			float height = 0f;
			// Height is the largest widget scale here, whereas NGUI's UITable measures each
			// child's widget bounds, padding included.
			foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>(true))
				if (w.transform.localScale.y > height) height = w.transform.localScale.y;
			y -= height;
		}
	}

	internal static List<Transform> ActiveChildren(Transform parent, bool byName)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
			if (parent.GetChild(i).gameObject.activeSelf) list.Add(parent.GetChild(i));
		if (byName) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}
