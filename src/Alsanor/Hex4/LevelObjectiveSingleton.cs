using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The goals of the level chosen in the level list.
    /// </summary>
    public class LevelObjectiveSingleton
    {
        public static readonly LevelObjectiveSingleton Instance = new LevelObjectiveSingleton();

        /// <summary>
        /// The goals at the level's start, as the game context counts them: its score target, else
        /// playing out its moves. Empty for a level that is not loaded.
        /// </summary>
        public IList<ObjectiveProgress> GetLevelInitObjectiveProgress()
        {
            var list = new List<ObjectiveProgress>();
            ILevel level = ModelInstance.Instance.levelListService.level;
            if (level != null && level.minScoreWinningCondition > 0) {
                var progress = new ObjectiveProgress(0, level.minScoreWinningCondition);
                progress.objectiveIcons.Add("score");
                list.Add(progress);
            } else if (level != null && level.movesOver) {
                var progress = new ObjectiveProgress(0, level.maxMoves);
                progress.objectiveIcons.Add("movesOver");
                list.Add(progress);
            }
            return list;
        }
    }
}
