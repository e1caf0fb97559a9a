/// <summary>
/// The reward for watching a video, offered again when its timer runs out.
/// </summary>
public class PlayerRewardVideo : PlayerTimerGift<PlayerRewardVideo>
{
}
