// Stand-in for the NGUI asset: UITweener, a tween that advances while enabled and then fires onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public bool ignoreTimeScale = true;

	[System.NonSerialized] List<EventDelegate> mOnFinished;
	float mFactor;

	public List<EventDelegate> onFinished { get { return mOnFinished ?? (mOnFinished = new List<EventDelegate>()); } }

	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	// Plays from the current factor to 1 (a tween plays whenever it is enabled).
	public void PlayForward() { enabled = true; }

	public void ResetToBeginning()
	{
		mFactor = 0f;
		OnUpdate(0f, false);
	}

	// Protected so the engine's reflection finds it through derived tween types.
	protected void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + dt / duration) : 1f;
		bool finished = mFactor >= 1f;
		OnUpdate(mFactor, finished);
		if (!finished) return;
		enabled = false;
		EventDelegate.Execute(mOnFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
