using System;

public static partial class GlobalUtility
{
    /// <summary>
    /// Now, in Unix seconds.
    /// </summary>
    public static int GetCurDateTimeToStamp()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// Seconds as a timer text: "04:05", or "1:02:03" from an hour on.
    /// </summary>
    public static string GetShowTime(int seconds)
    {
        var time = TimeSpan.FromSeconds(Math.Max(seconds, 0));
        return time.TotalHours >= 1 ? ((int)time.TotalHours) + time.ToString(@"\:mm\:ss") : time.ToString(@"mm\:ss");
    }
}
