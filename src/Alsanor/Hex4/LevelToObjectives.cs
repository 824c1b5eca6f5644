/*
 * Turns a level's winning conditions into a description text and a list of ObjectiveProgress
 * entries that each start at 0. The first matching rule sets the description: a positive minimum
 * score, then moves-over, then item-type conditions, then color conditions. The score and
 * moves-over rules each add one entry of their own. Every item-type and color condition is then
 * appended too, whichever rule picked the description.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    using System.Collections.Generic;
    using strange.extensions.command.impl;

    public class LevelToObjectives : Command
    {
        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IList<ObjectiveProgress> objectiveProgressList { get; set; }

        [Inject]
        public ReturnValue<string> objectiveDescription { get; set; }

        [Inject]
        public ILocalizationService localizationService { get; set; }

        [Inject]
        public IColors colors { get; set; }

        [Inject]
        public IGameConfig gameConfig { get; set; }

        public override void Execute()
        {
            // For example, minScoreWinningCondition 5000 gives the "objective_score" text with
            // 5000 and an entry of 0 out of 5000, shown as "5000" with the "score" icon.
            if (level.minScoreWinningCondition > 0)
            {
                objectiveDescription.value = localizationService.GetText("objective_score", level.minScoreWinningCondition);

                var objectiveProgress = new ObjectiveProgress(0, level.minScoreWinningCondition);

                objectiveProgress.objectiveIcons.Add("score");
                objectiveProgress.displayText = level.minScoreWinningCondition.ToString();
                objectiveProgressList.Add(objectiveProgress);
            }
            else if(level.movesOver)
            {
                objectiveDescription.value = localizationService.GetText("objective_moves_over", level.maxMoves);

                var objectiveProgress = new ObjectiveProgress(0, level.maxMoves);

                objectiveProgress.objectiveIcons.Add("movesOver");
                objectiveProgress.displayText = level.maxMoves.ToString();
                // The moves entry targets maxMoves and has its label hidden.
                objectiveProgress.isHideLabel = true;
                objectiveProgressList.Add(objectiveProgress);
            }
            else if (level.typeWinningConditions.Count > 0)
            {
                // When the game config knows the level's boss, a Boss condition's target is
                // overwritten in the level itself with the boss's hitpoints, so the entry built
                // below uses them. A Boss target of 1 with a 300-hitpoint boss gives 0 of 300.
                var boss = gameConfig.GetBoss(level.bossName);
                if (boss != null)
                {
                    // The keys are copied into a list first, so the dictionary is written while no
                    // enumeration over it is open.
                    var keys = new List<ItemTypeId>(level.typeWinningConditions.Keys);

                    foreach (var key in keys)
                    {
                        if (key == ItemTypeId.Boss)
                        {
                            level.typeWinningConditions[key] = boss.hitpoints;
                        }
                    }
                }
                
                var itemTypeIds = new List<ItemTypeId>(level.typeWinningConditions.Keys);
                
                // The description follows whichever key the dictionary enumerates first.
                objectiveDescription.value = localizationService.GetText(LocalizationUtil.GetObjectiveTextKey(itemTypeIds[0]));
            }
            else if (level.colorWinningConditions.Count > 0)
            {
                objectiveDescription.value = localizationService.GetText("objective_collect");
            }

            foreach (var typeWinningCondition in level.typeWinningConditions)
            {
                var amount = typeWinningCondition.Value;
                
                var objectiveProgress = new ObjectiveProgress(0, amount, typeWinningCondition.Key);
                objectiveProgress.displayText = amount.ToString();
                objectiveProgressList.Add(objectiveProgress);
            }

            foreach (var colorWinningCondition in level.colorWinningConditions)
            {
                int amount = colorWinningCondition.amount;
                
                var objectiveProgress = new ObjectiveProgress(0, amount, colorWinningCondition.colors, colors);
                objectiveProgress.displayText = colorWinningCondition.amount.ToString();
                objectiveProgressList.Add(objectiveProgress);
            }
        }
    }

    public static class LocalizationUtil
    {
        /// <summary>
        /// The three drops map to "objective_coins", the listed bomb and rainbow kinds to
        /// "objective_collect", the boss to "objective_boss", and any other type to
        /// "objective_clear".
        /// </summary>
        public static string GetObjectiveTextKey(ItemTypeId key)
        {
            switch (key)
            {
                case ItemTypeId.Drop1:
                case ItemTypeId.Drop2:
                case ItemTypeId.Drop3:
                    return "objective_coins";
                case ItemTypeId.RoundBomb:
                case ItemTypeId.LineBomb:
                case ItemTypeId.TriLineBomb:
                case ItemTypeId.StarBomb:
                case ItemTypeId.DoubleRoundBomb:
                case ItemTypeId.DoubleRainbow:
                case ItemTypeId.RainBomb:
                case ItemTypeId.RainbowBomb:
                case ItemTypeId.RainBullet:
                    return "objective_collect";
                case ItemTypeId.Boss:
                    return "objective_boss";
                default:
                    return "objective_clear";
            }

        }
    }
}
