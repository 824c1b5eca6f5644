/// <summary>
/// Fixed numbers of the game.
/// </summary>
public static partial class GlobalConstants
{
    /// <summary>
    /// From this many unread mails the map's badge shows the number with "+".
    /// </summary>
    public const int MAX_WORLD_MAP_UNREAD_MAIL_COUNT = 99;
}
