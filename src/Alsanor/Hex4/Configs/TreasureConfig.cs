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

        /// <summary>
        /// How many of the treasure levels that the level unlocks are cleared.
        /// </summary>
        public static int GetClearedProgress(int unlockLevelID)
        {
            int cleared = 0;
            foreach (var treasure in _instance._unlockLevelIDs)
            {
                if (treasure.Value == unlockLevelID && ModelInstance.Instance.user.GetLevelData(treasure.Key).score > 0)
                {
                    cleared++;
                }
            }
            return cleared;
        }

        /// <summary>
        /// The place of the next of those treasure levels: one past the cleared ones.
        /// </summary>
        public static int GetCurrentProgress(int unlockLevelID)
        {
            return GetClearedProgress(unlockLevelID) + 1;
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
