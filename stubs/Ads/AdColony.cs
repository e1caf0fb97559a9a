// Stand-in for the AdColony ads SDK: no network and no video; a shown ad reports finished on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdColony
{
    public static bool configured { get; private set; }

    public static Action<bool> OnVideoFinished;

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        configured = true;
        Console.WriteLine("[AdColony] configured " + appId);
    }

    public static bool IsVideoAvailable(string zoneId)
    {
        return configured;
    }

    public static bool ShowVideoAd(string zoneId)
    {
        if (!configured) return false;
        Console.WriteLine("[AdColony] video shown, zone " + zoneId);
        AdStandInPlayer.NextFrame(() => { if (OnVideoFinished != null) OnVideoFinished(true); });
        return true;
    }
}

/// <summary>Runs the ad stand-ins' finish callbacks on the next frame, as an ad ends after the show call returns.</summary>
internal class AdStandInPlayer : MonoBehaviour
{
    static AdStandInPlayer current;
    readonly List<Action> pending = new List<Action>();

    internal static void NextFrame(Action action)
    {
        if (current == null) current = new GameObject("AdStandInPlayer").AddComponent<AdStandInPlayer>();
        current.pending.Add(action);
    }

    void Update()
    {
        var due = pending.ToArray();
        pending.Clear();
        foreach (var action in due) action();
    }
}
