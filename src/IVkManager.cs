/*
 * VK operations written as coroutines: each returns an IEnumerator to run and reports success as a
 * bool through its callback, and Error exposes a message.
 */
using System;
using System.Collections;

public interface IVkManager
{
	IEnumerator LogIn(Action<bool> onLoginResult);

	IEnumerator InviteFriend(string vkUserId, string inviteText, string requestName, string inviteKey, Action<bool> onFriendInvitedAction);

	IEnumerator RequestFriend(string vkUserId, string inviteText, string requestName, string inviteKey, Action<bool> onVkFriendInvited);

	string Error { get; }
}
