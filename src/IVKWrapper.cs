/*
 * Declares the VK calls the game uses: init with app id, version and game object id, then login,
 * posting, group membership, paged friend lists, user lookup, invitations and requests. Only
 * isLoggedIn returns data.
 */
using System.Collections.Generic;

public interface IVKWrapper
{
	void init(int appID, string vkVersion, string gameObjID);

	void login();

	bool isLoggedIn();

	void post(string content, int groupID, int imageID, string url);

	void joinGroup(int groupID);

	void leave(int groupID);

	void getGroups(List<int> groupIds);

	void logout();

	void getAppFriends(int count, int offset);

	void getAvailableFriends(int count, int offset);

	void getUser();

	void sendInvitation(int userId, string inviteText, string requestName, string inviteKey);

	void sendRequest(int userId, string requestText, string requestName, string requestKey);
}
