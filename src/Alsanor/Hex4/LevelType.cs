namespace Alsanor.Hex4
{
    /// <summary>
    /// Level numbers: main levels from 1, event levels from EVENT_BASE_LEVEL, treasure levels from
    /// TREASURE_BASE_LEVEL.
    /// </summary>
    public static class LevelType
    {
        public const int EVENT_BASE_LEVEL = 1001;
        /// <summary>
        /// The first level of the second event map.
        /// </summary>
        public const int EVENT_BASE_LEVEL_2 = 1501;
        public const int TREASURE_BASE_LEVEL = 2001;

        public enum TypeID { Normal, Mini, Activity, Treasure }

        public static TypeID GetLevelType(int level)
        {
            return IsTreasureLevel(level) ? TypeID.Treasure : IsEventLevel(level) ? TypeID.Activity : TypeID.Normal;
        }

        public static bool IsEventLevel(int levelID)
        {
            return levelID >= EVENT_BASE_LEVEL && levelID < TREASURE_BASE_LEVEL;
        }

        public static bool IsTreasureLevel(int levelID)
        {
            return levelID >= TREASURE_BASE_LEVEL;
        }
    }
}
