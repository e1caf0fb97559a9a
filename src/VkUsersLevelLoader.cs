/*
 * Fetches the app levels of several users with secure.getUserLevel and turns them into
 * VkUserWithLevel entries. Send only reads data: it joins the ids into one request and makes sure
 * a secure token exists, loading it once if missing. It then sends the request and waits each
 * frame for the callback. The callback stores the API error or the parsed list, and parse
 * exceptions are kept in Error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calroRix.VkUnityPlugin;
using com.calroRix.VkUnityPlugin.MiniJSON;
using UnityEngine;

public class VkUsersLevelLoader
{
    public VkUsersLevelLoader()
    {

    }

    public string Error { get; private set; }
    public List<VkUserWithLevel> UserWithLevelList { get; private set; }

    public IEnumerator Send(IEnumerable<string> ids)
    {
        bool isLoad = true;

        // Example: ids "1" and "2" give user_ids=1,2, with the client secret added from
        // VkApi.VkSetts.
        string url = string.Format("secure.getUserLevel?user_ids={0}&client_secret={1}",
                        string.Join(",", ids.ToArray()),
                        VkApi.VkSetts.clientSecret
                        );

        if (string.IsNullOrEmpty(VkApi.CurrentToken.secure_token))
        {
            yield return VkApi.VkApiInstance.LoadSecureAccessToken();
            if (string.IsNullOrEmpty(VkApi.CurrentToken.secure_token))
            {
                Error = "can't load secure token";
                yield break;
            }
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
                isLoad = false;
            }
        };

        VkApi.VkApiInstance.Call(request, true);

        while (isLoad)
            yield return new WaitForEndOfFrame();
    }

    private void ParseResponse(string response)
    {
        var dictionary = Json.Deserialize(response) as Dictionary<string, object>;
        // The response is a bare list. Each element must be a dictionary, or the foreach cast
        // throws and the message lands in Error.
        var userWithLevelList = dictionary["response"] as List<object>;

        UserWithLevelList = new List<VkUserWithLevel>();

        foreach (Dictionary<string, object> userWithLevel in userWithLevelList)
        {
            // Deserialize falls back to user_id when an element has no id.
            UserWithLevelList.Add(VkUserWithLevel.Deserialize(userWithLevel));
        }
    }
}
