namespace Alsanor.Hex4
{
    /// <summary>
    /// The player's record of one level: its number, its last score and stars (score 0: never cleared).
    /// </summary>
    public class LevelData
    {
        public int levelNum;
        public int score;
        public int star;
    }
}
