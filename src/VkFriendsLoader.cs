/*
 * Loads one page of the current user's friends, ordered by name and with the photo_200 field, as
 * VKUser objects. Load sends friends.get, then waits each frame until the callback has stored an
 * error or the parsed page and cleared the flag. ParseResponse fills VkUserList from items and
 * TotalFriendsCount from count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calroRix.VkUnityPlugin;
using com.calroRix.VkUnityPlugin.MiniJSON;
using UnityEngine;

public class VkFriendsLoader
{
    public VkFriendsLoader()
    {
    }

    public List<VKUser> VkUserList { get; private set; }
    public int TotalFriendsCount { get; private set; }
    public string Error { get; private set; }

    private bool _isLoading;

    public bool IsLoading
    {
        get { return _isLoading; }
    }

    public IEnumerator Load(int count, int offset)
    {
        _isLoading = true;
        // count and offset page through the list: count 20 with offset 40 asks for the 41st to
        // 60th friends by name.
        string url = string.Format("friends.get?order=name&count={0}&offset={1}&fields=photo_200", count, offset);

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
                _isLoading = false;
            }
        };

        VkApi.VkApiInstance.Call(request, false);

        while (_isLoading)
            yield return new WaitForEndOfFrame();
    }

    private void ParseResponse(string response)
    {
        // The list is created before parsing, so a parse that fails midway leaves a partial list
        // alongside Error.
        VkUserList = new List<VKUser>();

        var json = Json.Deserialize(response) as Dictionary<string, object>;
        json = json["response"] as Dictionary<string, object>;

        // Taken from the response rather than from this page, so it can be larger than
        // VkUserList.Count.
        TotalFriendsCount = Convert.ToInt32(json["count"]);

        var users = (List<object>)json["items"];
        foreach (object u in users)
        {
            var user = VKUser.Deserialize(u);
            VkUserList.Add(user);
        }
    }
}
