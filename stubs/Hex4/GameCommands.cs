// Stands in for the level's commands whose logic this source does not hold: BindGameCommands (and
// BindCrossContextToGame) name them and their signals, nothing else does. The phase commands enter their
// phase; input, refill, reshuffle, cream, props and the companion's skill go to the MatchRules stand-in;
// the rest do nothing.
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using Entitas;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Each phase command only supplies a PhaseType to EnterPhase.Execute; AcceptBoost and its five
    /// subclasses first mark the round's last action as a boost, then enter RenderRefilling. Taps
    /// and drags share ICurrentMove. A tap outside ReceivingInput and ActivatingBoost is ignored.
    /// While a prop waits, a tap is forwarded with an accept signal chosen by boost type, and any
    /// other type falls to AcceptCompanionTypeBoostSignal. Before a swap, origin is reset to -1
    /// ahead of rules.Swap, so a selection never outlives a swap attempt. A drag clears dragStarted
    /// on its swap or its end, which keeps it to one swap.
    /// </summary>
    public abstract class EnterPhase : Command
    {
        [Inject] public IGamePhases phases { get; set; }
        protected abstract PhaseType phase { get; }
        public override void Execute() { phases.Enter(phase); }
    }

    public class EnterReceivingInput : EnterPhase { protected override PhaseType phase => PhaseType.ReceivingInput; }
    public class EnterSwitcherSystem : EnterPhase { protected override PhaseType phase => PhaseType.SwitcherSystem; }
    public class EnterRenderResult : EnterPhase { protected override PhaseType phase => PhaseType.RenderResult; }
    public class EnterScoring : EnterPhase { protected override PhaseType phase => PhaseType.Scoring; }
    public class EnterDissolving : EnterPhase { protected override PhaseType phase => PhaseType.RenderDissolving; }
    public class EnterCleaningUp : EnterPhase { protected override PhaseType phase => PhaseType.CleanUp; }
    public class EnterRenderRefilling : EnterPhase { protected override PhaseType phase => PhaseType.RenderRefilling; }
    public class EnterAutoMerge : EnterPhase { protected override PhaseType phase => PhaseType.AutoMerge; }

    /// <summary>
    /// A prop's effect has been applied: the board refills and the next move is prepared.
    /// </summary>
    public class AcceptBoost : EnterPhase
    {
        [Inject] public IRound round { get; set; }
        protected override PhaseType phase => PhaseType.RenderRefilling;
        public override void Execute() { round.lastActionType = ActionType.Boost; base.Execute(); }
    }

    public class AcceptTileClearBoost : AcceptBoost { }
    public class AcceptHailstormBoost : AcceptBoost { }
    public class AcceptItemSwapBoost : AcceptBoost { }
    public class HandleGemSortBoost : AcceptBoost { }
    public class AcceptCompanionTypeBoost : AcceptBoost { }

    /// <summary>
    /// The activated items (the last hurrah's bombs) go off.
    /// </summary>
    public class EnterHandleItems : Command
    {
        [Inject] public IItemHelper itemHelper { get; set; }
        [Inject] public MatchRules rules { get; set; }
        public override void Execute() { foreach (var item in itemHelper.GetItemsOfCId(CId.Activated)) rules.Explode(item); }
    }

    /// <summary>
    /// With a prop waiting for a cell, a tap picks its cell; otherwise a tap selects, and a tap on a
    /// neighbour of the selected cell swaps the two.
    /// </summary>
    public class HandleTapInput : Command
    {
        [Inject] public int index { get; set; }
        [Inject] public IGamePhases phases { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public ICurrentMove move { get; set; }
        [Inject] public IBoost boost { get; set; }
        [Inject] public MatchRules rules { get; set; }
        [Inject] public BoostInputSignal boostInput { get; set; }
        [Inject] public AcceptTileClearBoostSignal acceptTileClear { get; set; }
        [Inject] public AcceptHailstormBoostSignal acceptHailstorm { get; set; }
        [Inject] public AcceptItemSwapBoostSignal acceptItemSwap { get; set; }
        [Inject] public HandleGemSortBoostSignal gemSort { get; set; }
        [Inject] public AcceptCompanionTypeBoostSignal acceptOther { get; set; }

        public override void Execute()
        {
            if (phases.currentType == PhaseType.ActivatingBoost)
            {
                Signal accept = boost.type == BoostType.TileClear ? acceptTileClear : boost.type == BoostType.Hailstorm ? acceptHailstorm
                    : boost.type == BoostType.ItemSwap ? acceptItemSwap : boost.type == BoostType.GemSort ? gemSort : (Signal)acceptOther;
                boostInput.Dispatch(boost, index, accept);
                return;
            }
            if (phases.currentType != PhaseType.ReceivingInput) return;
            if (!move.dragStarted && move.origin >= 0 && MatchRules.IsNeighbor(board, move.origin, index))
            {
                int origin = move.origin;
                move.origin = -1;
                rules.Swap(origin, index);
            }
            else
            {
                move.origin = index;
            }
        }
    }

    /// <summary>
    /// A drag swaps its start cell with the neighbour it reaches, once per drag.
    /// </summary>
    public class HandleDragInput : Command
    {
        [Inject] public PairData data { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public ICurrentMove move { get; set; }
        [Inject] public MatchRules rules { get; set; }

        public override void Execute()
        {
            if (move.dragStarted && MatchRules.IsNeighbor(board, data.start, data.end))
            {
                move.dragStarted = false;
                move.origin = -1;
                rules.Swap(data.start, data.end);
            }
            if (data.isEnd) move.dragStarted = false;
        }
    }

    public class CreatePossibleMoves : Command
    {
        [Inject] public MatchRules rules { get; set; }
        public override void Execute() { rules.Reshuffle(); }
    }

    public class RefillGem : Command
    {
        [Inject] public MatchRules rules { get; set; }
        public override void Execute() { rules.Refill(); }
    }

    public class HandleCreamSpreading : Command
    {
        [Inject] public MatchRules rules { get; set; }
        [Inject] public ICreamSpread creamSpread { get; set; }
        public override void Execute() { rules.SpreadCream(); creamSpread.isSpreading = false; }
    }

    /// <summary>
    /// Cream on the board spreads on the next pass.
    /// </summary>
    public class CheckForCreamSpreading : Command
    {
        [Inject] public MatchRules rules { get; set; }
        [Inject] public ICreamSpread creamSpread { get; set; }
        public override void Execute() { creamSpread.isSpreading = rules.HasCream(); }
    }

    /// <summary>
    /// Puts the entity's view on its cell.
    /// </summary>
    public class MoveItemTo : Command
    {
        [Inject] public Entity item { get; set; }
        [Inject] public int index { get; set; }
        [Inject] public IBoard board { get; set; }

        public override void Execute()
        {
            var view = item.GetComponent<ViewComponent>(CId.ViewComponent);
            if (view != null && view.view != null) view.view.transform.position = board.GetScreenPos(index);
        }
    }

    /// <summary>
    /// The companion's skill puts a bomb on the chosen cell and starts charging again; the board then
    /// goes on to the next move.
    /// </summary>
    public class ReplaceSkillBombCompanion : Command
    {
        [Inject] public int index { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public ICompanion companion { get; set; }
        [Inject] public IItemFactory itemFactory { get; set; }
        [Inject] public IGamePhases phases { get; set; }

        public override void Execute()
        {
            itemFactory.InitRoundBomb(board.GetItemAt(LayerId.Items, index), index);
            companion.charge = 0;
            companion.state = CompanionState.Charging;
            phases.Enter(PhaseType.RenderRefilling);
        }
    }

    public abstract class NoLogic : Command { public override void Execute() { } }

    public class MediateView : NoLogic { } public class UnbindCrossContext : NoLogic { }
    public class SerializeBoard : NoLogic { } public class AdvanceTutorial : NoLogic { }
    public class UpdatedRoundStats : NoLogic { } public class AddTouches : NoLogic { }
    public class UpdatePipeMove : NoLogic { } public class RefillDropItems : NoLogic { }
    public class RefillTreasureDropItems : NoLogic { } public class AddNewItemStack : NoLogic { }
    public class SetSelection : NoLogic { } public class DelayMoveItemTo : NoLogic { } public class HitItem : NoLogic { }
    public class ActivateBossAction : NoLogic { } public class ActivateBossStunnedAction : NoLogic { }
    public class FindSolvableColors : NoLogic { } public class RevertSwapping : NoLogic { }
    public class CleanUpLeakedComponents : NoLogic { } public class HandleSpiderSpreading : NoLogic { }
    public class HandleSpawnClimber : NoLogic { } public class CheckClimberColors : NoLogic { }
    public class CheckCreatePossibleMoves : NoLogic { } public class ReactivateMagnets : NoLogic { }
    public class ShowLightningBoltEffect : NoLogic { } public class SpawnItemOnColors : NoLogic { }
    public class MoveBoss : NoLogic { } public class HandleMagnetoAnimationDone : NoLogic { }
    public class RotateCannons : NoLogic { } public class SpawnItem : NoLogic { }
    public class CustomSpawnItem : NoLogic { } public class AddScoreTexts : NoLogic { }
    public class SetNewCompanionColor : NoLogic { } public class MarkCompanionTargets : NoLogic { }
    public class ResetCompanionTargets : NoLogic { } public class ActivateTileClearBoost : NoLogic { }
    public class HandleTileClearBoost : NoLogic { } public class HandleHailstormBoost : NoLogic { }
    public class ActivateItemSwapBoost : NoLogic { } public class HandleItemSwapBoost : NoLogic { }
    public class ActivateBoostWithoutInput : NoLogic { } public class ResetBoostSelection : NoLogic { }
    public class ActivateBoostCompanionType : NoLogic { } public class HandleCompanionTypeBoost : NoLogic { }
    public class AcceptActivateRocketBoost : NoLogic { } public class BoostMarkCompanionTargets : NoLogic { }
    public class BoostActivateBombCompanion : NoLogic { } public class BoostActivateCannonCompanion_R : NoLogic { }
    public class BoostActivateCrossLineCompanion : NoLogic { }
    public class BoostActivateDoubleBombCompanion : NoLogic { }
    public class BoostActivateForceBombCompanion : NoLogic { }
    public class BoostActivateForceRowBulletCompanion : NoLogic { } public class BoostActivateLineCompanion : NoLogic { }
    public class BoostReplaceBombCompanion : NoLogic { } public class BoostReplaceClimberCompanion : NoLogic { }
    public class BoostReplaceCrossLineCompanion : NoLogic { } public class BoostReplaceDoubleBombCompanion : NoLogic { }
    public class BoostReplaceLineCompanion : NoLogic { } public class BoostReplaceRainBombCompanion : NoLogic { }
    public class BoostReplaceRainBombCompanion_R : NoLogic { } public class BoostReplaceTriLineCompanion : NoLogic { }
    public class BoostDissolveDirtCompanion : NoLogic { } public class BoostDissolveCreamCompanion : NoLogic { }
    public class BoostActivateCannonCompanion : NoLogic { } public class BoostActivateAllBobmCompanion : NoLogic { }
    public class BoostDissolveCageCompanion : NoLogic { } public class BoostChangeAllColorCompanion : NoLogic { }
    public class BoostColorChangerCompanion : NoLogic { } public class BoostActivateInstaBombCompanion : NoLogic { }
    public class BoostActivateBombClassicCompanion : NoLogic { }
    public class BoostActivateStarDroidCompanion : NoLogic { } public class BoostActivateMatchoCompanion : NoLogic { }
    public class BoostActivateMagnetoCompanion : NoLogic { } public class BoostActivateSnakeCompanion : NoLogic { }
    public class BoostActivateCompanionCharge : NoLogic { } public class PassiveSkillModifyItem : NoLogic { }
    public class CancelGame : NoLogic { } public class RemoveGame : NoLogic { } public class AddMoves : NoLogic { }
    public class ClearFinishedClimbers : NoLogic { }

    public class UnbindCrossContextSignal : Signal { } public class SerializeBoardSignal : Signal { }
    public class UpdateRoundStatsSignal : Signal { } public class AddTouchesSignal : Signal { }
    public class EnterSwitcherSystemSignal : Signal { } public class UpdatePipeMoveSignal : Signal { }
    public class EnterRenderResultSignal : Signal { } public class EnterScoringSignal : Signal { }
    public class EnterRenderDissolvingSignal : Signal { } public class EnterCleanUpSignal : Signal { }
    public class EnterRenderRefillingSignal : Signal { } public class EnterAutoMergeSignal : Signal { }
    public class AddNewItemStackSignal : Signal { } public class DelayMoveItemToSignal : Signal { }
    public class HitItemSignal : Signal { } public class FindSolvableColorsSignal : Signal { }
    public class RevertSwappingSignal : Signal { } public class CheckClimberColorsSignal : Signal { }
    public class ShowLightningBoltEffectSignal : Signal { } public class SpawnItemOnColorsSignal : Signal { }
    public class HandleMagnetoAnimationDoneSignal : Signal { } public class SpawnItemSignal : Signal { }
    public class CustomSpawnItemSignal : Signal { } public class SetNewCompanionColorSignal : Signal { }
    public class ActivateTileClearBoostSignal : Signal { } public class HandleTileClearBoostSignal : Signal { }
    public class AcceptTileClearBoostSignal : Signal { } public class HandleHailstormBoostSignal : Signal { }
    public class AcceptHailstormBoostSignal : Signal { } public class ActivateItemSwapBoostSignal : Signal { }
    public class HandleItemSwapBoostSignal : Signal { } public class AcceptItemSwapBoostSignal : Signal { }
    public class HandleGemSortBoostSignal : Signal { } public class ActivateBoostWithoutInputSignal : Signal { }
    public class ResetBoostSelectionSignal : Signal { } public class ActivateBoostCompanionTypeSignal : Signal { }
    public class HandleCompanionTypeBoostSignal : Signal { } public class AcceptCompanionTypeBoostSignal : Signal { }
    public class AcceptActivateRocketBoostSignal : Signal { } public class BoostMarkCompanionTargetsSignal : Signal { }
    public class BoostActivateBombSignal : Signal { } public class BoostActivateCannonRSignal : Signal { }
    public class BoostActivateCrossLineSignal : Signal { } public class BoostActivateDoubleBombSignal : Signal { }
    public class BoostActivateForceBombSignal : Signal { } public class BoostActivateForceRowBulletSignal : Signal { }
    public class BoostActivateLineSignal : Signal { } public class BoostReplaceBombSignal : Signal { }
    public class BoostReplaceClimberSignal : Signal { } public class BoostReplaceCrossLineSignal : Signal { }
    public class BoostReplaceDoubleBombSignal : Signal { } public class BoostReplaceLineSignal : Signal { }
    public class BoostReplaceRainBombSignal : Signal { } public class BoostReplaceRainBombRSignal : Signal { }
    public class BoostReplaceTriLineSignal : Signal { } public class BoostDissolveDirtSignal : Signal { }
    public class BoostDissolveCreamSignal : Signal { } public class BoostActivateCannonSignal : Signal { }
    public class BoostActivateAllBombSignal : Signal { } public class BoostDissolveCageSignal : Signal { }
    public class BoostChangeAllColorSignal : Signal { } public class BoostChangeColorSignal : Signal { }
    public class BoostInstaBombSignal : Signal { } public class BoostActivateBombClassicSignal : Signal { }
    public class BoostActivateStarDroidSignal : Signal { } public class BoostActivateMatchoSignal : Signal { }
    public class BoostActivateMagnetoSignal : Signal { } public class BoostActivateSnakeSignal : Signal { }
    public class BoostCompanionChargeSignal : Signal { } public class CancelGameSignal : Signal { }
    public class AddMovesSignal : Signal { } public class ClearFinishedClimbersSignal : Signal { }
    public class CalculateObjectiveHitpointsSignal : Signal { }
}
