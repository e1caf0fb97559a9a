/*
 * Shows the wait until the next free gift while none is ready, and it cannot be clicked. It asks
 * to switch to FreeGiftEnable once a gift is ready.
 */
using UnityEngine;

public class ResultScreenFreeGiftTimer : ResultScreenButton
{
    [SerializeField]
    private UILabel timerTxt;

    public override bool isEnable
    {
        get { return !PlayerFreeGift.instance.isEnableGift; }
    }

    public override ButtonType type
    {
        get { return ButtonType.FreeGiftTimer; }
    }

    public override bool isClickable
    {
        get { return false; }
    }

    void LateUpdate()
    {
        if (!isActive) return;

        // This is checked every frame while the button is shown.
        if (!isEnable)
        {
            NotifyChangeType( ButtonType.FreeGiftEnable );
            return;
        }

        timerTxt.text = string.Format("in {0}", PlayerFreeGift.instance.ToStringTimer());
    }
}
