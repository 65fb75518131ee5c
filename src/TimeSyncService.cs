using System;
using UnityEngine;

/// <summary>
/// The game's clock. It takes the time from its time source once (here the machine's clock) and
/// counts on with Time.realtimeSinceStartup, so every reader sees the same steadily running time.
/// </summary>
public class TimeSyncService
{
    private static TimeSyncService _instance;

    private float _realtimeAtSync;

    private float _lastRealtime;

    private DateTime _lastGiven;

    public static TimeSyncService Instance
    {
        get
        {
            // Created on first use, because data objects read the clock in their constructors and
            // field initializers.
            if (_instance == null)
            {
                _instance = new TimeSyncService();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The time the source gave at the last sync.
    /// </summary>
    public DateTime ServerTime { get; private set; }

    public DateTime Now
    {
        get
        {
            // A realtime clock that runs back to zero (a restarted engine) takes the time from the
            // source anew.
            if (Time.realtimeSinceStartup < _lastRealtime)
            {
                sync();
            }
            _lastRealtime = Time.realtimeSinceStartup;
            _lastGiven = ServerTime.AddSeconds(Time.realtimeSinceStartup - _realtimeAtSync);
            return _lastGiven;
        }
    }

    public DateTime Today
    {
        get { return Now.Date; }
    }

    private TimeSyncService()
    {
        sync();
    }

    private void sync()
    {
        // Never back: the time last given stands when it is later than the source's.
        ServerTime = DateTime.Now > _lastGiven ? DateTime.Now : _lastGiven;
        _realtimeAtSync = Time.realtimeSinceStartup;
    }
}
