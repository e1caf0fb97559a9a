/*
 * Connects coroutines to the Android wrapper: InviteFriend and RequestFriend send a command
 * through Wrapper, then yield each frame until vkPluginResponse clears _waitFriendInvite.
 * vkPluginResponse parses a JSON message with action, status and result, sets Error, and calls the
 * stored callback for invite and request actions. Only one callback and one wait flag are held at
 * a time, so a second invite started before the first answer replaces the first callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.calroRix.VkUnityPlugin;
using com.calroRix.VkUnityPlugin.MiniJSON;

/// <summary>
/// Start therefore also runs in the editor, which sets Instance there as well.
/// </summary>
[ExecuteInEditMode]
public class VkManagerComponent : MonoBehaviour, IVkManager
{
    private const string Success = "success";
    public static IVkManager Instance;
    private bool _waitFriendInvite;
    private Action<bool> _onVkFriendInvited;

    public IVKWrapper Wrapper = new VKWrapper();

    public string Error { get; private set; }

    private void Start()
    {
        Instance = this;
    }

    public IEnumerator InviteFriend(string vkUserId, string inviteText, string requestName, string inviteKey, Action<bool> onVkFriendInvited)
    {
        // init runs before every invite and resets the wrapper's static game object name to this
        // component's name.
        Wrapper.init(VkApi.VkSetts.VkAppId, "5.33", "VkManagerComponent");
        _onVkFriendInvited = onVkFriendInvited;
        int vkUserIdParsed = 0;
        // A non-numeric id reports false at once and skips both the send and the wait.
        if (!Int32.TryParse(vkUserId, out vkUserIdParsed))
        {
            if (_onVkFriendInvited != null)
                _onVkFriendInvited(false);

            yield break;
        }

        _waitFriendInvite = true;
        Wrapper.sendInvitation(vkUserIdParsed,
                        inviteText,
                        requestName,
                        inviteKey);
        // Ends only when vkPluginResponse handles an invite_friends or request_to_friends action;
        // other actions leave the loop running.
        while (_waitFriendInvite)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator RequestFriend(string vkUserId, string inviteText, string requestName, string inviteKey, Action<bool> onVkFriendInvited)
    {
        Wrapper.init(VkApi.VkSetts.VkAppId, "5.33", "VkManagerComponent");
        _onVkFriendInvited = onVkFriendInvited;
        int vkUserIdParsed = 0;
        if (!Int32.TryParse(vkUserId, out vkUserIdParsed))
        {
            if (_onVkFriendInvited != null)
                _onVkFriendInvited(false);

            yield break;
        }

        _waitFriendInvite = true;
        Wrapper.sendRequest(vkUserIdParsed,
                        inviteText,
                        requestName,
                        inviteKey);
        while (_waitFriendInvite)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator LogIn(Action<bool> onLogInResult)
    {
        Wrapper.login();
        yield break;
    } 

    public void vkPluginResponse(string jsonMessage)
    {
        Debug.Log("VK Plugin Response: " + jsonMessage);
        // "action", "status" and "result" must all be present as strings; a missing key or a
        // non-object message throws here. Example:
        // {"action":"invite_friends","status":"success","result":""} clears Error, calls the
        // callback with true, and ends the wait loop.
        Dictionary<string, object> response = Json.Deserialize(jsonMessage) as Dictionary<string, object>;

        string action = (string)response["action"];
        string status = (string)response["status"];
        bool isSuccess = status == Success;
        string result = (string)response["result"];

        if (isSuccess)
        {
            Error = null;
        }
        else
        {
            Error = result;
        }

        // "login" and any unlisted action only update Error.
        switch (action)
        {
            case "login":
                break;
            case "invite_friends":
            case "request_to_friends":
                if (_onVkFriendInvited != null)
                    _onVkFriendInvited(isSuccess);

                _waitFriendInvite = false;
                break;
        }
        Debug.Log("VK Plugin action: " + action);
    }
}
