/// <summary>
/// Enabled only when the player has enough donuts and a locked car remains. A click logs an app
/// event and opens SlotMachineScreen.
/// </summary>
public class ResultScreenButtonWinPrize : ResultScreenButton
{
    public override bool isEnable
    {
        get { return PlayerPrize.isEnoughDonuts && PlayerProfile.instance.ExistLockedCar; }
    }

    public override ButtonType type
    {
        get { return ButtonType.WinPrize; }
    }

    public override void NotificationOnClick()
    {
        FacebookHelper.AppEvent(FacebookHelper.Event.PressWinPrize);
        ScreenController.instance.SelectScreen<SlotMachineScreen>(true);
    }
}
