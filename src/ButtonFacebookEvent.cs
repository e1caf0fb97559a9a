/*
 * Sends the serialized Facebook app event through FacebookHelper whenever an OnClick message
 * reaches this object.
 */
using UnityEngine;

public class ButtonFacebookEvent : MonoBehaviour {

	[SerializeField] private FacebookHelper.Event _eventOnClick;
	
	void OnClick () {
		FacebookHelper.AppEvent(_eventOnClick);
	}
}
