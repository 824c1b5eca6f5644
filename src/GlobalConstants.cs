/// <summary>
/// Fixed numbers of the game.
/// </summary>
public static class GlobalConstants
{
    /// <summary>
    /// From this many unread mails the map's badge shows the number with "+".
    /// </summary>
    public const int MAX_WORLD_MAP_UNREAD_MAIL_COUNT = 99;

    /// <summary>
    /// The gem pack sold once, as the first-purchase deal (the gem list draws id 6 as that deal).
    /// </summary>
    public const int FIRST_BUY_DIAMOND_SHOP_ITEM_ID = 6;

    /// <summary>
    /// The most stars a level gives.
    /// </summary>
    public const int MAX_LEVEL_STAR_COUNT = 3;
}
