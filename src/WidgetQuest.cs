/*
 * Shows one quest item at a time, chosen by state. Show switches to the item whose state matches,
 * sets its animator bool and activates only that item's root. It then writes the description and
 * the progress into that item. Hide clears the current bool and returns to Idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetQuest : Widget {

	private const float WAIT_TIME = 2;
	[SerializeField] private Animator animator;
	[SerializeField] private List<WidgetQuestItem> items;
	private WidgetQuestItem.State currentState = WidgetQuestItem.State.Idle;

	private WidgetQuestItem currentItem {
		get {
			// First item with the current state, or null when none has it.
			return items.Find(i=>i.state==currentState);
		}
	}

	void Awake () {
		foreach (var item in items) {
			item.Show(false);
		}
	}

	public void Hide () {
		StopCurrentAnimation();
	}

	public void Show ( WidgetQuestItem.State state, string progress, string description ) {
		if (currentState != state) {
			ShowAnimation(state);
		}
		// Description "Drive" with progress "3/5" gives "Drive 3/5".
		currentItem.descriptionTxt = description + " " + progress;
	}

	private void ShowAnimation (WidgetQuestItem.State state) {
		StopCurrentAnimation();
		currentState = state;
		animator.SetBool(currentItem.animatorParam, true);
		foreach (var item in items) {
			item.Show(item.state == state);
		}
	}

	private void StopCurrentAnimation () {
		// Idle has no animator bool set, so in that state nothing is cleared.
		if (currentItem != null && currentState != WidgetQuestItem.State.Idle) {
			Debug.LogWarning("StopCurrentAnimation. "+currentItem.animatorParam);
			animator.SetBool(currentItem.animatorParam, false);
			currentState = WidgetQuestItem.State.Idle;
		}
	}

}
