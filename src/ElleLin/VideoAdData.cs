using FullSerializer;
using System;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Video ads watched from today's pool, and when the last ad was watched and the pool last
    /// refilled.
    /// </summary>
    [fsObject("VideoAdData_v1")]
    public class VideoAdData
    {
        [SerializeField]
        public int AdsWatchedFromPool { get; set; }
        [SerializeField]
        public DateTime LastAdWatchedDateTime { get; set; }
        [SerializeField]
        public DateTime LastPoolReset { get; set; }

        public VideoAdData()
        {
            AdsWatchedFromPool = 0;
            LastAdWatchedDateTime = DateTime.MinValue;
            LastPoolReset = TimeSyncService.Instance.Now;
        }
    }
}
