namespace Alsanor.Hex4
{
    /// <summary>
    /// A player's record of one level, as the server keeps it.
    /// </summary>
    public class LevelData
    {
        public int star;
    }
}
