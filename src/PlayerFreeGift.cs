/// <summary>
/// The free donut gift, claimable each time its timer runs out.
/// </summary>
public class PlayerFreeGift : PlayerTimerGift<PlayerFreeGift>
{
}
