using System;

public static partial class GlobalUtility
{
    /// <summary>
    /// The current time in seconds since 1970 (UTC).
    /// </summary>
    public static int GetCurDateTimeToStamp()
    {
        return (int)Alsanor.ThreadSafe.Time.EpochTime();
    }

    /// <summary>
    /// Seconds as a timer: "mm:ss", with hours in front from one hour on.
    /// </summary>
    public static string GetShowTime(int seconds)
    {
        var time = TimeSpan.FromSeconds(Math.Max(seconds, 0));
        return time.TotalHours >= 1 ? string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds)
            : string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
    }
}
