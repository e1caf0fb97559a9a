/*
 * Pause overlay driven by GamePlay.isPaused. Update mirrors the flag into the animator's "pause"
 * bool and enables the button only while paused. Losing app focus pauses the game unless an
 * Android dialog is visible. A click plays the "count" trigger, then unpauses once the animator
 * reaches ui_pauseCounter_hide.
 */
using UnityEngine;
using System.Collections;

public class WidgetPause : Widget {

	[SerializeField] private Animator animator;
	[SerializeField] private UIButton button;

	private bool isPaused;

	void Awake () {
		button.onClick.Add(new EventDelegate(Click));
	}

	void Update () {
		if (isPaused != GamePlay.isPaused) {
			isPaused = GamePlay.isPaused;
			// Any change of pause state cancels a running countdown.
			StopAllCoroutines();
			animator.SetBool("pause", isPaused);
			animator.ResetTrigger("count");
			button.enabled = isPaused;
		}
	}
	
	void OnApplicationFocus ( bool focusStatus) {
		if (focusStatus == false && !AndroidApplicationDialog.isVisible) {
			GamePlay.isPaused = true;
		}
	}

	private void Click () {
		StopAllCoroutines();
		StartCoroutine(CountAndRemovePause());
	}

	private IEnumerator CountAndRemovePause () {
		animator.SetTrigger("count");
		// Disabled so further clicks cannot restart the countdown.
		button.enabled = false;
		while(!animator.GetCurrentAnimatorStateInfo(0).IsName("ui_pauseCounter_hide")) yield return null;
		GamePlay.isPaused = false;
	}
}
