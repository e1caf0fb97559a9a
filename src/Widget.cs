/*
 * Shows or hides a UI object through an optional animator bool "on". Showing activates the object
 * and cancels a pending Hide. Hiding starts Hide, which waits until the animator has left its
 * transition and finished the current state, then deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class Widget : MonoBehaviour {

	[SerializeField] private Animator animWidget;

	virtual public void SetActive ( bool active ) {
		if (active) {
			gameObject.SetActive(true);
			if (animWidget) {
				animWidget.SetBool("on", true);
			}
			StopCoroutine("Hide");
		} else if (gameObject.activeSelf) {
			StopCoroutine("Hide");
			StartCoroutine("Hide");
		}
	}

	IEnumerator Hide () {
		if (animWidget) {
			animWidget.SetBool("on", false);
			// Update(0) applies the new bool immediately, so the loop below sees the transition.
			animWidget.Update(0);
			while (animWidget.IsInTransition(0) ||
			    animWidget.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) {
				yield return new WaitForFixedUpdate();
			}
		}
		gameObject.SetActive(false);
		
	}
}
