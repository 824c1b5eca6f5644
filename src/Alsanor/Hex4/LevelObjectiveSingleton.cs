using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The goals of the level chosen in the level list; for the level being played, the game's own objectives
    /// and what they have reached.
    /// </summary>
    public class LevelObjectiveSingleton
    {
        public static readonly LevelObjectiveSingleton Instance = new LevelObjectiveSingleton();

        // The models of the level being played, injected when it is entered.
        [Inject] public ILevel level { get; set; }
        [Inject] public IObjectives objectives { get; set; }
        [Inject] public IScore score { get; set; }
        [Inject] public IRound round { get; set; }
        [Inject] public IRoundStats roundStats { get; set; }

        /// <summary>
        /// The goals at the level's start: for the level being played, its objectives as the game context
        /// counts them; for another, from its data: its score target, else playing out its moves, then its
        /// type and colour goals. Empty for a level that is not loaded.
        /// </summary>
        public IList<ObjectiveProgress> GetLevelInitObjectiveProgress()
        {
            var list = new List<ObjectiveProgress>();
            ILevel level = ModelInstance.Instance.levelListService.level;
            if (level != null && level == this.level) {
                return objectives.levelObjectives;
            }
            if (level != null && level.minScoreWinningCondition > 0) {
                var progress = new ObjectiveProgress(0, level.minScoreWinningCondition);
                progress.objectiveIcons.Add("score");
                list.Add(progress);
            } else if (level != null && level.movesOver) {
                var progress = new ObjectiveProgress(0, level.maxMoves);
                progress.objectiveIcons.Add("movesOver");
                list.Add(progress);
            }
            if (level != null) {
                foreach (var goal in level.typeWinningConditions) list.Add(new ObjectiveProgress(0, goal.Value, goal.Key));
                foreach (var goal in level.colorWinningConditions) list.Add(new ObjectiveProgress(0, goal.amount, goal.colors, new Colors()));
            }
            return list;
        }

        /// <summary>
        /// The goals of the level being played still unmet, each with what it has reached and, as its text,
        /// what is still to get.
        /// </summary>
        public IList<ObjectiveProgress> GetLevelCurrentObjectiveProgress()
        {
            var list = new List<ObjectiveProgress>();
            foreach (var goal in GetLevelInitObjectiveProgress()) {
                var progress = new ObjectiveProgress(GetReached(goal), goal.target) {
                    type = goal.type, colors = goal.colors, objectiveIcons = goal.objectiveIcons, isHideLabel = goal.isHideLabel
                };
                progress.displayText = (progress.target - progress.current).ToString();
                if (progress.current < progress.target) list.Add(progress);
            }
            return list;
        }

        /// <summary>
        /// What a goal of the level being played has reached: the score, the moves played, or the items of
        /// its colours or type collected (those still flying to the HUD not yet).
        /// </summary>
        public int GetReached(ObjectiveProgress goal)
        {
            if (goal.colors != null) return objectives.GetColorCount(goal.colors);
            if (goal.objectiveIcons.Contains("score")) return score.amount;
            if (goal.objectiveIcons.Contains("movesOver")) return round.moves;
            return objectives.GetTypeCount(goal.type);
        }
    }
}
