/*
 * Sets the attached UILabel once, on Awake, to the title of the player's most recently unlocked
 * car.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class UnlockedCarNameLabel : MonoBehaviour {

	void Awake () {
		var label = GetComponent<UILabel>();
		label.text = PlayerCarLibrary.instance.GetTitle(PlayerProfile.instance.LastUnlockedCar);
	}

}
