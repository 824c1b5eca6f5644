using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The boss goal is counted in hitpoints (LevelToObjectives makes it the boss's): each hitpoint the boss
    /// on the board has lost counts toward it, and its removal (Objectives.Collect) counts the last.
    /// </summary>
    public class CalculateObjectiveHitpoints : Command
    {
        [Inject] public IBoard board { get; set; }
        [Inject] public IBoss boss { get; set; }
        [Inject] public IObjectives objectives { get; set; }

        public override void Execute()
        {
            foreach (var i in board.allIndices)
            {
                var item = board.GetItemAt(LayerId.Items, i);
                if (item.GetComponent<ItemType>(CId.ItemType).id != ItemTypeId.Boss) continue;
                objectives.types[ItemTypeId.Boss] = boss.currentBossData.hitpoints - item.GetComponent<Hitpoints>(CId.Hitpoints).amount;
            }
        }
    }
}
