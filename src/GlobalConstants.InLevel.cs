public static partial class GlobalConstants
{
    /// <summary>
    /// The most stars a level gives.
    /// </summary>
    public const int MAX_LEVEL_STAR_COUNT = 3;
}
