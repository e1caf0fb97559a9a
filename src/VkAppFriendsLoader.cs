/*
 * Fetches one page of friends through the VK API method apps.getFriendsList and turns the JSON
 * reply into VKUser objects. Load hands a request to VkApi, then yields once per frame until the
 * request's callback has set Error or the result properties. If the callback never runs, the
 * coroutine never ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.calroRix.VkUnityPlugin;
using com.calroRix.VkUnityPlugin.MiniJSON;

/// <summary>
/// Loads one page of friends for invites or requests; VkUserList, TotalFriendsCount and Error hold
/// the result once the Load coroutine ends.
/// </summary>
public class VkAppFriendsLoader {
    private const string TypeInvite = "invite";
    private const string TypeRequest = "request";

    public List<VKUser> VkUserList { get; private set; }
    public int TotalFriendsCount { get; private set; }
    public string Error { get; private set; }


    public IEnumerator Load(VkRequestType vkRequestType, int count, int offset)
    {
        bool isLoad = true;
        Error = null;
        string url = string.Empty;
        switch (vkRequestType)
        {
            case VkRequestType.Invite:
                // count 20 and offset 40 give
                // "apps.getFriendsList?extended=1&count=20&offset=40&type=invite&fields=photo_100".
                url = string.Format("apps.getFriendsList?extended={0}&count={1}&offset={2}&type={3}&fields=photo_100", 1, count, offset, TypeInvite);
                break;
            case VkRequestType.Request:
                url = string.Format("apps.getFriendsList?extended={0}&count={1}&offset={2}&type={3}&fields=photo_100", 1, count, offset, TypeRequest);
                break;
            default:
                // Because Load is an iterator, this throw happens on the first MoveNext, not when
                // Load is called.
                throw new NotImplementedException("Haven't implementation for " + vkRequestType.ToString());
        }

        var request = new VKRequest
        {
            url = url,
            CallBackFunction = r =>
            {
                if (r.error != null)
                {
                    Error = r.error.error_msg;
                }
                else
                {
                    try
                    {
                        ParseResponse(r.response);
                    }
                    catch (Exception ex)
                    {
                        Error = ex.Message;
                    }
                }
                // Cleared on both the error and the success path, so the wait loop below always
                // stops once the callback runs.
                isLoad = false;
            }
        };
        VkApi.VkApiInstance.Call(request, false);
        while (isLoad)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    private void ParseResponse(string response)
    {
        // Expects {"response":{"count":N,"items":[...]}}. A missing key or a non-object reply
        // throws, and the callback turns that into Error. A failure partway through leaves a
        // partly filled list.
        VkUserList = new List<VKUser>();
        Dictionary<string, object> obj = Json.Deserialize(response) as Dictionary<string, object>;
        obj = obj["response"] as Dictionary<string, object>;

        TotalFriendsCount = Convert.ToInt32(obj["count"]);

        var items = (List<object>)obj["items"];
        foreach (var item in items)
        {
            VKUser user = VKUser.Deserialize(item);
            VkUserList.Add(user);
        }
    }
}
