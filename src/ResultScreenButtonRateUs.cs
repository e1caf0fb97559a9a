/*
 * Offers rating the app while PlayerRateUs allows it. A click logs an app event, opens a store URL
 * built from the bundle identifier and marks the app as rated.
 */
using UnityEngine;

public class ResultScreenButtonRateUs : ResultScreenButton
{
    public override bool isEnable
    {
        get { return PlayerRateUs.instance.isEnable; }
    }

    public override ButtonType type
    {
        get { return ButtonType.RateUs; }
    }

    public override void NotificationOnClick()
    {
        FacebookHelper.AppEvent(FacebookHelper.Event.PressRateUs);

        if (Application.isEditor)
        {
            UnityEngine.Debug.LogError("RateUs is not implemented in editor");
        }
        Application.OpenURL(string.Format("market://details?id={0}", Application.bundleIdentifier));
        PlayerRateUs.instance.isRated = true;
    }
}
