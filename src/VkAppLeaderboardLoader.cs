/*
 * Fetches the app leaderboard through the VK API and turns it into VkUserWithLevel entries with
 * names. Load sets the loading flag and sends an apps.getLeaderboard request. As a coroutine, it
 * then waits frame by frame until the callback clears the flag. The callback stores either the API
 * error message or the parse result, and any parse exception becomes Error. ParseResponse reads
 * count and items, then copies first and last names from the optional profiles list onto entries
 * with the same id. Callers read Error, Count and UserWithLevelList once the coroutine ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calroRix.VkUnityPlugin;
using com.calroRix.VkUnityPlugin.MiniJSON;
using UnityEngine;

public class VkAppLeaderboardLoader
{
    public VkAppLeaderboardLoader()
    {
    }

    public string Error { get; private set; }
    public List<VkUserWithLevel> UserWithLevelList { get; private set; }
    public int Count { get; private set; }

    private bool _isLoading;

    public bool IsLoading
    {
        get { return _isLoading; }
    }

    public IEnumerator Load(VkLeaderBoardType vkLeaderBoardType, bool global)
    {
        _isLoading = true;
        // global becomes 1 or 0 in the query, and extended is always 1.
        string url = string.Format("apps.getLeaderboard?type={0}&global={1}&extended={2}",
            vkLeaderBoardType.ToVkApiString(),
            global ? 1 : 0,
            1);

        var request = new VKRequest
        {
            url = url, CallBackFunction = r =>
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
                // Cleared on every path, failure included, so the wait loop below ends once the
                // callback has run.
                _isLoading = false;
            }
        };

        VkApi.VkApiInstance.Call(request, false);

        // Polled at end of frame; if the callback never runs, this coroutine never finishes.
        while (_isLoading)
            yield return new WaitForEndOfFrame();
    }

    private void ParseResponse(string response)
    {
        Debug.Log("Vk app leaderboard " + response);

        var dictionary = Json.Deserialize(response) as Dictionary<string, object>;
        var responseObj = dictionary["response"] as Dictionary<string, object>;

        // count is stored as the response gives it, not taken from the length of the items list.
        Count = Convert.ToInt32(responseObj["count"]);

        UserWithLevelList = new List<VkUserWithLevel>();

        var itemsList = responseObj["items"] as List<object>;

        foreach (Dictionary<string, object> item in itemsList)
        {
            UserWithLevelList.Add(VkUserWithLevel.Deserialize(item));
        }

        var profilesList = new List<VKUser>();

        if (responseObj.ContainsKey("profiles"))
        {
            var profileItemList = responseObj["profiles"] as List<object>;

            foreach (Dictionary<string, object> item in profileItemList)
            {
                VKUser user = VKUser.Deserialize(item);
                profilesList.Add(user);
            }              

            // Names are matched by id. An entry with no profile keeps the names Deserialize read
            // from its item, or null. A profile with no matching entry is ignored.
            for(int i = 0; i < profilesList.Count; i++)
            {
                var userWithLevel = UserWithLevelList.Find(user => user.Id == profilesList[i].id);
                if (userWithLevel != null)
                {
                    userWithLevel.LastName = profilesList[i].last_name;
                    userWithLevel.FirstName = profilesList[i].first_name;
                }
            }

        }
    }
}
