using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Logs the game's analytics events. The SDK is initialized on the first event; events logged
/// before it reports ready are kept and sent, in order, with the first event after that.
/// </summary>
public static class FacebookHelper
{
    public enum Event
    {
        ShowScreen,
        PressVideo,
        PressRateUs,
        PressWinPrize,
        PressFreeGift,
        InviteFriend,
        ChangeCar,
        BuyCar
    }

    public enum EventParameter
    {
        ScreenName,
        SocialName,
        InviteSuccess,
        CarName
    }

    private static bool _initRequested;
    private static bool _activated;
    private static readonly List<Action> _pending = new List<Action>();

    public static void AppEvent(Event appEvent, float? valueToSum = null, Dictionary<EventParameter, object> datamanager = null)
    {
        string eventName = appEvent.ToString();
        Dictionary<string, object> parameters = null;
        if (datamanager != null)
        {
            parameters = new Dictionary<string, object>();
            foreach (var pair in datamanager)
            {
                parameters[pair.Key.ToString()] = pair.Value;
            }
        }
        _pending.Add(() => FB.LogAppEvent(eventName, valueToSum, parameters));

        if (!FB.IsInitialized && !_initRequested)
        {
            _initRequested = true;
            FB.Init();
        }
        if (!FB.IsInitialized)
        {
            return;
        }
        if (!_activated)
        {
            _activated = true;
            FB.ActivateApp();
        }
        var events = _pending.ToArray();
        _pending.Clear();
        foreach (var send in events)
        {
            send();
        }
    }
}
