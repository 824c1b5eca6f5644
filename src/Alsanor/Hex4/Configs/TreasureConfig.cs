using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The treasure levels of the "treasure" config and the normal level that unlocks each.
    /// </summary>
    public class TreasureConfig : IUpdateable
    {
        private static readonly TreasureConfig _instance = new TreasureConfig();

        /// <summary>
        /// Treasure level id to the id of the level that unlocks it.
        /// </summary>
        private readonly Dictionary<int, int> _unlockLevelIDs = new Dictionary<int, int>();

        public static TreasureConfig GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// The level that unlocks the treasure level, or 0 for a level that is not a treasure
        /// level of the config.
        /// </summary>
        public static int GetUnlockLevelID(int levelID)
        {
            int unlockLevelID = 0;
            _instance._unlockLevelIDs.TryGetValue(levelID, out unlockLevelID);
            return unlockLevelID;
        }

        public void Update(JSONNode data)
        {
            _unlockLevelIDs.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                _unlockLevelIDs[node.GetInt("levelID", 0)] = node.GetInt("unlockLevelID", 0);
            }
        }
    }
}
