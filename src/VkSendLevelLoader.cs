/*
 * Reports a user's level as app activity 1 through secure.addAppEvent. Send builds the request and
 * makes sure a secure token exists, loading it once if missing. It then sends the request and
 * waits each frame for the callback. The callback sets Error on an API error, a parse exception or
 * a reply other than 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calroRix.VkUnityPlugin;
using com.calroRix.VkUnityPlugin.MiniJSON;
using UnityEngine;

public class VkSendLevelLoader
{
    public VkSendLevelLoader()
    {

    }

    public string Error { get; private set; }

    public IEnumerator Send(string userId, int level)
    {
        bool isLoad = true;

        // The placeholders follow argument order, not text order: userId "42" and level 7 give
        // user_id=42&activity_id=1&value=7&client_secret= followed by the configured secret.
        string url = string.Format("secure.addAppEvent?user_id={3}&activity_id={0}&value={1}&client_secret={2}",
                        1,
                        level,
                        VkApi.VkSetts.clientSecret,
                        userId
                        );

        // If the token is missing and cannot be loaded, the request is never sent and Error says
        // why.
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

        // Ends only after the callback has run; on a fresh instance, success shows as a null
        // Error.
        while (isLoad)
            yield return new WaitForEndOfFrame();
    }

    private void ParseResponse(string response)
    {
        var json = Json.Deserialize(response) as Dictionary<string, object>;
        var value = json["response"];
        if (Convert.ToInt32(value) != 1)
            Error = "Unknow error";
    }
}
