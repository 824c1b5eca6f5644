using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Tells the HUD how many moves are left.
    /// </summary>
    public class UpdateMovesUIHelper
    {
        [Inject] public IRound round { get; set; }

        public void Execute()
        {
            EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.UpdateMovesEventArg { leftMoves = round.GetLeftMoves() });
        }
    }

    /// <summary>
    /// Tells the HUD the score and what is still to get of each objective.
    /// </summary>
    public class UpdateScoreAndObjectivesUIHelper
    {
        [Inject] public IScore score { get; set; }
        [Inject] public IObjectives objectives { get; set; }

        public void Execute()
        {
            var arg = new GamingEventArgs.UpdateObjectiveAndScoreEventArg { score = score.amount };
            foreach (var goal in objectives.levelObjectives)
            {
                arg.conditionTotalList.Add(System.Math.Max(0, goal.target - LevelObjectiveSingleton.Instance.GetReached(goal)));
            }
            EventManagerExtensionsClass.InvokeEvent(this, arg);
        }
    }

    /// <summary>
    /// Takes the hint and the bomb pulses off the board, so PrepareHint can show a new one.
    /// </summary>
    public class ResetHintHelper
    {
        [Inject] public IHint hint { get; set; }
        [Inject] public IBoard board { get; set; }

        public void Execute()
        {
            foreach (var i in board.allIndices)
            {
                var events = board.GetItemAt(LayerId.Items, i).GetComponent<ItemEvents>(CId.ItemEvents);
                if (events != null) events.events.RemoveAll(e => e.id == ItemEventId.Hint || e.id == ItemEventId.Bomb_Standby);
            }
            hint.hintedItems.Clear();
            hint.suggestedMove = null;
        }
    }

    /// <summary>
    /// Takes an item off the board, marked to be scored: its cell gets a new entity, a fresh gem when
    /// spawnItem, else an empty item. The removed entity keeps its components until it is reset.
    /// </summary>
    public class RemoveAndScoreItemHelper
    {
        public class Options
        {
            public bool removeView = true;
            public bool spawnItem;
        }

        [Inject] public IBoard board { get; set; }
        [Inject] public IItemFactory itemFactory { get; set; }

        public void Execute(Entity item, Options options)
        {
            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            item.EnsureComponent<ToBeScored>(CId.ToBeScored).amount++;
            var cell = new Entity();
            board.SetItemAt(LayerId.Items, index, cell);
            if (options.spawnItem) itemFactory.InitNormalGem(cell, index, ColorId.Random);
            else itemFactory.InitEmptyItem(cell, index, LayerId.Items);
            var view = item.GetComponent<ViewComponent>(CId.ViewComponent);
            if (options.removeView && view != null && view.view != null) view.view.Remove(0);
        }
    }

    /// <summary>
    /// A removed item counts towards the objectives and charges the companion.
    /// </summary>
    public class DissolveItemHelper
    {
        [Inject] public IObjectives objectives { get; set; }
        [Inject] public ICompanion companion { get; set; }

        public void Execute(Entity item)
        {
            objectives.Collect(item);
            if (item.HasComponent(CId.Normal_Gem)) companion.Charge(1, item);
        }
    }

    /// <summary>
    /// The end of a turn (after PrepareNextMove's TurnEndActions): input goes back on, then met
    /// objectives win, and a used-up move budget loses.
    /// </summary>
    public class TurnEndCommand : Command
    {
        [Inject] public IGamePhases phases { get; set; }
        [Inject] public IRound round { get; set; }
        [Inject] public IScore score { get; set; }
        [Inject] public ILevel level { get; set; }
        [Inject] public IObjectives objectives { get; set; }
        [Inject] public HandleWinSignal handleWin { get; set; }
        [Inject] public HandleLossSignal handleLoss { get; set; }
        [Inject] public UpdateMovesUIHelper updateMovesUIHelper { get; set; }
        [Inject] public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { get; set; }

        public override void Execute()
        {
            // Only a turn's end is judged; HandleWin and the last hurrah also end a turn.
            if (phases.currentType != PhaseType.TurnEndActions) return;
            phases.Enter(PhaseType.ReceivingInput);
            updateMovesUIHelper.Execute();
            updateScoreAndObjectivesUIHelper.Execute();
            if (ObjectivesMet()) handleWin.Dispatch();
            else if (round.moves >= round.maxMoves) handleLoss.Dispatch();
        }

        bool ObjectivesMet()
        {
            bool met = score.amount >= level.minScoreWinningCondition;
            foreach (var goal in level.typeWinningConditions) met &= objectives.GetTypeCount(goal.Key) >= goal.Value;
            foreach (var goal in level.colorWinningConditions) met &= objectives.GetColorCount(goal.colors) >= goal.amount;
            if (level.movesOver) met &= round.moves >= round.maxMoves;
            return met;
        }
    }

    /// <summary>
    /// Out of moves with the objectives unmet: the board stops and the continue view offers more moves.
    /// </summary>
    public class HandleLoss : Command
    {
        [Inject] public IGamePhases phases { get; set; }

        public override void Execute()
        {
            phases.Enter(PhaseType.Losing);
            calmefen.UIManager.OpenUI<ContinueView_UGUI>();
        }
    }

    /// <summary>
    /// The match is over: its result is kept, the start items count as used, a won main level opens the
    /// next one, and the player is saved.
    /// </summary>
    public class HandleMatchEnd : Command
    {
        [Inject] public RoundStats.Result result { get; set; }
        [Inject] public IRoundStats roundStats { get; set; }
        [Inject] public ILevelList levelList { get; set; }
        [Inject] public IUser user { get; set; }
        [Inject] public SaveUserSignal saveUser { get; set; }

        public override void Execute()
        {
            roundStats.result = result;
            this.InvokeEvent(new GameDataEventArgs.ClearPropData());
            int level = levelList.currentLevelIndex;
            if (result == RoundStats.Result.Won && LevelType.GetLevelType(level) == LevelType.TypeID.Normal && level >= user.maxWillClearLevelID)
            {
                user.maxWillClearLevelID = level + 1;
            }
            saveUser.Dispatch(false);
        }
    }
}
