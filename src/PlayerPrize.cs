using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The slot machine prize: a random locked car for a fixed number of donuts.
/// </summary>
public static class PlayerPrize
{
    public const int PrizePrice = 500;

    public static bool isEnoughDonuts
    {
        get { return PlayerProfile.instance.Donuts >= PrizePrice; }
    }

    /// <summary>
    /// Donuts still missing for the prize, 0 when there are enough.
    /// </summary>
    public static int donutsNeededForPrize
    {
        get { return Mathf.Max(0, PrizePrice - PlayerProfile.instance.Donuts); }
    }

    /// <summary>
    /// Spends the price and unlocks a random locked car; returns its name, or null (nothing spent)
    /// without enough donuts or with every car unlocked.
    /// </summary>
    public static string OpenCarForDonuts()
    {
        PlayerProfile profile = PlayerProfile.instance;
        List<string> lockedCars = profile.LockedCars;
        if (!isEnoughDonuts || lockedCars.Count == 0)
        {
            return null;
        }
        string carName = lockedCars[Random.Range(0, lockedCars.Count)];
        profile.ChangeDonuts(-PrizePrice, true);
        profile.UnlockCar(carName, recordOnServer: true);
        return carName;
    }
}
