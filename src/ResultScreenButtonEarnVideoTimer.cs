/*
 * Shows the wait until the next rewarded video while none is ready, and it cannot be clicked. It
 * asks to switch back to EarnVideo once a video becomes available.
 */
using UnityEngine;

public class ResultScreenButtonEarnVideoTimer : ResultScreenButton
{
    [SerializeField]
    private UILabel timerTxt;

    public override bool isEnable
    {
        get { return !PlayerRewardVideo.instance.isEnableGift; }
    }

    public override bool isClickable
    {
        get { return false; }
    }

    public override ButtonType type
    {
        get { return ButtonType.EarnVideoTimer; }
    }

    void LateUpdate()
    {
        if (!isActive) return;

        // This is checked every frame while the button is shown.
        if (!isEnable)
        {
            NotifyChangeType(ButtonType.EarnVideo);
            return;
        }
        timerTxt.text = string.Format("in {0}", PlayerRewardVideo.instance.ToStringTimer());
    }
}
