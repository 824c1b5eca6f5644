using System;

/// <summary>
/// Time and text helpers the views and models share.
/// </summary>
public static partial class GlobalUtility
{
    /// <summary>
    /// The current local time; activity windows are compared with it.
    /// </summary>
    public static DateTime TimeNow
    {
        get { return DateTime.Now; }
    }
}
