/*
 * Loads VK group details, with the photo_200 field, for a list of group ids. Load joins the ids
 * with commas into one groups.getById request. It then waits each frame until the callback has
 * stored an error or the parsed list and cleared the flag. ParseResponse reads the response as a
 * plain list of groups and hands each item to VKGroup.Deserialise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calroRix.VkUnityPlugin;
using com.calroRix.VkUnityPlugin.MiniJSON;
using UnityEngine;

public class VkGroupsInfoLoader
{
    public VkGroupsInfoLoader()
    {
    }

    public List<VKGroup> VkGroupList { get; private set; }
    public string Error { get; private set; }
    /// <summary>
    /// Starts true, so IsLoading reads true before Load has ever run.
    /// </summary>
    bool isLoading = true;

    public bool IsLoading
    {
        get { return isLoading; }
    }

    public IEnumerator Load(IEnumerable<string> ids)
    {
        isLoading = true;
        // Example: ids "1" and "22" give group_ids=1,22.
        string url = string.Format("groups.getById?group_ids={0}&fields=photo_200", string.Join(",", ids.ToArray()));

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
                isLoading = false;
            }
        };

        VkApi.VkApiInstance.Call(request, false);

        while (isLoading)
            yield return new WaitForEndOfFrame();
    }

    private void ParseResponse(string response)
    {
        VkGroupList = new List<VKGroup>();

        var json = Json.Deserialize(response) as Dictionary<string, object>;

        // Here the response value is itself the list, with no count or items wrapper. Any other
        // shape makes this cast throw, and the message ends up in Error.
        var groups = (List<object>)json["response"];
        foreach (object item in groups)
        {
            var group = VKGroup.Deserialise(item);
            VkGroupList.Add(group);
        }
    }
}
