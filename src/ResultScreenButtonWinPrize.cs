/// <summary>
/// Opens the slot machine.
/// </summary>
public class ResultScreenButtonWinPrize : ResultScreenButton
{
    public override bool isEnable
    {
        // Needs enough donuts and at least one locked car.
        get { return PlayerPrize.isEnoughDonuts && SingletonMonoBehaviour<PlayerProfile>.instance.ExistLockedCar; }
    }

    public override ButtonType type
    {
        get { return ButtonType.WinPrize; }
    }

    public override void NotificationOnClick()
    {
        FacebookHelper.AppEvent(FacebookHelper.Event.PressWinPrize);
        SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<SlotMachineScreen>(true);
    }
}
