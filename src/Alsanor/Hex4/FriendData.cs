namespace Alsanor.Hex4
{
    /// <summary>
    /// A friend as the server lists them.
    /// </summary>
    public class FriendData
    {
    }
}

/// <summary>
/// One row of a level's rank list.
/// </summary>
public class LevelRankData
{
}
