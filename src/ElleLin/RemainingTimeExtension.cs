/*
 * Computes the time left on anything with a StartTime and Duration, measured against
 * Time.realtimeSinceStartup and clamped at zero, and reports timeout when none is left.
 */
using Teldator.Config;
using UnityEngine;
using System.Linq;


namespace ElleLin
{
    public static class RemainingTimeExtension
    {
        public static float RemainingTime(this IRemainingTime remainingTime)
        {
            // Example: start 10, duration 30 and now 25 give 15; at now 50 the result is -10,
            // which is clamped to 0.
            return Mathf.Max(0f, remainingTime.StartTime + remainingTime.Duration - Time.realtimeSinceStartup);
        }

        public static bool IsTimeOut(this IRemainingTime remainingTime)
        {
            return remainingTime.RemainingTime() <= 0;
        }
    }
}
