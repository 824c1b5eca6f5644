using System.Collections.Generic;
using System.Linq;
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The moves of the level being played.
    /// </summary>
    public interface IRound
    {
        GameMode gameMode { get; set; }
        PhaseType pausedPhase { get; set; }
        ActionType lastActionType { get; set; }
        bool createPossibleMove { get; set; }
        bool showHint { get; set; }
        int moves { get; set; }
        int maxMoves { get; set; }
        /// <summary>
        /// Moves used out of the budget, 0 to 1.
        /// </summary>
        float progress { get; }
        int GetExtraWinningCondition(ItemTypeId type);
        int GetLeftMoves();
    }

    public class Round : IRound
    {
        public GameMode gameMode { get; set; }
        public PhaseType pausedPhase { get; set; }
        public ActionType lastActionType { get; set; }
        public bool createPossibleMove { get; set; } = true;
        public bool showHint { get; set; } = true;
        public int moves { get; set; }
        public int maxMoves { get; set; }
        public float progress { get { return maxMoves == 0 ? 0 : (float)moves / maxMoves; } }

        /// <summary>
        /// Nothing adds to a goal during a round.
        /// </summary>
        public int GetExtraWinningCondition(ItemTypeId type) { return 0; }

        public int GetLeftMoves() { return maxMoves - moves; }
    }

    /// <summary>
    /// The current phase of the level. Phases that go on by themselves hand over to their next step
    /// on the following frame (Update).
    /// </summary>
    public interface IGamePhases
    {
        PhaseType currentType { get; }
        void Enter(PhaseType type);
        void Update();
    }

    public class GamePhases : IGamePhases
    {
        [Inject] public ILastHurrah lastHurrah { get; set; }
        [Inject] public PrepareNextMoveSignal prepareNextMove { get; set; }
        [Inject] public RefillGemSignal refillGem { get; set; }
        [Inject] public EnterHandleItemsSignal handleItems { get; set; }
        [Inject] public LastHurrahHandleItemPlacingSignal placeItems { get; set; }
        [Inject] public HandleLastHurrahPhaseSignal lastHurrahPhase { get; set; }

        public PhaseType currentType { get; private set; }

        public void Enter(PhaseType type)
        {
            currentType = type;
        }

        public void Update()
        {
            switch (currentType)
            {
                case PhaseType.RenderRefilling:
                    refillGem.Dispatch();
                    // The last hurrah's refill ends its sequence; in play the next move is prepared
                    // each frame until PrepareNextMove moves on.
                    if (lastHurrah.nextPhase == PhaseType.RenderRefilling)
                    {
                        lastHurrah.nextPhase = PhaseType.Winning;
                        lastHurrahPhase.Dispatch();
                    }
                    else
                    {
                        prepareNextMove.Dispatch();
                    }
                    break;
                case PhaseType.LastHurrahRenderItemPlacing:
                    placeItems.Dispatch();
                    break;
                case PhaseType.LastHurrahHandleItems:
                    handleItems.Dispatch();
                    lastHurrahPhase.Dispatch();
                    break;
                case PhaseType.LastHurrahScoring:
                case PhaseType.LastHurrahRenderFireworks:
                case PhaseType.LastHurrahCleanUp:
                    lastHurrahPhase.Dispatch();
                    break;
            }
        }
    }

    public interface IScore
    {
        int amount { get; }
        void AddScore(int amount, int index);
        void SetMultiplier(int multiplier);
    }

    public class Score : IScore
    {
        int multiplier = 1;

        public int amount { get; private set; }

        /// <summary>
        /// Points scored at a board index, times the multiplier in force; the level's first points are told
        /// (LevelFirstScore).
        /// </summary>
        public void AddScore(int amount, int index)
        {
            if (this.amount == 0 && amount > 0) EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.LevelFirstScore());
            this.amount += amount * multiplier;
        }

        public void SetMultiplier(int multiplier) { this.multiplier = multiplier; }
    }

    /// <summary>
    /// What the level asks for and what was collected: colours and item types, and the items still
    /// flying to the objective banner (not counted until they land).
    /// </summary>
    public interface IObjectives
    {
        IDictionary<ColorId, int> colors { get; }
        IDictionary<ItemTypeId, int> types { get; }
        IDictionary<ulong, Objectives.Flying> ColorsFlying { get; }
        IDictionary<ulong, Objectives.Flying> TypesFlying { get; }
        /// <summary>
        /// The level's objectives and their description, from LevelToObjectives.
        /// </summary>
        IList<ObjectiveProgress> levelObjectives { get; }
        ReturnValue<string> description { get; }
        int GetColorCount(List<ColorId> colors);
        int GetTypeCount(ItemTypeId type);
        /// <summary>
        /// The moves in which at least count items of these types were collected.
        /// </summary>
        int GetMoveCoutOfItemType(List<ItemTypeId> types, int count);
        void AddColorFlying(ulong creationIndex, int conditionIndex, ColorId color);
        void AddTypeFlying(ulong creationIndex, int conditionIndex, ItemTypeId type);
        void Collect(Entity item);
    }

    public class Objectives : IObjectives
    {
        public class Flying
        {
            public int ConditionIndex;
            public ColorId color;
            public ItemTypeId type;
        }

        public IDictionary<ColorId, int> colors { get; } = new Dictionary<ColorId, int>();
        public IDictionary<ItemTypeId, int> types { get; } = new Dictionary<ItemTypeId, int>();
        public IDictionary<ulong, Flying> ColorsFlying { get; } = new Dictionary<ulong, Flying>();
        public IDictionary<ulong, Flying> TypesFlying { get; } = new Dictionary<ulong, Flying>();
        public IList<ObjectiveProgress> levelObjectives { get; } = new List<ObjectiveProgress>();
        public ReturnValue<string> description { get; } = new ReturnValue<string>();
        [Inject] public IRound round { get; set; }
        // The items collected per move and type.
        readonly Dictionary<(int move, ItemTypeId type), int> typesByMove = new Dictionary<(int, ItemTypeId), int>();

        public int GetColorCount(List<ColorId> colors)
        {
            int count = 0;
            foreach (var c in colors)
            {
                this.colors.TryGetValue(c, out int n);
                count += n - ColorsFlying.Values.Count(f => f.color == c);
            }
            return count;
        }

        public int GetTypeCount(ItemTypeId type)
        {
            types.TryGetValue(type, out int n);
            return n - TypesFlying.Values.Count(f => f.type == type);
        }

        public int GetMoveCoutOfItemType(List<ItemTypeId> types, int count)
        {
            return typesByMove.Where(p => types.Contains(p.Key.type)).GroupBy(p => p.Key.move).Count(g => g.Sum(p => p.Value) >= count);
        }

        public void AddColorFlying(ulong creationIndex, int conditionIndex, ColorId color)
        {
            ColorsFlying[creationIndex] = new Flying { ConditionIndex = conditionIndex, color = color };
        }

        public void AddTypeFlying(ulong creationIndex, int conditionIndex, ItemTypeId type)
        {
            TypesFlying[creationIndex] = new Flying { ConditionIndex = conditionIndex, type = type };
        }

        public void RemoveConditionFlying(ulong creationIndex)
        {
            ColorsFlying.Remove(creationIndex);
            TypesFlying.Remove(creationIndex);
        }

        /// <summary>
        /// Counts a removed item's colour and type, the type also for the move being played.
        /// </summary>
        public void Collect(Entity item)
        {
            var color = item.GetComponent<ItemColor>(CId.ItemColor);
            if (color != null) colors[color.id] = (colors.TryGetValue(color.id, out int c) ? c : 0) + 1;
            var type = item.GetComponent<ItemType>(CId.ItemType);
            if (type == null) return;
            types[type.id] = (types.TryGetValue(type.id, out int t) ? t : 0) + 1;
            var key = (round.moves, type.id);
            typesByMove[key] = (typesByMove.TryGetValue(key, out int m) ? m : 0) + 1;
        }
    }

    /// <summary>
    /// One objective as the HUD shows it: the count, the target, its icons and label.
    /// </summary>
    public class ObjectiveProgress
    {
        public int current;
        public int target;
        public ItemTypeId type;
        public List<ColorId> colors;
        public List<string> objectiveIcons = new List<string>();
        public string displayText;
        public bool isHideLabel;

        public ObjectiveProgress(int current, int target)
        {
            this.current = current;
            this.target = target;
        }

        public ObjectiveProgress(int current, int target, ItemTypeId type) : this(current, target)
        {
            this.type = type;
            objectiveIcons.Add(type.ToString());
        }

        public ObjectiveProgress(int current, int target, List<ColorId> colors, IColors colorIds) : this(current, target)
        {
            this.colors = colors;
            foreach (var c in colors) objectiveIcons.Add(colorIds.GetSpriteId(c));
        }
    }

    /// <summary>
    /// The level's colour goal: an amount of gems of any of these colours.
    /// </summary>
    public class ColorWinningCondition
    {
        public List<ColorId> colors = new List<ColorId>();
        public int amount;
    }

    public interface IColors
    {
        ColorId GetColorId(string name);
        string GetSpriteId(ColorId color);
    }

    public class Colors : IColors
    {
        /// <summary>
        /// An unknown name is no colour.
        /// </summary>
        public ColorId GetColorId(string name) { return System.Enum.TryParse(name, out ColorId c) ? c : ColorId.None; }

        public string GetSpriteId(ColorId color) { return color.ToString(); }
    }

    /// <summary>
    /// The round's figures the win, the tracking and the server log read.
    /// </summary>
    public interface IRoundStats
    {
        List<int> possibleMovesHistory { get; }
        List<int> cascadesHistory { get; }
        List<int> movesCompanionChargedHistory { get; }
        Dictionary<string, int> itemsBought { get; }
        int skillUseTime { get; set; }
        /// <summary>
        /// The combos (matches a refill made by itself) of the round.
        /// </summary>
        int amountCombo { get; set; }
        int score { get; set; }
        int stars { get; set; }
        int moves { get; set; }
        RoundStats.Result result { get; set; }
        int extraMovesBought { get; }
        int boostsUsed { get; }
        int purchasedBoostsUsed { get; }
        int extraBoostBought { get; }
        int objectiveItemsRequired { get; }
        int objectiveItemsCollected { get; }
        int singleMovesCreated { get; }
        int doubleMovesCreated { get; }
        int bulletsCreated { get; }
        int bombsCreated { get; }
        int rainbowsCreated { get; }
        int supersMerged { get; }
        bool companionUsed { get; }
        int companionPrechargeHelpersAmount { get; }
        int movesCompanionCharged { get; }
        int companionRequiredCharge { get; }
        int companionTotalCharge { get; }
    }

    public class RoundStats : IRoundStats
    {
        public enum Result { None, Won, Lost, Quit }

        public List<int> possibleMovesHistory { get; } = new List<int>();
        public List<int> cascadesHistory { get; } = new List<int>();
        public List<int> movesCompanionChargedHistory { get; } = new List<int>();
        public Dictionary<string, int> itemsBought { get; } = new Dictionary<string, int>();
        public int skillUseTime { get; set; }
        public int amountCombo { get; set; }
        public int score { get; set; }
        public int stars { get; set; }
        public int moves { get; set; }
        public Result result { get; set; }
        public int extraMovesBought { get; set; }
        public int boostsUsed { get; set; }
        public int purchasedBoostsUsed { get; set; }
        public int extraBoostBought { get; set; }
        public int objectiveItemsRequired { get; set; }
        public int objectiveItemsCollected { get; set; }
        public int singleMovesCreated { get; set; }
        public int doubleMovesCreated { get; set; }
        public int bulletsCreated { get; set; }
        public int bombsCreated { get; set; }
        public int rainbowsCreated { get; set; }
        public int supersMerged { get; set; }
        public bool companionUsed { get; set; }
        public int companionPrechargeHelpersAmount { get; set; }
        public int movesCompanionCharged { get; set; }
        public int companionRequiredCharge { get; set; }
        public int companionTotalCharge { get; set; }
    }

    public interface IBoss
    {
        BossData currentBossData { get; set; }
        bool executedAction { get; set; }
        bool isStunned { get; set; }
        bool isWake { get; set; }
        int currentActionIndex { get; set; }
        int hitNumInStunned { get; set; }
    }

    public class Boss : IBoss
    {
        public BossData currentBossData { get; set; }
        public bool executedAction { get; set; }
        public bool isStunned { get; set; }
        public bool isWake { get; set; }
        public int currentActionIndex { get; set; }
        public int hitNumInStunned { get; set; }
    }

    /// <summary>
    /// The companion: it charges from removed gems and, once ready, its skill can be released.
    /// </summary>
    public interface ICompanion
    {
        CompanionState state { get; set; }
        CompanionInputType inputType { get; set; }
        int skillID { get; set; }
        float requiredCharge { get; }
        float charge { get; set; }
        void Charge(float amount, Entity source);
    }

    public class Companion : ICompanion
    {
        public const float REQUIRED_CHARGE = 100;

        public CompanionState state { get; set; }
        public CompanionInputType inputType { get; set; }
        public int skillID { get; set; }
        public float requiredCharge { get { return REQUIRED_CHARGE; } }
        public float charge { get; set; }

        /// <summary>
        /// Only a charging companion takes charge; a full charge makes it ready, and the skill's energy is
        /// stored (the game mediator's EnergyStorageArg).
        /// </summary>
        public void Charge(float amount, Entity source)
        {
            if (state != CompanionState.Charging) return;
            charge = System.Math.Min(requiredCharge, charge + amount);
            if (charge < requiredCharge) return;
            state = CompanionState.Ready;
            EventManagerExtensionsClass.InvokeEvent(this, GameMediator_UGUI.Instance.energyStorageArgCach);
        }
    }

    /// <summary>
    /// The in-level prop being used: activating it waits for a cell, HandleInput applies it there.
    /// </summary>
    public interface IBoost
    {
        BoostType type { get; }
        void Activate(BoostType type);
        void HandleInput(int index);
    }

    public class BoostData
    {
        public int amount;
    }

    public interface IHint
    {
        IList<Entity> hintedItems { get; }
        PossibleMove suggestedMove { get; set; }
    }

    public class Hint : IHint
    {
        public IList<Entity> hintedItems { get; } = new List<Entity>();
        public PossibleMove suggestedMove { get; set; }
    }

    public class Move
    {
        public int origin = -1;
        public int target = -2;
    }

    /// <summary>
    /// A swap that would match: its cells and the combos it makes.
    /// </summary>
    public class PossibleMove
    {
        public Move move = new Move();
        public bool isAlwaysSwappable;
        public IList<Combo> resultingCombos = new List<Combo>();
    }

    public class Combo
    {
        public IList<Entity> items = new List<Entity>();
    }

    public interface IFindPossibleMovesHelper
    {
        /// <summary>
        /// Adds to result the swaps among indices that would match.
        /// </summary>
        void Execute(IList<PossibleMove> result, IList<int> indices, bool firstOnly, bool collectCombos);
    }

    /// <summary>
    /// The move being made with taps or a drag.
    /// </summary>
    public interface ICurrentMove
    {
        bool dragStarted { get; set; }
        int origin { get; set; }
        int target { get; set; }
    }

    public class CurrentMove : ICurrentMove
    {
        public bool dragStarted { get; set; }
        public int origin { get; set; } = -1;
        public int target { get; set; } = -2;
    }

    public class PairData
    {
        public int start, end;
        public bool isEnd;

        public PairData(int start, int end, bool isEnd)
        {
            this.start = start;
            this.end = end;
            this.isEnd = isEnd;
        }
    }

    public interface ILastHurrah
    {
        int movesPlaced { get; set; }
        PhaseType nextPhase { get; set; }
        int lastRefillingCount { get; set; }
    }

    public class LastHurrah : ILastHurrah
    {
        public int movesPlaced { get; set; }
        public PhaseType nextPhase { get; set; }
        public int lastRefillingCount { get; set; }
    }

    public interface IDropping { bool shouldSpawn { get; set; } bool shouldSpawnTreasure { get; set; } }

    public class Dropping : IDropping { public bool shouldSpawn { get; set; } public bool shouldSpawnTreasure { get; set; } }

    public interface IClimber { bool shouldClimb { get; set; } }

    public class Climber : IClimber { public bool shouldClimb { get; set; } }

    public interface ICreamSpread { bool isSpiderSpreading { get; set; } bool isSpreading { get; set; } }

    public class CreamSpread : ICreamSpread { public bool isSpiderSpreading { get; set; } public bool isSpreading { get; set; } }

    /// <summary>
    /// The companion's passive skill in play; no passive skill is configured, so it changes nothing.
    /// </summary>
    public interface IPassiveSkillDataPerRound_Game { void FreezeMoveByCompanion(); }

    public class PassiveSkillDataPerRound_Game : IPassiveSkillDataPerRound_Game { public void FreezeMoveByCompanion() { } }

    public interface IEntityCache { }

    public class EntityCache : IEntityCache { }

}
