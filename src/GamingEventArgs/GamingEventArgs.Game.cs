using Alsanor.Hex4;
using calmefen.Base;
using UnityEngine;

// The level's events between the board, the game mediator and the level's views.
namespace GamingEventArgs
{
    public class BoardTapEventArg : BaseEventArg { public int index; }
    public class BoardDragStartEventArg : BaseEventArg { public int startIndex; }
    public class BoardDragEventArg : BaseEventArg { public int startIndex, endIndex; }
    public class BoardDragEndEventArg : BaseEventArg { public int startIndex, endIndex; }
    public class BoardSwapSuccessArg : BaseEventArg { }
    public class OnAnyInputArg : BaseEventArg { }

    public class InnerLevelUsePropArg : BaseEventArg { public int propId; }
    /// <summary>An in-level prop was played; a success uses one up.</summary>
    public class InnerLevelCompleteUsePropArg : BaseEventArg { public bool isSuccess; public int propId; }
    public class InnterLevelComfirmAutoUsePropArg : BaseEventArg { }
    public class InnerLevelCancelUsePropArg : BaseEventArg { }

    public class ReleaseSkillArg : BaseEventArg { }
    /// <summary>
    /// The cell the skill is released on; -1 lets the game pick one.
    /// </summary>
    public class ComfirmAutoReleaseSkillArg : BaseEventArg { public int index = -1; }
    public class CancelReleaseSkillArg : BaseEventArg { }
    public class CompleteReleaseSkillArg : BaseEventArg { public bool isSuccess; }
    public class PlayChargeSkillAnimation : BaseEventArg { public Entitas.Entity item; public float amount; }
    public class ChargeSkillAnimationEnd : BaseEventArg { public float amount; }
    public class EnergyStorageArg : BaseEventArg { }

    public class GamePauseArg : BaseEventArg { }
    public class GamePauseResumeGoOnArg : BaseEventArg { }
    public class QuitLevelArg : BaseEventArg { public bool isAutoStartNextLevel; }
    public class RestartGameArg : BaseEventArg { }
    public class GameWinArg : BaseEventArg { }
    public class DelayCheckTutorialArg : BaseEventArg { }

    public class UpdateMovesEventArg : BaseEventArg { public int leftMoves; }
    /// <summary>
    /// The score, and what is still to get of each objective, in the objectives' order.
    /// </summary>
    public class UpdateObjectiveAndScoreEventArg : BaseEventArg { public int score; public System.Collections.Generic.List<int> conditionTotalList = new System.Collections.Generic.List<int>(); }
    public class PlayFlyBirdSpawnBombAnimation : BaseEventArg { }

    /// <summary>
    /// A removed item that may fly to the objective banner.
    /// </summary>
    public class DissolveGameItemArg : BaseEventArg
    {
        public float progress;
        public float delayTime;
        public ColorId colorId;
        public ItemTypeId itemType;
        public ulong creationIndex;
        public Vector3 viewPosition;
    }
}
