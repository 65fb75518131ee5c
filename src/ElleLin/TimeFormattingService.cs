using System;

namespace ElleLin
{
    /// <summary>
    /// Turns durations into display strings: whole weeks and days first, then hours, minutes and
    /// seconds as hh:mm:ss, e.g. "1w 2d 03:04:05". Negative durations show as zero.
    /// </summary>
    public class TimeFormattingService
    {
        /// <summary>
        /// With ignoreWeeks the days are not folded into weeks, so 9 days show as "9d".
        /// </summary>
        public string FormatTime(TimeSpan time, bool ignoreWeeks)
        {
            if (time < TimeSpan.Zero)
            {
                time = TimeSpan.Zero;
            }

            int days = time.Days;
            int weeks = 0;
            if (!ignoreWeeks)
            {
                weeks = days / 7;
                days = days % 7;
            }

            string result = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
            if (days > 0 || weeks > 0)
            {
                result = days + "d " + result;
            }
            if (weeks > 0)
            {
                result = weeks + "w " + result;
            }
            return result;
        }

        public string FormatTime(float seconds, bool ignoreWeeks)
        {
            return FormatTime(TimeSpan.FromSeconds(Math.Max(0f, seconds)), ignoreWeeks);
        }
    }
}
