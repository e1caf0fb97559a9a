/// <summary>
/// Shown while PlayerQuestController has a reward ready. A click hands it to FreeGiftScreen as the
/// gift model and opens that screen.
/// </summary>
public class ResultScreenButtonQuestReward : ResultScreenButton
{
    public override ButtonType type
    {
        get { return ButtonType.QuestReward; }
    }

    public override bool isEnable
    {
        get { return PlayerQuestController.instance.isEnableGift; }
    }

    public override void NotificationOnClick()
    {
        FreeGiftScreen.giftModel = PlayerQuestController.instance;
        ScreenController.instance.SelectScreen<FreeGiftScreen>(true);
    }
}
