namespace Alsanor.Hex4
{
    /// <summary>
    /// The player's record of one level.
    /// </summary>
    public class LevelData
    {
        public int score;
        public int star;
    }
}
