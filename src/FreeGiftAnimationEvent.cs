/*
 * Relays the StartExplosion animation event to the OnEvent subscribers, and does nothing when
 * there are none.
 */
using UnityEngine;

public class FreeGiftAnimationEvent : MonoBehaviour {

	public event System.Action OnEvent;

	public void StartExplosion () {
		if (OnEvent != null) {
			OnEvent.Invoke();
		}
	}

}
