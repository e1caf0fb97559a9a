/*
 * Fills the attached UILabel once, on Awake, with the title of the player's selected car.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class CarNameLabel : MonoBehaviour {

	void Awake () {
		var label = GetComponent<UILabel>();
		label.text = PlayerCarLibrary.instance.GetTitle(PlayerProfile.instance.SelectedCar);
	}
}
