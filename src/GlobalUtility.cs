using System;
using System.Text;

/// <summary>
/// Time and text helpers the views and models share.
/// </summary>
public static class GlobalUtility
{
    /// <summary>
    /// The current local time; activity windows are compared with it.
    /// </summary>
    public static DateTime TimeNow
    {
        get { return DateTime.Now; }
    }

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

    /// <summary>
    /// Text sent Base64 encoded in UTF-8 (player names).
    /// </summary>
    public static string DecodeBase64(string source)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(source));
    }

    /// <summary>
    /// The number with thousands separators, e.g. 12345 gives "12,345".
    /// </summary>
    public static string ThousandsNum(int num)
    {
        return num.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
    }
}
