using System;
using System.Text;

public static partial class GlobalUtility
{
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
