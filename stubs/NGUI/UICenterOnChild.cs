// Stand-in for the NGUI asset: UICenterOnChild, moving the scroll view so the nearest child is centred.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public void Recenter()
	{
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		if (sv == null) return;
		Transform svt = sv.transform, parent = svt.parent;
		Vector3 center = sv.viewCenter, best = Vector3.zero;
		float bestDistance = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			Vector3 p = parent != null ? parent.InverseTransformPoint(child.position) : child.position;
			Vector3 d = center - p;
			d.z = 0f;
			if (d.sqrMagnitude < bestDistance) { bestDistance = d.sqrMagnitude; best = d; }
		}
		if (bestDistance < float.MaxValue) svt.localPosition += best;
	}
}
