using System.Collections;
using System.Collections.Generic;
using com.calroRix.VkUnityPlugin;
using UnityEngine;

/// <summary>
/// The player's saved state, read from and written to CachedKeyValueStorage, which must be enabled
/// first. Every car starts locked; a first launch is one with no selected car.
/// </summary>
public class PlayerProfile : SingletonMonoBehaviour<PlayerProfile>
{
    private const string DonutsKey = "Donuts";
    private const string TopScoreKey = "TopScore";
    private const string SelectedCarKey = "SelectedCar";
    private const string LastUnlockedCarKey = "LastUnlockedCar";
    private const string CarUnlockedKeyPrefix = "CarUnlocked_";
    private const string SoundKey = "Sound";
    private const string MusicKey = "Music";

    public int Donuts
    {
        get { return CachedKeyValueStorage.GetInt(DonutsKey); }
    }

    /// <summary>
    /// The count never goes below zero. With save set the store is written at once.
    /// </summary>
    public void ChangeDonuts(int delta, bool save)
    {
        CachedKeyValueStorage.SetInt(DonutsKey, Mathf.Max(0, Donuts + delta));
        Save(save);
    }

    public int TopScore
    {
        get { return CachedKeyValueStorage.GetInt(TopScoreKey); }
        set
        {
            CachedKeyValueStorage.SetInt(TopScoreKey, value);
            Save(true);
        }
    }

    /// <summary>
    /// Null until a car has been chosen.
    /// </summary>
    public string SelectedCar
    {
        get { return NullIfEmpty(CachedKeyValueStorage.GetString(SelectedCarKey)); }
    }

    /// <summary>
    /// Locked or unknown cars are not selected.
    /// </summary>
    public void SelectCar(string carName, bool save)
    {
        if (string.IsNullOrEmpty(carName) || IsCarLocked(carName))
        {
            Debug.LogWarning("PlayerProfile can't select locked car " + carName);
            return;
        }
        CachedKeyValueStorage.SetString(SelectedCarKey, carName);
        Save(save);
    }

    public bool IsCarLocked(string carName)
    {
        return !CachedKeyValueStorage.GetBool(CarUnlockedKeyPrefix + carName);
    }

    public int UnlockedCarCount
    {
        get { return carNames.FindAll(a => !IsCarLocked(a)).Count; }
    }

    public bool ExistLockedCar
    {
        get { return carNames.Exists(IsCarLocked); }
    }

    public List<string> LockedCars
    {
        get { return carNames.FindAll(IsCarLocked); }
    }

    public string LastUnlockedCar
    {
        get { return NullIfEmpty(CachedKeyValueStorage.GetString(LastUnlockedCarKey)); }
    }

    public void SelectLastUnlockedCar(bool save)
    {
        if (LastUnlockedCar != null)
        {
            SelectCar(LastUnlockedCar, save);
        }
    }

    /// <summary>
    /// With recordOnServer the new number of unlocked cars is sent to VK as the player's level
    /// (only when logged in).
    /// </summary>
    public void UnlockCar(string carName, bool recordOnServer)
    {
        CachedKeyValueStorage.SetBool(CarUnlockedKeyPrefix + carName, true);
        CachedKeyValueStorage.SetString(LastUnlockedCarKey, carName);
        Save(true);
        if (recordOnServer)
        {
            StartCoroutine(SendLevel(UnlockedCarCount));
        }
    }

    public bool Sound
    {
        get { return CachedKeyValueStorage.GetBool(SoundKey, true); }
        set { CachedKeyValueStorage.SetBool(SoundKey, value); }
    }

    public bool Music
    {
        get { return CachedKeyValueStorage.GetBool(MusicKey, true); }
        set { CachedKeyValueStorage.SetBool(MusicKey, value); }
    }

    private List<string> carNames
    {
        get { return PlayerCarLibrary.instance.Cars.ConvertAll(a => a.name); }
    }

    private static void Save(bool save)
    {
        if (save)
        {
            CachedKeyValueStorage.Flush();
        }
    }

    private static string NullIfEmpty(string value)
    {
        return string.IsNullOrEmpty(value) ? null : value;
    }

    private IEnumerator SendLevel(int level)
    {
        if (!VkApi.VkApiInstance.IsUserLoggedIn)
        {
            yield break;
        }
        VkUsersLoader userLoader = new VkUsersLoader();
        yield return userLoader.Load(null);
        if (!string.IsNullOrEmpty(userLoader.Error) || userLoader.VkUserList == null || userLoader.VkUserList.Count == 0)
        {
            yield break;
        }
        VkSendLevelLoader loader = new VkSendLevelLoader();
        yield return loader.Send(userLoader.VkUserList[0].id.ToString(), level);
        if (!string.IsNullOrEmpty(loader.Error))
        {
            Debug.LogWarning("Send level failed: " + loader.Error);
        }
    }
}
