/*
 * Sets the attached UILabel to the social user name once, on Awake.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class PlayerNameLabel : MonoBehaviour {

	void Awake () {
		var label = GetComponent<UILabel>();
		label.text = SocialHelper.instance.userName;
	}
}
