// Stand-in for the NGUI asset: NGUIMath, the widget-bounds helper.
using UnityEngine;

public static class NGUIMath
{
	// World-space bounds of the enabled widgets on trans and its active children; a zero box at
	// trans when there are none.
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		Bounds b = new Bounds(trans.position, Vector3.zero);
		bool any = false;
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 c in w.worldCorners)
			{
				if (any) b.Encapsulate(c);
				else { b = new Bounds(c, Vector3.zero); any = true; }
			}
		}
		return b;
	}
}
