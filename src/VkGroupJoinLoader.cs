/*
 * Asks the VK API to join the current user to one group and reports whether that succeeded. Join
 * sends groups.join with the given id and waits each frame until the callback clears the flag. The
 * callback stores the API error message or parses the reply, and parse exceptions are kept in
 * Error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calroRix.VkUnityPlugin;
using com.calroRix.VkUnityPlugin.MiniJSON;
using UnityEngine;

public class VkGroupJoinLoader
{
    public VkGroupJoinLoader()
    {
    }

    public string Error { get; private set; }
    public bool Success { get; private set; }
    /// <summary>
    /// Starts false and is set true by Join until its callback runs.
    /// </summary>
    private bool _isLoading;

    public bool IsLoading
    {
        get { return _isLoading; }
    }

    public IEnumerator Join(string groupId)
    {
        _isLoading = true;
        string url = string.Format("groups.join?group_id={0}", groupId);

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
        var json = Json.Deserialize(response) as Dictionary<string, object>;
        // Only a reply of exactly 1 counts as success, and any other number leaves Success false.
        // On an API error, Success is not changed at all.
        Success = 1 == Convert.ToInt32(json["response"]);
    }
}
