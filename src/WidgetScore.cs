/*
 * Rewrites the current score and top score labels every frame in LateUpdate.
 */
using UnityEngine;

public class WidgetScore : Widget {

	[SerializeField] private UILabel _labelScore;
	[SerializeField] private UILabel _labelTopScore;
	
	void LateUpdate () {
		_labelScore.text = GamePlay.score.ToString();
		_labelTopScore.text = PlayerProfile.instance.TopScore.ToString();
	}
}
