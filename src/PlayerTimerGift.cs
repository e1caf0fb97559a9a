using System;
using UnityEngine;

/// <summary>
/// A donut gift on a real-time (UTC) timer. The end time is kept in the profile store under
/// keyPrefix + "TimerEnd" as UTC ticks (in memory only when saveInPrefs is off). With no end time
/// stored the timer has run out, so a new player can claim at once.
/// </summary>
public abstract class PlayerTimerGift<T> : SingletonMonoBehaviour<T>, IUseTimer, IHaveGift where T : PlayerTimerGift<T>
{
    [SerializeField]
    private int _seconds = 3600;
    [SerializeField]
    private int _donutsGift = 50;
    [SerializeField]
    private bool _saveInPrefs = true;

    private long _endTicks;

    public string keyPrefix
    {
        get { return typeof(T).Name; }
    }

    public int seconds
    {
        get { return _seconds; }
    }

    public bool saveInPrefs
    {
        get { return _saveInPrefs; }
    }

    public int donutsGift
    {
        get { return _donutsGift; }
    }

    public bool showTimerAfterGetGift
    {
        get { return true; }
    }

    private string endKey
    {
        get { return keyPrefix + "TimerEnd"; }
    }

    private long endTicks
    {
        get { return saveInPrefs ? CachedKeyValueStorage.GetLong(endKey) : _endTicks; }
        set
        {
            if (saveInPrefs)
            {
                CachedKeyValueStorage.SetLong(endKey, value);
                CachedKeyValueStorage.Flush();
            }
            else
            {
                _endTicks = value;
            }
        }
    }

    /// <summary>
    /// Never more than seconds, so moving the clock back cannot lengthen the wait.
    /// </summary>
    protected TimeSpan timeLeft
    {
        get
        {
            double left = TimeSpan.FromTicks(endTicks - DateTime.UtcNow.Ticks).TotalSeconds;
            return TimeSpan.FromSeconds(Math.Max(0.0, Math.Min(left, seconds)));
        }
    }

    protected bool isTimerRunOut
    {
        get { return timeLeft <= TimeSpan.Zero; }
    }

    public virtual bool isEnableGift
    {
        get { return isTimerRunOut; }
    }

    /// <summary>
    /// Time left as "hh:mm:ss", seconds rounded up, e.g. 90.2 s gives "00:01:31".
    /// </summary>
    public string ToStringTimer()
    {
        int total = (int)Math.Ceiling(timeLeft.TotalSeconds);
        return string.Format("{0:00}:{1:00}:{2:00}", total / 3600, total / 60 % 60, total % 60);
    }

    public virtual void OnStartTimer()
    {
        endTicks = DateTime.UtcNow.Ticks + TimeSpan.TicksPerSecond * seconds;
    }

    /// <summary>
    /// Adds the gift and restarts the timer; does nothing while the gift is not enabled.
    /// </summary>
    public void Collect()
    {
        if (!isEnableGift)
        {
            return;
        }
        PlayerProfile.instance.ChangeDonuts(donutsGift, true);
        OnStartTimer();
    }
}
