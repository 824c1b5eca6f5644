using System;

namespace Alsanor.ThreadSafe
{
    /// <summary>
    /// Wall-clock time, safe to read from any thread.
    /// </summary>
    public static class Time
    {
        public static DateTime UtcNow()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static long EpochTime()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
