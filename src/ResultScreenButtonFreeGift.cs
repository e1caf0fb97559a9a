/// <summary>
/// Shown while PlayerFreeGift has a gift ready. A click logs an app event, hands PlayerFreeGift to
/// FreeGiftScreen as its model and opens that screen.
/// </summary>
public class ResultScreenButtonFreeGift : ResultScreenButton
{
    public override ButtonType type
    {
        get { return ButtonType.FreeGiftEnable; }
    }

    public override bool isEnable
    {
        get { return PlayerFreeGift.instance.isEnableGift; }
    }

    public override void NotificationOnClick()
    {
        FacebookHelper.AppEvent(FacebookHelper.Event.PressFreeGift);

        FreeGiftScreen.giftModel = PlayerFreeGift.instance;
        ScreenController.instance.SelectScreen<FreeGiftScreen>(true);
    }
}
