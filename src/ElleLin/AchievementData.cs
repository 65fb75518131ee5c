/*
 * Serializable saved state of one achievement, versioned for FullSerializer. A new instance starts
 * unclaimed, incomplete and at zero progress, stamped with the synced current time.
 */
using System;
using FullSerializer;

namespace ElleLin
{
    [fsObject("AchievementData_v1", new Type[0])]
	public class AchievementData
	{
        public AchievementData()
        {
            Claimed = false;
            Completed = false;
            Progress = 0f;
            LastReported = TimeSyncService.Instance.Now;
        }

        public double Progress { get; set; }

        public bool Claimed { get; set; }

        public bool Completed { get; set; }

        public DateTime LastReported { get; set; }
	}
}
