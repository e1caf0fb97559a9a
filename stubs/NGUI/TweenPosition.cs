// Stand-in for the NGUI asset: TweenPosition, moving a transform from one position to another.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	[SerializeField] bool local = true;

	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	Vector3 value
	{
		get { return local ? cachedTransform.localPosition : cachedTransform.position; }
		set { if (local) cachedTransform.localPosition = value; else cachedTransform.position = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}

	// Starts a tween from the current position to pos (local position when local, else world).
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool local)
	{
		TweenPosition tween = go.GetComponent<TweenPosition>();
		if (tween == null) tween = go.AddComponent<TweenPosition>();
		tween.local = local;
		tween.from = tween.value;
		tween.to = pos;
		tween.duration = duration;
		tween.tweenFactor = 0f;
		tween.PlayForward();
		return tween;
	}
}
