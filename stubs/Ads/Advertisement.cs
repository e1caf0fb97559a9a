// Stand-in for Unity Ads (UnityEngine.Advertisements): no network and no video; a shown ad reports Finished on the next frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string appId, bool testMode)
        {
            isInitialized = true;
            Console.WriteLine("[UnityAds] initialized " + appId);
        }

        public static bool IsReady(string zoneId)
        {
            return isInitialized;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            Console.WriteLine("[UnityAds] video shown, zone " + zoneId);
            var callback = options == null ? null : options.resultCallback;
            if (callback == null) return;
            // Finished once initialized, else Failed; never Skipped, which real Unity Ads reports
            // when the player skips a video.
            var result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
            AdStandInPlayer.NextFrame(() => callback(result));
        }
    }
}
