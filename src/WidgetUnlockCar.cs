/*
 * Shows unlocked cars over total cars, such as "3/10", rewritten every LateUpdate.
 */
using UnityEngine;

public class WidgetUnlockCar : Widget {

	[SerializeField] private UILabel unlockCarTxt;

	void LateUpdate () {
		unlockCarTxt.text = string.Format("{0}/{1}",
		                                  PlayerProfile.instance.UnlockedCarCount,
		                                  PlayerCarLibrary.instance.Cars.Count);
	}

}
