// Stand-in for the NGUI asset: UIWrapContent, a vertical list of reused rows that wrap as it scrolls.
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex;
	public int maxIndex;
	[System.NonSerialized] public OnInitializeItem onInitializeItem;

	// Child i goes to y = -i * itemSize (real index -i) and is initialised.
	public void ResetChildPositions()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			t.localPosition = new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	// A row further than half the rows' span from the view centre moves to the other end, if its
	// new real index lies in [minIndex, maxIndex] (no limit when they are equal). At rest the
	// centre is the middle of the rows; it follows the parent scroll view's movement.
	void LateUpdate()
	{
		int n = transform.childCount;
		if (n == 0 || itemSize <= 0) return;
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		float span = n * itemSize;
		float center = -(n - 1) * itemSize * 0.5f - (sv != null ? sv.offset.y : 0f);
		for (int i = 0; i < n; i++)
		{
			Transform t = transform.GetChild(i);
			Vector3 p = t.localPosition;
			float y = p.y;
			while (y - center > span * 0.5f && InRange(y - span)) y -= span;
			while (center - y > span * 0.5f && InRange(y + span)) y += span;
			if (y == p.y) continue;
			t.localPosition = new Vector3(p.x, y, p.z);
			UpdateItem(t, i);
		}
	}

	bool InRange(float y)
	{
		int real = Mathf.RoundToInt(y / itemSize);
		return minIndex == maxIndex || (real >= minIndex && real <= maxIndex);
	}

	void UpdateItem(Transform t, int wrapIndex)
	{
		if (onInitializeItem != null)
			onInitializeItem(t.gameObject, wrapIndex, Mathf.RoundToInt(t.localPosition.y / itemSize));
	}
}
