/*
 * Sets the attached UILabel to the player's top score once, on Awake.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class TopScoreLabel : MonoBehaviour {

	void Awake () {
		var label = GetComponent<UILabel>();
		label.text = PlayerProfile.instance.TopScore.ToString();
	}
}
