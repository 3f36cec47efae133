/*
 * Converts between Unix seconds and DateTime through a UTC epoch: reading yields local time, and
 * writing converts to UTC first and truncates fractional seconds.
 */
using System;

namespace Common.Concrete
{
    /// <summary>
    /// Unix timestamps (seconds, UTC) and local times.
    /// </summary>
    public static class TimeHelper
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime GetFromTimestamp(long timestamp)
        {
            return Epoch.AddSeconds(timestamp).ToLocalTime();
        }

        public static long GetTimestamp(DateTime dateTime)
        {
            return (long) (dateTime.ToUniversalTime() - Epoch).TotalSeconds;
        }

        public static TimeSpan GetDifference(DateTime from, DateTime to)
        {
            // Positive when from is later, e.g. 10:05 minus 10:00 gives five minutes.
            return from - to;
        }
    }
}
