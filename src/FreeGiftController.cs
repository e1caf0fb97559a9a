/*
 * Plays the 3D free-gift sequence. Start collects the child DonutAnimation components and hides
 * them. Play triggers the prize box, shows and schedules the first donutsCount donuts, then starts
 * two coroutines. The first sets the donuts animator and calls the DonutsExplosion after
 * waitExplosionSeconds. The second waits waitDonutsAnimationSeconds plus one second, then runs
 * onFinished once and clears isPlaying. StopAnimation stops both coroutines and sends the shown
 * donuts straight to the widget.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FreeGiftController : MonoBehaviour {

	[SerializeField] private Animator prizeboxAnimator;
	[SerializeField] private DonutsExplosion explosion;
	[SerializeField] private Animator donutsAnimator;
	[SerializeField] private DonutAnimation[] donutAnimations;
	[SerializeField] private float waitExplosionSeconds = 1.0f;
	[SerializeField] private float waitDonutsAnimationSeconds = 2.0f;

	public bool isPlaying { get; private set; }
	private event System.Action _onFinished;
	/// <summary>
	/// Set only in Start, so OnDisable skips ResetBox for an object that never started.
	/// </summary>
	private bool _inited;
	private int _donutsCount;

	void Start () {
		donutAnimations = GetComponentsInChildren<DonutAnimation>();
		foreach (var donut in donutAnimations) {
			donut.cachedRenderer.enabled = false;
		}
		_inited = true;
	}
	
	public void Play (int donutsCount, System.Action onFinished = null) {
		isPlaying = true;
		_onFinished = onFinished;
		// Capped at the array length so StopAnimation's loop stays in range; 12 requested with 8
		// donuts gives 8.
		_donutsCount = Mathf.Min(donutsCount, donutAnimations.Length);
		prizeboxAnimator.SetTrigger("get");
		for (var i=0; i<donutAnimations.Length; i++) {
			var donut = donutAnimations[i];
			var active = i < donutsCount;
			donut.cachedRenderer.enabled = active;
			donut.ResetAnimation();
			if (active) {
				// Each donut waits waitDonutsAnimationSeconds plus a random extra of zero to one
				// second.
				donut.WaitAndMoveToWidget(waitDonutsAnimationSeconds+Random.value);
			}
		}
		//explosion
		StartCoroutine(WaitAndExplosion());
		
		StartCoroutine(WaitWhileFinishDonutAnimation());
	}
	
	private IEnumerator WaitAndExplosion () {
		donutsAnimator.SetBool("start", true);
		yield return new WaitForSeconds(waitExplosionSeconds);
		explosion.Boom();
	}
	
	private IEnumerator WaitWhileFinishDonutAnimation () {
		// The extra second matches the largest random delay added per donut in Play.
		yield return new WaitForSeconds(waitDonutsAnimationSeconds+1);
		if (_onFinished != null) {
			_onFinished();
			// Cleared so a callback runs at most once per Play.
			_onFinished = null;
		}
		isPlaying = false;
	}
	
	public void ResetBox () {
		prizeboxAnimator.SetTrigger("get");
		donutsAnimator.SetBool("start", false);
	}

	void OnDisable () {
		if (_inited) {
			ResetBox();
		}
	}
	
	public void StopAnimation () {
		StopAllCoroutines();
		isPlaying = false;
		for (var i = 0; i < _donutsCount; i++) {
			var donut = donutAnimations[i];
			donut.MoveToWidget();
		}
	}

}
