/*
 * Declares the level's signals as empty subclasses of strange's Signal, so each can be injected
 * and dispatched by its own type; the generic arguments fix, in order, the payload a listener
 * receives. GamePhases.Update dispatches the refill, next-move, handle-items and last-hurrah
 * signals as the current phase requires. ItemFactory dispatches AddViewComponentSignal for each
 * item it builds with a view. None of these types holds state or logic.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.signal.impl;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
    // The signals of the level being played.
    public class StartGameSignal : Signal { }
    public class GameStartedSignal : Signal { }
    public class ResumeGameSignal : Signal { }
    public class ResumeGameSafelySignal : Signal { }
    public class PostResumeGameSignal : Signal { }
    public class PauseGameSignal : Signal { }
    public class RemoveGameSignal : Signal { }
    public class InitInputSignal : Signal { }
    public class EnterReceivingInputSignal : Signal { }
    public class TurnEndSignal : Signal { }
    public class PrepareNextMoveSignal : Signal { }
    public class PrepareHintSignal : Signal { }
    public class HandleWinSignal : Signal { }
    public class HandleLossSignal : Signal { }
    /// <summary>
    /// The payload is a RoundStats.Result: None, Won, Lost or Quit.
    /// </summary>
    public class HandleMatchEndSignal : Signal<RoundStats.Result> { }
    public class StartLastHurrahSignal : Signal { }
    public class LastHurrahHandleItemPlacingSignal : Signal { }
    /// <summary>
    /// GamePhases.Update dispatches this on each frame of the last-hurrah scoring, fireworks and
    /// cleanup phases and after the last-hurrah item handling. It also dispatches it once the last
    /// hurrah's refill has set nextPhase to Winning.
    /// </summary>
    public class HandleLastHurrahPhaseSignal : Signal { }
    public class HandleLastHurrahFinishedSignal : Signal { }
    public class AddScoreTextsSignal : Signal { }
    public class AdvanceTutorialSignal : Signal { }
    public class ShowTutorialStepSignal : Signal<TutorialViewData> { }
    public class HideTutorialSignal : Signal { }
    public class SetBackgroundColorSignal : Signal<Vector4<float>> { }
    public class PlayUIAnimationSignal : Signal<UIAnimationID> { }
    public class EscSignal : Signal { }
    public class DelayScreenFlow : Signal<float> { }

    public class InitBoardItemStackSignal : Signal<int, IDictionary<LayerId, Entity>, bool> { }
    /// <summary>
    /// Carries the entity to set up, its level code, its board index and the options.
    /// </summary>
    public class InitItemSignal : Signal<Entity, string, int, InitItemOptionsVO> { }
    public class ResetItemSignal : Signal<Entity> { }
    public class MoveItemToSignal : Signal<Entity, int, float, bool> { }
    /// <summary>
    /// ItemFactory.Set dispatches the new ViewComponent, whose prefabId is the item type's enum
    /// name, with the entity's creationIndex as text.
    /// </summary>
    public class AddViewComponentSignal : Signal<ViewComponent, string> { }
    public class AddTouchColliderSignal : Signal<int> { }
    public class LockBoardTapAndDrag : Signal<float> { }
    public class HandleTapInputSignal : Signal<int> { }
    public class HandleDragInputSignal : Signal<PairData> { }
    public class SetSelectionSignal : Signal<int, bool> { }
    public class BoostInputSignal : Signal<IBoost, int, Signal> { }
    public class ActivateCompanionSignal : Signal<int> { }
    public class MarkCompanionTargetsSignal : Signal { }
    public class ResetCompanionTargetsSignal : Signal { }

    public class RefillDropItemsSignal : Signal { }
    /// <summary>
    /// GamePhases.Update dispatches this on every RenderRefilling frame. It is followed either by
    /// the last hurrah's next step or by PrepareNextMoveSignal.
    /// </summary>
    public class RefillGemSignal : Signal { }
    public class CreatePossibleMovesSignal : Signal { }
    public class CheckCreatePossibleMovesSignal : Signal { }
    public class HandleCreamSpreadingSignal : Signal { }
    public class HandleSpiderSpreadingSignal : Signal { }
    public class CheckForCreamSpreadingSignal : Signal { }
    public class RespawnMagnetsSignal : Signal { }
    public class HandleSpawnClimberSignal : Signal { }
    public class RotateCannonsSignal : Signal { }
    public class MoveBossSignal : Signal { }
    public class ActivateBossActionSignal : Signal<int> { }
    public class ActivateBossStunnedActionSignal : Signal<int> { }
    public class EnterHandleItemsSignal : Signal { }
    public class PassiveSkillModifyItemSignal : Signal { }

    public class TrackBoostSignalCrossContex : Signal<TrackBoosts.TrackBoostData> { }
    public class TrackFunnelSignal : Signal<int, string> { }
    public class GatherAppTrackingDataSignal : Signal<AppTrackingData> { }

    // The refill timers' checks OnFrameUpdate runs.
    public class CheckToAddLifeSignal : Signal { }
    public class CheckToAddEnergySignal : Signal { }
    public class CheckToRefillBoostsSignal : Signal { }
}
