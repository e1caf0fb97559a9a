using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsProvider : RewardedVideoProvider<UnityAdsProvider>
{

    public static string zoneId = string.Empty;
	
#if UNITY_ANDROID
	private static readonly string appId = "YOUR_ANDROID_GAME_ID";
#else
	private static readonly string appId = "YOUR_IOS_GAME_ID";
#endif

	

    public override void WarmUp()
    {
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(appId, false);
        }
    }

    public override bool IsVideoAvailable
    {
        get
        {
            return Advertisement.isInitialized && Advertisement.IsReady(zoneId);
        }
    }

    public override bool ShowVideo(OnRewardedVideoFinished onVideoFinished)
    {
        System.Action<ShowResult> resultCallback = (ShowResult result) =>
        {
            if (onVideoFinished != null)
            {
                if (result == ShowResult.Failed)
                {
                    onVideoFinished(RewardedVideoShowResult.Failed);
                }
                else if (result == ShowResult.Skipped)
                {
                    onVideoFinished(RewardedVideoShowResult.Cancelled);
                }
                else if (result == ShowResult.Finished)
                {
                    onVideoFinished(RewardedVideoShowResult.Succeeded);
                }
            }

            
        };

        ShowOptions showOptions = new ShowOptions { resultCallback = resultCallback };
        Advertisement.Show(zoneId, showOptions);

        return true;
    }
}
