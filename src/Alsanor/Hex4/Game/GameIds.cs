namespace Alsanor.Hex4
{
    /// <summary>
    /// The steps of a level; IGamePhases holds the current one.
    /// </summary>
    public enum PhaseType
    {
        None,
        ReceivingInput,
        ActivatingCompanion,
        ActivatingBoost,
        SwitcherSystem,
        Scoring,
        HandleItems,
        RenderResult,
        RenderDissolving,
        CleanUp,
        RenderRefilling,
        AutoMerge,
        TurnEndActions,
        Pausing,
        Winning,
        Losing,
        LastHurrahRenderItemPlacing,
        LastHurrahHandleItems,
        LastHurrahScoring,
        LastHurrahRenderFireworks,
        LastHurrahCleanUp
    }

    /// <summary>
    /// What a board entity is; the level codes name them (see InitItem).
    /// </summary>
    public enum ItemTypeId
    {
        None,
        Field,
        Cover,
        Empty,
        NormalGem,
        WindowGem,
        BlockingGem,
        Glue,
        Layered,
        Dirt,
        Drop1,
        Drop2,
        Drop3,
        EventDrop1,
        TreasureBoxDrop1,
        Cream,
        Bricks,
        CreamFactory,
        RoundBomb,
        LineBomb,
        Rainbow,
        StarBomb,
        TriLineBomb,
        DoubleRoundBomb,
        TriRoundBomb,
        DoubleRainbow,
        RainBomb,
        RainbowBomb,
        RainBullet,
        Climber,
        Boss,
        BossPart,
        TreasureBox,
        TreasureBoxPart,
        Wheel,
        Snake,
        Cannon,
        CannonGem,
        QuestionGem,
        Ican,
        Stone,
        Cleaner,
        Key
    }

    /// <summary>
    /// Gem colours; level data names them "Color" + digit, "?" is Random.
    /// </summary>
    public enum ColorId { None, Random, Color1, Color2, Color3, Color4, Color5, Color6 }

    public enum GameMode { Running, Tutorial }

    public enum ActionType { None, Swap, Boost, Companion }

    public enum CompanionState { None, Charging, Ready, Activated, Disable }

    public enum CompanionInputType { None, Cell }

    public enum ItemEventId { Idle, Hint, Bomb_Standby, Dissolve, Hit }

    /// <summary>
    /// The in-level props; the names equal ItemConstants.ITEM_EFFECT_ID's.
    /// </summary>
    public enum BoostType { AddScore, AddStep, ChargeSkill, RandomBomb, CompositeItems, TileClear, Hailstorm, ItemSwap, GemSort }

    public enum VoiceId { standby, startLevel, victory, defeat, area_switch }

    public enum UIAnimationID { STAGE_COMPANION_FLY_HEAD }

    /// <summary>
    /// Ids of the components a board entity holds.
    /// </summary>
    public static class CId
    {
        public const int ItemType = 0, BoardPosition = 1, ItemColor = 2, ItemEvents = 3, ViewComponent = 4, Delay = 5, DelayDestroy = 6,
            ItemEventsBaseDelay = 7, Hitpoints = 8, ScoringValue = 9, ToBeScored = 10, Normal_Gem = 11, Activatable = 12, Activated = 13,
            PlaySound = 14, SwapBlocking = 15, Climbing = 16, NoChangeColor = 17, Factory = 18, HitStopping = 19, DestroyStopping = 20,
            Hitable = 21, Droppable = 22;
    }

    public static partial class ItemConstants
    {
        /// <summary>
        /// A prop's effect, by the item config's "effect_id" name.
        /// </summary>
        public enum ITEM_EFFECT_ID { AddScore, AddStep, ChargeSkill, RandomBomb, CompositeItems, TileClear, Hailstorm, ItemSwap, GemSort }
    }
}
