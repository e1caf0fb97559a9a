using System;
using UnityEngine;

/// <summary>
/// Google Play sign-in, achievements and leaderboards through Unity's Social API. The UIs sign the
/// player in first when needed and open only if that succeeds.
/// </summary>
public class SocialHelper : SingletonMonoBehaviour<SocialHelper>
{
	public bool isSignIn {
		get { return Social.localUser.authenticated; }
	}

	/// <summary>
	/// Empty until the player has signed in.
	/// </summary>
	public string userName {
		get { return isSignIn ? Social.localUser.userName : string.Empty; }
	}

	public void SignIn ( Action<bool> onResult ) {
		Social.localUser.Authenticate(success => {
			Debug.Log("Google Play sign in: " + (success ? "success" : "failed"));
			if (onResult != null)
				onResult(success);
		});
	}

	public void ShowAchievementsUI () {
		RunSignedIn(() => Social.ShowAchievementsUI());
	}

	public void ShowLeaderboardUI ( string leaderboardId ) {
		RunSignedIn(() => {
			Debug.Log("Google Play leaderboard: " + leaderboardId);
			Social.ShowLeaderboardUI();
		});
	}

	private void RunSignedIn ( Action action ) {
		if (isSignIn) {
			action();
			return;
		}
		SignIn(success => {
			if (success)
				action();
		});
	}
}
