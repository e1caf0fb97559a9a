/*
 * Displays the player's donut count with a counting tween and an up or down animation. Start sets
 * the tweener to the current count. Each LateUpdate compares the cached count with the profile. On
 * a change, it tweens from the old value to the new one and sets the matching animator bool, which
 * OnTweenerFinished clears.
 */
using UnityEngine;

public class WidgetDonut : Widget {

	[SerializeField] private Animator _animator;
	[SerializeField] private DonutsTweener tweener;
	[SerializeField] private float duration = 2;
	[SerializeField] private Transform donutIconTransform;

	private Camera _cam;
	private Camera cam {
		get {
			if (_cam == null) {
				// Looked up among the parents on first use, then cached.
				_cam = GetComponentInParent<Camera>();
			}
			return _cam;
		}
	}
	public Vector3 ScreenPosition {
		get {
			return cam.WorldToScreenPoint(donutIconTransform.position);
		}
	}
	public int Donuts {
		get {
			return PlayerProfile.instance.Donuts;
		}
	}

	private int _cachedDonuts;
	private string _animatorState;

	void Start () {
		_cachedDonuts = Donuts;
		// The counter tween runs regardless of Time.timeScale.
		tweener.ignoreTimeScale = true;
		tweener.value = Donuts;
		tweener.from = _cachedDonuts;
		tweener.to = Donuts;
		tweener.duration = duration;
		tweener.onFinished.Add(new EventDelegate(OnTweenerFinished));
	}

	void OnTweenerFinished () {
		if (!string.IsNullOrEmpty(_animatorState)) {
			_animator.SetBool(_animatorState, false);
		}
	}

	void LateUpdate () {
		if (_cachedDonuts != Donuts) {
			float tweenDuration = duration;
			int donutChange = Mathf.Abs(_cachedDonuts - Donuts);
			// Small changes count faster: with duration 2, a change of 5 takes 0.5 seconds, but a
			// change of 10 takes the full 2.
			if (donutChange < 10) {
				tweenDuration /= 4;
			}
			// Resetting the factor restarts from the old value even if a tween is already running.
			tweener.tweenFactor = 0;
			tweener.from = _cachedDonuts;
			tweener.to = Donuts;
			tweener.duration = tweenDuration;
			tweener.PlayForward();
			if (!string.IsNullOrEmpty(_animatorState)) {
				_animator.SetBool(_animatorState, false);
			}
			// The bool "up" or "down" stays set until the tween finishes or the next change.
			_animatorState = _cachedDonuts < Donuts ? "up" : "down";
			_animator.SetBool(_animatorState, true);
			_cachedDonuts = Donuts;
		}
	}
}
