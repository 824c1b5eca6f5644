/// <summary>
/// Fixed numbers of the game.
/// </summary>
public static partial class GlobalConstants
{
    /// <summary>
    /// The gem pack sold once, as the first-purchase deal (the gem list draws id 6 as that deal).
    /// </summary>
    public const int FIRST_BUY_DIAMOND_SHOP_ITEM_ID = 6;
}
