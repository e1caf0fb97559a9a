/*
 * Shows how many donuts are still needed while there are not enough, and it cannot be clicked. It
 * asks to switch to WinPrize once enough donuts are collected.
 */
using UnityEngine;

public class ResultScreenButtonWinPrizeDonutCount : ResultScreenButton
{
    [SerializeField]
    private UILabel donutsTxt;

    public override bool isEnable
    {
        get { return !PlayerPrize.isEnoughDonuts; }
    }

    public override ButtonType type
    {
        get { return ButtonType.WinPrizeDonutCount; }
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
            NotifyChangeType(ButtonType.WinPrize);
            return;
        }
        donutsTxt.text = PlayerPrize.donutsNeededForPrize.ToString();
    }
}
