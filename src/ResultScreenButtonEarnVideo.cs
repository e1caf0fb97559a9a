/*
 * Offers a rewarded video while PlayerRewardVideo has a gift ready. A watched video collects the
 * gift and asks the container to switch to the EarnVideoTimer button.
 */
using UnityEngine;

public class ResultScreenButtonEarnVideo : ResultScreenButton
{
    public override bool isEnable
    {
        get { return PlayerRewardVideo.instance.isEnableGift; }
    }

    public override ButtonType type
    {
        get { return ButtonType.EarnVideo; }
    }


    public override void NotificationOnClick()
    {
        FacebookHelper.AppEvent(FacebookHelper.Event.PressVideo);
        RewardedVideoManager.Show(onShowVideo, true);
    }

    void onShowVideo(bool result)
    {
        // A false result leaves this button in place.
        if (result)
        {
            PlayerRewardVideo.instance.Collect();

            NotifyChangeType(ButtonType.EarnVideoTimer);
        }
    }
}
