// Stand-in for the NGUI asset: UIScrollView, content moved by drags inside a view that stays put.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	// The view is fixed in the parent's space where the content rested when the scroll view woke.
	Vector3 mRest;
	bool mHasRest;

	void Awake() { Init(); }

	void Init()
	{
		if (mHasRest) return;
		mHasRest = true;
		mRest = transform.localPosition;
	}

	// Content shift from rest, in the parent's space.
	internal Vector3 offset { get { Init(); return transform.localPosition - mRest; } }

	// The view centre in the parent's space.
	internal Vector3 viewCenter { get { Init(); return mRest; } }

	public void ResetPosition()
	{
		Init();
		transform.localPosition = mRest;
	}

	internal void Drag(Vector2 delta)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		Init();
		transform.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	// On release the content snaps to the child nearest the centre (UICenterOnChild).
	internal void Press(bool pressed)
	{
		if (pressed || !enabled) return;
		foreach (UICenterOnChild center in GetComponentsInChildren<UICenterOnChild>())
			center.Recenter();
	}

	void OnDrag(Vector2 delta) { Drag(delta); }

	void OnPress(bool pressed) { Press(pressed); }
}
