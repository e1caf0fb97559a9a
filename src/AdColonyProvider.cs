/*
 * Adapts the AdColony SDK to the rewarded-video provider contract for a single zone. WarmUp hooks
 * the SDK's finish event and configures the SDK. ShowVideo stores the caller's callback before
 * asking the SDK to play. The finish handler later turns the SDK's shown flag into a show result
 * for that stored callback.
 */
using UnityEngine;
using System;

public class AdColonyProvider : RewardedVideoProvider<AdColonyProvider>
{

    private const string VERSION = "1.0";
    private const string APP_ID = "YOUR_ADCOLONY_APP_ID";
    private const string ZONE_ID1 = "YOUR_ADCOLONY_ZONE_ID";

    public static event Action<bool> OnShowed;

    private OnRewardedVideoFinished _onVideoFinished;

    public override void WarmUp()
    {
        // Hooking the event and configuring happen together and only while the SDK is
        // unconfigured, so repeated WarmUp calls add no second handler.
        if (!AdColony.configured)
        {
            AdColony.OnVideoFinished += OnVideoFinishedInternal;
            AdColony.Configure(VERSION, APP_ID, ZONE_ID1);
        }
    }

    public override bool IsVideoAvailable
    {
        get
        {
            return AdColony.configured && AdColony.IsVideoAvailable(ZONE_ID1);
        }
    }

    public override bool ShowVideo(OnRewardedVideoFinished onVideoFinished)
    {
        bool result = false;
        try
        {
            _onVideoFinished = onVideoFinished;
            result = AdColony.ShowVideoAd(ZONE_ID1);
        }
        catch (Exception e)
        {
            Debug.LogError("AdColony. " + e.Message);
            _onVideoFinished(RewardedVideoShowResult.Failed);
        }
        return result;
    }

    private void OnVideoFinishedInternal(bool adWasShown)
    {
        if (_onVideoFinished != null)
        {
            // True maps to Succeeded and false to Failed, so this handler never reports Cancelled.
            _onVideoFinished(adWasShown ? RewardedVideoShowResult.Succeeded : RewardedVideoShowResult.Failed);
        }
    }
}
