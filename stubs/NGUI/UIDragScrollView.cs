// Stand-in for the NGUI asset: UIDragScrollView, passing drags on its object to a scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	UIScrollView target { get { return scrollView != null ? scrollView : GetComponentInParent<UIScrollView>(); } }

	void OnDrag(Vector2 delta) { if (enabled && target != null) target.Drag(delta); }

	void OnPress(bool pressed) { if (enabled && target != null) target.Press(pressed); }
}
