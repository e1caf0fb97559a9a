// Stand-in for the VK Unity plugin (a social network's sign-in and API): login state and API calls answered by VkStandIn.
using System;
using System.Collections;

namespace com.calroRix.VkUnityPlugin
{
    public class VkApi
    {
        public static readonly VkApi VkApiInstance = new VkApi();
        public static VkSettings VkSetts = new VkSettings();
        public static VkToken CurrentToken = new VkToken();

        static VkApi()
        {
            VkStandIn.RegisterNative();
        }

        public event Action LoggedIn;
        public event Action LoggedOut;

        public bool IsUserLoggedIn { get; internal set; }

        /// <summary>Signs the stand-in's player in (raising LoggedIn); without a player set it stays logged out,
        /// as when the user closes the sign-in page.</summary>
        public void Login()
        {
            if (!VkStandIn.HasPlayer)
            {
                UnityEngine.Debug.Log("[VK] login cancelled: no account");
                return;
            }
            IsUserLoggedIn = true;
            UnityEngine.Debug.Log("[VK] logged in as " + VkStandIn.PlayerId);
            if (LoggedIn != null) LoggedIn();
        }

        public void Logout()
        {
            IsUserLoggedIn = false;
            CurrentToken.secure_token = null;
            UnityEngine.Debug.Log("[VK] logged out");
            if (LoggedOut != null) LoggedOut();
        }

        /// <summary>Answers at once: sets response (the whole JSON body) or error, then runs CallBackFunction.</summary>
        public void Call(VKRequest request, bool secure)
        {
            string error;
            request.response = VkStandIn.Answer(request.url, secure, out error);
            request.error = error == null ? null : new VKError { error_msg = error };
            if (request.CallBackFunction != null) request.CallBackFunction(request);
        }

        /// <summary>Takes a frame, then gives a secure token while the player is logged in.</summary>
        public IEnumerator LoadSecureAccessToken()
        {
            yield return null;
            CurrentToken.secure_token = IsUserLoggedIn ? "secure-token-" + VkSetts.VkAppId : null;
        }
    }

    public class VkSettings
    {
        public int VkAppId;
        public string clientSecret = "";
    }

    public class VkToken
    {
        public string secure_token;
    }
}
