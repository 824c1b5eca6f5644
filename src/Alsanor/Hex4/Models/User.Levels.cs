using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public partial interface IUser
    {
        /// <summary>
        /// The record of a level (score and stars 0 when unplayed); null for an id below 1.
        /// </summary>
        LevelData GetLevelData(int levelID);
        int GetLevelStart(int levelID);
        int GetMaxClearedMainLevel();
        int GetMaxEventLevelIndex(int eventMapId);
        bool HasOpendNextLevel(int levelID);
    }

    /// <summary>
    /// Level progress: main level n is entry n-1 of levelScores/levelStars, event and treasure level
    /// EVENT_BASE_LEVEL+i entry i of eventLevelScores/eventLevelStars. A score of 0 is not cleared.
    /// </summary>
    public partial class User
    {
        public LevelData GetLevelData(int levelID)
        {
            if (levelID < 1) {
                return null;
            }
            List<int> scores, stars;
            int i = Slot(levelID, out scores, out stars);
            return new LevelData {
                levelNum = levelID,
                score = i < scores.Count ? scores[i] : 0,
                star = i < stars.Count ? stars[i] : 0
            };
        }

        /// <summary>
        /// The stars of a level, 0 to 3.
        /// </summary>
        public int GetLevelStart(int levelID)
        {
            LevelData data = GetLevelData(levelID);
            return data == null ? 0 : data.star;
        }

        /// <summary>
        /// The highest main level cleared, 0 with none.
        /// </summary>
        public int GetMaxClearedMainLevel()
        {
            return LastCleared(levelScores);
        }

        /// <summary>
        /// The highest event level cleared, EVENT_BASE_LEVEL - 1 with none. The event maps number
        /// their levels in the one event range, so each reads the same record.
        /// </summary>
        public int GetMaxEventLevelIndex(int eventMapId)
        {
            return LevelType.EVENT_BASE_LEVEL - 1 + LastCleared(eventLevelScores);
        }

        /// <summary>
        /// Clearing a level opens the next one.
        /// </summary>
        public bool HasOpendNextLevel(int levelID)
        {
            LevelData data = GetLevelData(levelID);
            return data != null && data.score > 0;
        }

        private static int LastCleared(List<int> scores)
        {
            int i = scores.Count;
            while (i > 0 && scores[i - 1] <= 0) {
                i--;
            }
            return i;
        }
    }
}
