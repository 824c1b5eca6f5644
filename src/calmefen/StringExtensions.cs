/// <summary>
/// String parsing used across the game.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// The number in the text, or <paramref name="def"/> when it is none; with trim, spaces around it are dropped first.
    /// </summary>
    public static int ToInt(this string text, int def = 0, bool trim = false)
    {
        if (text != null && trim) {
            text = text.Trim();
        }
        return int.TryParse(text, out int value) ? value : def;
    }
}
