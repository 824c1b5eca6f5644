using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// A friend as the server lists them.
    /// </summary>
    public class FriendData
    {
        public string uid;
        public string name;
        public Sprite head;
        public int stars;
        /// <summary>
        /// The number of main levels the friend has a record for.
        /// </summary>
        public int level;
    }
}

/// <summary>
/// One row of a level's rank list.
/// </summary>
public class LevelRankData
{
    public string avatar;
    /// <summary>
    /// Base64 encoded, as the server sends it.
    /// </summary>
    public string name;
    public int score;
}
