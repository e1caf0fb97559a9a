/*
 * Loads VK user profiles, with the photo_200 field, as VKUser objects. Load builds a users.get
 * request, adding user_ids only when ids are given. It sends the request and waits each frame
 * until the callback has stored an error or the parsed list. ParseResponse reads the response as a
 * plain list of users.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calroRix.VkUnityPlugin;
using com.calroRix.VkUnityPlugin.MiniJSON;
using UnityEngine;

public class VkUsersLoader
{
    public VkUsersLoader()
    {

    }

    public List<VKUser> VkUserList { get; private set; }
    public string Error { get; private set; }

    public IEnumerator Load(IEnumerable<string> ids = null)
    {
        bool isLoad = true;
        string url = string.Empty;

        // With null ids no user_ids parameter is sent, and users.get answers that with the current
        // user. An empty sequence instead sends an empty user_ids.
        if (ids == null)
            url = string.Format("users.get?fields=photo_200");
        else
            url = string.Format("users.get?user_ids={0}&fields=photo_200", string.Join(",", ids.ToArray()));

        var request = new VKRequest
        {
            url = url,
            CallBackFunction = r =>
            {
                if (r.error != null)
                {
                    Error = r.error.error_msg;
                    // API errors are also logged, while parse errors are only stored in Error.
                    Debug.Log("Vk user loading error " + r.error.error_msg);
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
                isLoad = false;
            }
        };

        VkApi.VkApiInstance.Call(request, false);

        while (isLoad)
            yield return new WaitForEndOfFrame();
    }

    private void ParseResponse(string response)
    {
        // The list is created before parsing, so a failed parse can leave a partial list alongside
        // Error.
        VkUserList = new List<VKUser>();

        var json = Json.Deserialize(response) as Dictionary<string, object>;

        var users = (List<object>)json["response"];
        foreach (object u in users)
        {
            var user = VKUser.Deserialize(u);
            VkUserList.Add(user);
        }
    }
}
