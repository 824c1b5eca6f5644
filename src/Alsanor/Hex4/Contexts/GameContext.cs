/*
 * GameContextView builds the board, tutorial and background objects under itself, then creates a
 * GameContext and drives the game's phases each frame. The context binds one shared instance of
 * each game model, helper and signal, maps signals to commands, and on launch fires a private
 * start signal once. That signal runs a chain of commands ending in EnterLevel. EnterLevel wires
 * the shared game mediator to the views, marks the cells in play from the level's field layer, and
 * sends every cell's layers to InitBoardItemStack. It then opens the HUD and starts the game.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The level's root object, holding the board and its themed background: it makes the game context,
    /// runs its phases each frame and, destroyed (RemoveGame), takes the context down.
    /// </summary>
    public class GameContextView : ContextView
    {
        public BoardView boardView;
        public TutorialView tutorialView;
        private IGamePhases phases;

        /// <summary>
        /// The views are made before the context because EnterLevel, run during the context's
        /// launch, reads boardView and tutorialView from this object.
        /// </summary>
        void Awake()
        {
            boardView = new GameObject("Board").AddComponent<BoardView>();
            boardView.transform.SetParent(transform, false);
            tutorialView = boardView.gameObject.AddComponent<TutorialView>();
            var background = new GameObject("BoardBackground");
            // A component added to an inactive GameObject has its Awake deferred until activation,
            // so BoardBackground only wakes after its spriteRanderer is assigned.
            background.SetActive(false);
            background.transform.SetParent(transform, false);
            background.AddComponent<BoardBackground>().spriteRanderer = background.AddComponent<SpriteRenderer>();
            background.SetActive(true);
            EventManagerExtensionsClass.InvokeEvent(this, new UIViewArgs.SetBoardBackgroundArg());
            context = new GameContext(this);
            // Because IGamePhases is bound ToSingleton, this is the same phases object the
            // commands receive.
            phases = ((GameContext)context).injectionBinder.GetInstance<IGamePhases>();
        }

        void Update()
        {
            // The null check skips phase updates until phases has been fetched.
            phases?.Update();
        }
    }

    public class GameContext : MVCSContext
    {
        /// <summary>
        /// The signal is private, so only Launch below can dispatch it and start the level.
        /// </summary>
        class StartLevelSignal : Signal { }

        public GameContext(object view) : base(view) { }

        protected override void mapBindings()
        {
            base.mapBindings();
            // The level is read once while bindings are made and bound as a value, so ILevel stays
            // that level for this context's life even if the list's current level changes later.
            var level = injectionBinder.GetInstance<ILevelList>().level;
            injectionBinder.Bind<ILevel>().ToValue(level);
            Bind<IBoard, Board>();
            Bind<IRound, Round>();
            Bind<IGamePhases, GamePhases>();
            Bind<IScore, Score>();
            Bind<IObjectives, Objectives>();
            Bind<IRoundStats, RoundStats>();
            Bind<IBoss, Boss>();
            Bind<ICompanion, Companion>();
            Bind<IBoost, Boost>();
            Bind<IHint, Hint>();
            Bind<ILastHurrah, LastHurrah>();
            Bind<IDropping, Dropping>();
            Bind<IClimber, Climber>();
            Bind<ICreamSpread, CreamSpread>();
            Bind<ICurrentMove, CurrentMove>();
            Bind<IColors, Colors>();
            Bind<IItemFactory, ItemFactory>();
            Bind<IItemHelper, ItemHelper>();
            Bind<IFindPossibleMovesHelper, FindPossibleMovesHelper>();
            Bind<IPassiveSkillDataPerRound_Game, PassiveSkillDataPerRound_Game>();
            Bind<IEntityCache, EntityCache>();
            Bind<ICrossContextSignalCache, CrossContextSignalCache>();
            // Each type is bound to itself as a singleton, so the helpers and signals injected
            // into different commands and mediators are the same objects, and dispatching a signal
            // reaches its listeners.
            foreach (var t in new[] { typeof(MatchRules), typeof(UpdateMovesUIHelper), typeof(UpdateScoreAndObjectivesUIHelper), typeof(ResetHintHelper),
                typeof(RemoveAndScoreItemHelper), typeof(DissolveItemHelper), typeof(GameStartedSignal), typeof(PostResumeGameSignal),
                typeof(ShowTutorialStepSignal), typeof(HideTutorialSignal), typeof(SetBackgroundColorSignal),
                typeof(PlayUIAnimationSignal), typeof(EscSignal), typeof(DelayScreenFlow), typeof(AddViewComponentSignal),
                typeof(AddTouchColliderSignal), typeof(LockBoardTapAndDrag), typeof(BoostInputSignal) }) {
                injectionBinder.Bind(t).ToSingleton();
            }
            commandBinder.Bind<TrackBoostSignalCrossContex>().To<TrackBoosts>();
            commandBinder.Bind<TrackFunnelSignal>().To<TrackFunnel>();
            commandBinder.Bind<GatherAppTrackingDataSignal>().To<GatherAppTrackingData>();
            commandBinder.Bind<HandleMatchEndSignal>().To<HandleMatchEnd>();
            commandBinder.Bind<LevelToObjectivesSignal>().To<LevelToObjectives>();
            commandBinder.Bind<RestartLevelSignal>().To<RestartLevel>();
            commandBinder.Bind<SetToNormalFieldSignal>().To<SetToNormalField>();
            commandBinder.Bind<GetLuckyBonusSignal>().To<GetLuckyBonus>();
            commandBinder.Bind<CustomLevelSignal>().To<CustomLevelCommand>();
            // The commands run in the order listed, so EnterLevel runs last, after the game's
            // commands and mediators are bound and the levels are checked; Once drops the binding
            // after its first dispatch.
            commandBinder.Bind<StartLevelSignal>().To<BindCrossContextToGame>().To<BindGameCommands>().To<BindGameMediators>()
                .To<CheckLevelsForSanity>().To<EnterLevel>().Once();
        }

        public override void Launch()
        {
            injectionBinder.GetInstance<StartLevelSignal>().Dispatch();
        }

        public override void OnRemove()
        {
            // The mediator is a global instance that EnterLevel registers by hand, so it is
            // unregistered here, before the context itself is torn down.
            GameMediator_UGUI.Instance.OnRemove();
            base.OnRemove();
        }

        void Bind<TInterface, TModel>() where TModel : TInterface
        {
            injectionBinder.Bind<TInterface>().To<TModel>().ToSingleton();
        }
    }

    /// <summary>
    /// Sets the level up: its moves and boss, its objectives (LevelToObjectives), the game mediator on
    /// the board's view, the board from the level's codes (one InitBoardItemStack per cell), the HUD and
    /// skill views, then starts the game. The first bought moves of a level are free.
    /// </summary>
    public class EnterLevel : Command
    {
        [Inject] public ILevel level { get; set; }
        [Inject] public IRound round { get; set; }
        [Inject] public IUser user { get; set; }
        [Inject] public IBoss boss { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public IObjectives objectives { get; set; }
        [Inject] public IGameConfig gameConfig { get; set; }
        [Inject] public IContext context { get; set; }
        [Inject] public LevelToObjectivesSignal levelToObjectives { get; set; }
        [Inject] public InitBoardItemStackSignal initBoardItemStack { get; set; }
        [Inject] public StartGameSignal startGame { get; set; }

        public override void Execute()
        {
            round.maxMoves = level.maxMoves;
            user.isFirstBuyStepInLevel = true;
            boss.currentBossData = gameConfig.GetBoss(level.bossName);
            levelToObjectives.Dispatch(objectives.levelObjectives, objectives.description);

            var view = (GameContextView)context.GetContextView();
            var mediator = GameMediator_UGUI.Instance;
            mediator.boardView = view.boardView;
            mediator.tutorialView = view.tutorialView;
            // Injection must come before OnRegister so the mediator's injected members are set
            // when it registers.
            injectionBinder.injector.Inject(mediator);
            injectionBinder.injector.Inject(LevelObjectiveSingleton.Instance);
            mediator.OnRegister();

            // Create rebuilds every cell and clears allIndices, so the loop below fills it afresh;
            // indices are added in ascending order, keeping the list in index order.
            board.Create();
            for (int i = 0; i < board.count; i++)
            {
                // The field row is shifted by scrollOffset: with an offset of 2, index 8 reads
                // column 8 % 7 = 1 and row 8 / 7 + 2 = 3.
                string field = level.GetFromLayer("fields", "types", board.GetGridX(i), board.GetGridY(i) + board.scrollOffset);
                // A missing or "-" field marks a cell that is out of play.
                if (field != null && field != "-") board.allIndices.Add(i);
            }
            // Item stacks are sent in a second pass so IsOnBoard already sees the full set of
            // cells in play; every cell is sent, those out of play with false.
            for (int i = 0; i < board.count; i++)
            {
                initBoardItemStack.Dispatch(i, board.GetLayers(i), board.IsOnBoard(i));
            }
            calmefen.UIManager.OpenUI<GameHudView_UGUI>();
            calmefen.UIManager.OpenUI<GameSkillView_UGUI>();
            startGame.Dispatch();
        }
    }

    /// <summary>
    /// The cross-context signals the game bound, so they can be found again.
    /// </summary>
    public interface ICrossContextSignalCache
    {
        IList<BaseSignal> signals { get; }
    }

    public class CrossContextSignalCache : ICrossContextSignalCache
    {
        public IList<BaseSignal> signals { get; } = new List<BaseSignal>();
    }

    // The signals that run the level's commands that nothing else names a signal for.
    public class LevelToObjectivesSignal : Signal<IList<ObjectiveProgress>, ReturnValue<string>> { }
    public class RestartLevelSignal : Signal<string> { }
    public class SetToNormalFieldSignal : Signal<Entitas.Entity> { }
    public class GetLuckyBonusSignal : Signal<bool> { }
    public class CustomLevelSignal : Signal { }

    /// <summary>
    /// The view of the board: the item views under it, and whether it takes taps and drags.
    /// </summary>
    public class BoardView : MonoBehaviour
    {
        public bool acceptingInput;

        public ComponentEffectView CreateViewComponent(string prefabId, string id)
        {
            // Each view is a child of the board, so ClearBoard also removes it.
            var go = new GameObject(id);
            go.transform.SetParent(transform, false);
            return go.AddComponent<ComponentEffectView>();
        }

        /// <summary>
        /// The engine tells GlobalGameInput_UGUI which cell a touch is on; nothing is needed per cell here.
        /// </summary>
        public void AddTouchCollider(int index)
        {
        }

        public void ClearBoard()
        {
            // Destroy takes effect at the end of the frame, so destroying children while iterating
            // over the transform does not disturb the loop.
            foreach (Transform child in transform) Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// The tutorial's helping hand over the board.
    /// </summary>
    public class TutorialView : MonoBehaviour
    {
        public IList<int> helpingHand = new List<int>();

        public void AnimateHelpingHand(IList<int> cells)
        {
            // The caller's list is kept itself, not copied, so later changes to it show here.
            helpingHand = cells;
        }

        public void HideHelpingHand()
        {
            // A new empty list is assigned rather than clearing the old one, so a list a caller
            // passed earlier is left unchanged.
            helpingHand = new List<int>();
        }
    }

    public class TutorialViewData
    {
        public IList<int> helpingHand = new List<int>();
    }
}
