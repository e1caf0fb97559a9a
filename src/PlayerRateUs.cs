/// <summary>
/// Offers rating the game until the player has been sent to the store once; the flag is kept in
/// the profile store under "RateUsDone".
/// </summary>
public class PlayerRateUs : SingletonMonoBehaviour<PlayerRateUs>
{
    private const string RatedKey = "RateUsDone";

    public bool isEnable
    {
        get { return !isRated; }
    }

    public bool isRated
    {
        get { return CachedKeyValueStorage.GetBool(RatedKey); }
        set
        {
            CachedKeyValueStorage.SetBool(RatedKey, value);
            CachedKeyValueStorage.Flush();
        }
    }
}
