/*
 * Switches to the leaderboard screen when NGUI sends this object's collider a click.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class LeaderBoardButton : MonoBehaviour {

	private void OnClick() {
		ScreenController.instance.SelectScreen< LeaderBoardScreen >();
	}

}
