/*
 * Keeps typed values from Soomla's key-value storage in memory and defers writes to storage. A
 * setter updates its typed cache and queues the value's string form, and a coroutine started in
 * Awake writes at most one queued key per frame. Flush writes every queued key at once; it runs on
 * quit, focus change and pause, and before the caches are cleared. Each type has its own cache
 * dictionary, so a key read as an int and then as a string is parsed separately, while all types
 * share one write-back queue. Static methods forward to the singleton instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

public class CachedKeyValueStorage : SingletonMonoBehaviour<CachedKeyValueStorage>
{
    /// <summary>
    /// Raised once at the start of each run of per-frame writes; it fires again only after a frame
    /// finds the queue empty or write-back disabled.
    /// </summary>
    public static event Action OnSave;

    /// <summary>
    /// Throws if the singleton does not exist yet, whereas Purge checks for it first.
    /// </summary>
    public static void ClearCache()
    {
        _instance._ClearCache();
    }

    /// <summary>
    /// Pending writes are flushed and the caches dropped before storage is purged, so no stale
    /// cached value outlives the purge.
    /// </summary>
    public static void Purge()
    {
        if (_instance != null)
        {
            _instance._ClearCache();
        }
        Soomla.KeyValueStorage.Purge();
    }

    public static void Flush()
    {
        _instance._Flush();
    }

    /// <summary>
    /// Disabling pauses only the per-frame coroutine; Flush and the lifecycle flushes still write
    /// queued keys.
    /// </summary>
    public static void SetWriteBack(bool isEnabled)
    {
        _instance._SetWriteBack(isEnabled);
    }

    public static string GetString(string key)
    {
        return _instance._GetString(key);
    }

    public static void SetString(string key, string val)
    {
        _instance._SetString(key, val);
    }

    public static bool GetBool(string key, bool defaultVal = false)
    {
        return _instance._GetBool(key, defaultVal);
    }

    public static void SetBool(string key, bool val)
    {
        _instance._SetBool(key, val);
    }

    public static int GetInt(string key, int defaultVal = 0)
    {
        return _instance._GetInt(key, defaultVal);
    }

    public static void SetInt(string key, int val)
    {
        _instance._SetInt(key, val);
    }

    public static long GetLong(string key, long defaultVal = 0)
    {
        return _instance._GetLong(key, defaultVal);
    }

    public static void SetLong(string key, long val)
    {
        _instance._SetLong(key, val);
    }

    public static float GetFloat(string key, float defaultVal = 0.0f)
    {
        return _instance._GetFloat(key, defaultVal);
    }

    public static void SetFloat(string key, float val)
    {
        _instance._SetFloat(key, val);
    }

    /// <summary>
    /// Per-type read caches. A key missing here is loaded from storage on its first read, and the
    /// result is remembered even when the default was used.
    /// </summary>
    private Dictionary<string, string> _strings = new Dictionary<string, string>();
    private Dictionary<string, bool> _bools = new Dictionary<string, bool>();
    private Dictionary<string, int> _ints = new Dictionary<string, int>();
    private Dictionary<string, long> _longs = new Dictionary<string, long>();
    private Dictionary<string, float> _floats = new Dictionary<string, float>();

    /// <summary>
    /// Keys waiting to be written, in the order they first changed and without duplicates.
    /// _writeBackCache holds the latest string for each key, so several sets of one key before it
    /// is written cost a single write of the newest value.
    /// </summary>
    private List<string> _writeBackQueue = new List<string>();
    private Dictionary<string, string> _writeBackCache = new Dictionary<string, string>();
    private bool _writeBackEnabled = true;
    
    /// <summary>
    /// Soomla core events are initialized first; the write-back coroutine then runs for as long as
    /// this component does.
    /// </summary>
    private void Awake()
    {
        Soomla.CoreEvents.Initialize();
        _ClearCache();
        StartCoroutine(WriteBackJob());
    }

    private void OnApplicationQuit()
    {
        _Flush();
    }

    /// <summary>
    /// The argument is ignored, so both gaining and losing focus flush.
    /// </summary>
    private void OnApplicationFocus(bool focusState)
    {
        _Flush();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        _Flush();
    }
    
    /// <summary>
    /// Each loop pass yields first, so it covers one frame. For example, three keys queued in one
    /// frame reach storage over the next three frames, and OnSave fires once, right after the first
    /// of those writes.
    /// </summary>
    IEnumerator WriteBackJob()
    {
        bool saved = false;
        while (true)
        {
            yield return null;
            if (_writeBackEnabled && _writeBackQueue.Count > 0)
            {
                string key = _writeBackQueue[0];
                _writeBackQueue.RemoveAt(0);
                string val = _writeBackCache[key];
                Soomla.KeyValueStorage.SetValue(key, val);
                if (!saved)
                {
                    if (OnSave != null)
                    {
                        OnSave();
                    }
                    saved = true;
                }
            }
            else
            {
                saved = false;
            }
        }
    }

    /// <summary>
    /// Flushing first means clearing the read caches loses no pending writes.
    /// </summary>
    private void _ClearCache()
    {
        _Flush();
        _strings.Clear();
        _bools.Clear();
        _ints.Clear();
        _longs.Clear();
        _floats.Clear();
    }

    /// <summary>
    /// Writes each queued key synchronously, in queue order, with its latest value.
    /// </summary>
    private void _Flush()
    {
        foreach (var key in _writeBackQueue)
        {
            Soomla.KeyValueStorage.SetValue(key, _writeBackCache[key]);
        }
        _writeBackQueue.Clear();
    }

    private void _SetWriteBack(bool isEnabled)
    {
        _writeBackEnabled = isEnabled;
    }

    /// <summary>
    /// The key enters the queue only once, but its pending string is overwritten, so the last value
    /// set before the write wins.
    /// </summary>
    private void _PushString(string key, string val)
    {
        if (!_writeBackQueue.Contains(key)) _writeBackQueue.Add(key);
        if (_writeBackCache.ContainsKey(key))
        {
            _writeBackCache[key] = val;
        } else {
            _writeBackCache.Add(key, val);
        }
    }

    /// <summary>
    /// Strings have no default: whatever storage returns is cached and returned unchanged.
    /// </summary>
    private string _GetString(string key)
    {
        if (_strings.ContainsKey(key)) return _strings[key];
        string val = Soomla.KeyValueStorage.GetValue(key);
        _strings.Add(key, val);
        return val;
    }

    /// <summary>
    /// A write is queued only when the key is not cached yet or its value differs ordinally. A key
    /// that was never read is therefore always queued, even if storage already holds the same
    /// value.
    /// </summary>
    private void _SetString(string key, string val)
    {
        if (!_strings.ContainsKey(key) || string.CompareOrdinal(_strings[key], val) != 0)
        {
            _PushString(key, val);
            _strings[key] = val;
        }
    }

    private bool _GetBool(string key, bool defaultValue)
    {
        if (_bools.ContainsKey(key)) return _bools[key];
        string storedVal = Soomla.KeyValueStorage.GetValue(key);
        // A null or empty stored value gives the default, which is cached too. Otherwise
        // bool.Parse throws on text that is not a boolean, such as a number written under the same
        // key by SetInt.
        bool val = string.IsNullOrEmpty(storedVal) ? defaultValue : bool.Parse(storedVal);
        _bools.Add(key, val);
        return val;
    }

    private void _SetBool(string key, bool val)
    {
        if (!_bools.ContainsKey(key) || _bools[key] != val)
        {
            // bool.ToString gives "True" or "False", which bool.Parse reads back.
            _PushString(key, val.ToString());
            _bools[key] = val;
        }
    }

    private int _GetInt(string key, int defaultValue = 0)
    {
        if (_ints.ContainsKey(key)) return _ints[key];
        string storedVal = Soomla.KeyValueStorage.GetValue(key);
        // A stored value outside int range, such as one written by SetLong, makes int.Parse throw
        // OverflowException.
        int val = string.IsNullOrEmpty(storedVal) ? defaultValue : int.Parse(storedVal);
        _ints.Add(key, val);
        return val;
    }

    private void _SetInt(string key, int val)
    {
        if (!_ints.ContainsKey(key) || _ints[key] != val)
        {
            _PushString(key, val.ToString());
            _ints[key] = val;
        }
    }

    private long _GetLong(string key, long defaultValue = 0)
    {
        if (_longs.ContainsKey(key)) return _longs[key];
        string storedVal = Soomla.KeyValueStorage.GetValue(key);
        long val = string.IsNullOrEmpty(storedVal) ? defaultValue : long.Parse(storedVal);
        _longs.Add(key, val);
        return val;
    }

    private void _SetLong(string key, long val)
    {
        if (!_longs.ContainsKey(key) || _longs[key] != val)
        {
            _PushString(key, val.ToString());
            _longs[key] = val;
        }
    }

    private float _GetFloat(string key, float defaultValue = 0.0f)
    {
        if (_floats.ContainsKey(key)) return _floats[key];
        string storedVal = Soomla.KeyValueStorage.GetValue(key);
        // Written and read in the invariant culture, so "1.5" reads back as 1.5 whatever the
        // device language.
        float val = string.IsNullOrEmpty(storedVal) ? defaultValue : float.Parse(storedVal, CultureInfo.InvariantCulture);
        _floats.Add(key, val);
        return val;
    }

    private void _SetFloat(string key, float val)
    {
        // The comparison is exact, so any change to the float, however small, queues a write.
        if (!_floats.ContainsKey(key) || _floats[key] != val)
        {
            _PushString(key, val.ToString(CultureInfo.InvariantCulture));
            _floats[key] = val;
        }
    }
}
