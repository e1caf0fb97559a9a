// Stand-in for the Unity engine (UnityEngine.Social, the platform sign-in API): a local player who signs in at once.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        /// <summary>Stub-only: the name the signed-in player gets.</summary>
        public static string standInUserName = "Player";

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName { get { return authenticated ? standInUserName : ""; } }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null) callback(true);
            }
        }

        static readonly LocalUser user = new LocalUser();
        internal static void Reset() { user.authenticated = false; }

        public static ILocalUser localUser { get { return user; } }

        public static void ShowAchievementsUI() { Console.Out.WriteLine("[Social] achievements UI"); }
        public static void ShowLeaderboardUI() { Console.Out.WriteLine("[Social] leaderboard UI"); }
    }
}
