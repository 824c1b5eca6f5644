/*
 * Builds board items on existing entities: each Init method goes through Set, which drops the old
 * view and all components, then adds an ItemType, a BoardPosition, an optional ItemColor and
 * Hitpoints, and marker Flag components under the CId ids the rules query. Gem and Bomb wrap Set
 * to add the Hitable flag and a ScoringValue; the other Init methods call Set directly. Items
 * built with a view announce it through AddViewComponentSignal. ItemHelper reads the injected
 * board's Covers and Items layers by those same component ids. BombMergeConstants classifies types
 * by enum range.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Turns a board entity into an item: its type, board position, colour, hitpoints, score and the
    /// flags the rules read. Items get a view.
    /// </summary>
    public interface IItemFactory
    {
        void InitField(Entity e, string type, int index, bool fromLevelData);
        void InitCover(Entity e, string type, int index, bool fromLevelData);
        void InitEmptyItem(Entity e, int index, LayerId layer);
        void InitNormalGem(Entity e, int index, ColorId color);
        void InitWindowGem(Entity e, int index);
        void InitBlockingGem(Entity e, int index);
        void InitGlue(Entity e, int index);
        void InitLayeredItem(Entity e, int index, bool fromLevelData, int hitpoints);
        void InitDirtGem(Entity e, int index, bool fromLevelData, int hitpoints);
        void InitDroppingItem(Entity e, int index, ItemTypeId type);
        void InitEventDroppingItem(Entity e, int index, ItemTypeId type);
        void InitTreasureBoxDroppingItem(Entity e, int index, int treasureNum, ItemTypeId type);
        void InitCreamItem(Entity e, int index);
        void InitBricks(Entity e, int index);
        void InitCreamFactoryItem(Entity e, int index);
        void InitRoundBomb(Entity e, int index);
        void InitLineBomb(Entity e, int index);
        void InitRainbow(Entity e, int index);
        void InitStarBomb(Entity e, int index);
        void InitTriLineBomb(Entity e, int index);
        void InitDoubleRoundBomb(Entity e, int index);
        void InitTriRoundBomb(Entity e, int index);
        void InitDoubleRainbow(Entity e, int index);
        void InitClimber(Entity e, int index, ColorId color);
        void InitBoss(Entity e, int index);
        void InitBossPart(Entity e, int index);
        void InitTreasureBox(Entity e, int index);
        void InitTreasureBoxPart(Entity e, int index);
        void InitWheel(Entity e, int index, bool fromLevelData, int hitpoints);
        void InitSnake(Entity e, int index);
        void InitCannon(Entity e, int index, bool isRight);
        void InitCannonGem(Entity e, int index, ColorId color, int direction);
        void InitQuestionGem(Entity e, int index, ColorId color);
        void InitIcanItem(Entity e, int index, bool fromLevelData, int hitpoints);
        void InitStone(Entity e, int index);
        void InitCleaner(Entity e, int index, bool isReverse, int direction);
        void InitKey(Entity e, int index, ColorId color);
    }

    public class ItemFactory : IItemFactory
    {
        /// <summary>
        /// Points a removed gem and a removed bomb are worth.
        /// </summary>
        public const int GEM_SCORE = 20, BOMB_SCORE = 60;

        /// <summary>
        /// IsBlockingOrGlue tests SwapBlocking, so every item built with BLOCK counts there, not
        /// only blocking gems and glue.
        /// </summary>
        const int HIT = CId.Hitable, BLOCK = CId.SwapBlocking;

        /// <summary>
        /// Filled by injection; only InitBoss reads it, for the boss's hitpoints.
        /// </summary>
        [Inject] public IBoss boss { get; set; }
        /// <summary>
        /// Set dispatches this for every item built with a view.
        /// </summary>
        [Inject] public AddViewComponentSignal addViewComponent { get; set; }

        /// <summary>
        /// A null or "-" code gives an Empty entity; any other code gives a Field. Neither gets a
        /// view.
        /// </summary>
        public void InitField(Entity e, string type, int index, bool fromLevelData) { Set(e, index, type == null || type == "-" ? ItemTypeId.Empty : ItemTypeId.Field, false); }
        public void InitCover(Entity e, string type, int index, bool fromLevelData)
        {
            // A real cover gets 1 hitpoint and SwapBlocking, but no Hitable flag and no view.
            if (type == null || type == "-") Set(e, index, ItemTypeId.Empty, false);
            else Set(e, index, ItemTypeId.Cover, false, ColorId.None, 1, BLOCK);
        }
        public void InitEmptyItem(Entity e, int index, LayerId layer) { Set(e, index, ItemTypeId.Empty, false); }
        /// <summary>
        /// Normal gems are flagged Normal_Gem and Droppable; Gem adds Hitable and GEM_SCORE.
        /// </summary>
        public void InitNormalGem(Entity e, int index, ColorId color) { Gem(e, index, ItemTypeId.NormalGem, color, CId.Normal_Gem, CId.Droppable); }
        /// <summary>
        /// Zero hitpoints means Set adds no Hitpoints component at all.
        /// </summary>
        public void InitWindowGem(Entity e, int index) { Set(e, index, ItemTypeId.WindowGem, true, ColorId.None, 0, HIT); }
        public void InitBlockingGem(Entity e, int index) { Set(e, index, ItemTypeId.BlockingGem, true, ColorId.None, 0, BLOCK); }
        public void InitGlue(Entity e, int index) { Set(e, index, ItemTypeId.Glue, true, ColorId.None, 1, HIT, BLOCK); }
        /// <summary>
        /// The hitpoints pass through Hp, so 3 stays 3, while 0 or -1 becomes 1.
        /// </summary>
        public void InitLayeredItem(Entity e, int index, bool fromLevelData, int hitpoints) { Set(e, index, ItemTypeId.Layered, true, ColorId.None, Hp(hitpoints), HIT, BLOCK); }
        public void InitDirtGem(Entity e, int index, bool fromLevelData, int hitpoints) { Set(e, index, ItemTypeId.Dirt, true, ColorId.None, Hp(hitpoints), HIT); }
        /// <summary>
        /// The given type (e.g. Drop1) is kept. Dropping items are Droppable, have no Hitable flag
        /// and no score.
        /// </summary>
        public void InitDroppingItem(Entity e, int index, ItemTypeId type) { Set(e, index, type, true, ColorId.None, 0, CId.Droppable); }
        public void InitEventDroppingItem(Entity e, int index, ItemTypeId type) { InitDroppingItem(e, index, type); }
        public void InitTreasureBoxDroppingItem(Entity e, int index, int treasureNum, ItemTypeId type) { InitDroppingItem(e, index, type); }
        public void InitCreamItem(Entity e, int index) { Set(e, index, ItemTypeId.Cream, true, ColorId.None, 1, HIT, BLOCK); }
        public void InitBricks(Entity e, int index) { Set(e, index, ItemTypeId.Bricks, true, ColorId.None, 1, HIT, BLOCK); }
        public void InitCreamFactoryItem(Entity e, int index)
        {
            Set(e, index, ItemTypeId.CreamFactory, true, ColorId.None, 0, BLOCK);
            // The factory component is added after Set, since Set's RemoveAllComponents would
            // otherwise clear it.
            e.AddComponent<FactoryType>(CId.Factory).type = FactoryType.CREAM;
        }
        public void InitRoundBomb(Entity e, int index) { Bomb(e, index, ItemTypeId.RoundBomb); }
        public void InitLineBomb(Entity e, int index) { Bomb(e, index, ItemTypeId.LineBomb); }
        public void InitRainbow(Entity e, int index) { Bomb(e, index, ItemTypeId.Rainbow); }
        public void InitStarBomb(Entity e, int index) { Bomb(e, index, ItemTypeId.StarBomb); }
        public void InitTriLineBomb(Entity e, int index) { Bomb(e, index, ItemTypeId.TriLineBomb); }
        public void InitDoubleRoundBomb(Entity e, int index) { Bomb(e, index, ItemTypeId.DoubleRoundBomb); }
        public void InitTriRoundBomb(Entity e, int index) { Bomb(e, index, ItemTypeId.TriRoundBomb); }
        public void InitDoubleRainbow(Entity e, int index) { Bomb(e, index, ItemTypeId.DoubleRainbow); }
        public void InitClimber(Entity e, int index, ColorId color) { Gem(e, index, ItemTypeId.Climber, color, CId.Climbing); }
        /// <summary>
        /// Without current boss data the boss gets 1 hitpoint. Data with 0 or fewer hitpoints
        /// leaves it without a Hitpoints component, because Set skips non-positive values.
        /// </summary>
        public void InitBoss(Entity e, int index) { Set(e, index, ItemTypeId.Boss, true, ColorId.None, boss.currentBossData == null ? 1 : boss.currentBossData.hitpoints, HIT, BLOCK); }
        public void InitBossPart(Entity e, int index) { Set(e, index, ItemTypeId.BossPart, true, ColorId.None, 0, HIT, BLOCK); }
        public void InitTreasureBox(Entity e, int index) { Set(e, index, ItemTypeId.TreasureBox, true, ColorId.None, 1, HIT, BLOCK); }
        public void InitTreasureBoxPart(Entity e, int index) { Set(e, index, ItemTypeId.TreasureBoxPart, true, ColorId.None, 0, HIT, BLOCK); }
        public void InitWheel(Entity e, int index, bool fromLevelData, int hitpoints) { Set(e, index, ItemTypeId.Wheel, true, ColorId.None, Hp(hitpoints), HIT, BLOCK); }
        public void InitSnake(Entity e, int index) { Set(e, index, ItemTypeId.Snake, true, ColorId.None, 0, BLOCK); }
        public void InitCannon(Entity e, int index, bool isRight) { Set(e, index, ItemTypeId.Cannon, true, ColorId.None, 0, BLOCK); }
        public void InitCannonGem(Entity e, int index, ColorId color, int direction) { Gem(e, index, ItemTypeId.CannonGem, color); }
        /// <summary>
        /// NoChangeColor is added on top of Gem's flags.
        /// </summary>
        public void InitQuestionGem(Entity e, int index, ColorId color) { Gem(e, index, ItemTypeId.QuestionGem, color, CId.NoChangeColor); }
        public void InitIcanItem(Entity e, int index, bool fromLevelData, int hitpoints) { Set(e, index, ItemTypeId.Ican, true, ColorId.None, Hp(hitpoints), HIT); }
        public void InitStone(Entity e, int index) { Set(e, index, ItemTypeId.Stone, true, ColorId.None, 0, BLOCK); }
        public void InitCleaner(Entity e, int index, bool isReverse, int direction) { Set(e, index, ItemTypeId.Cleaner, true, ColorId.None, 0, BLOCK); }
        public void InitKey(Entity e, int index, ColorId color) { Gem(e, index, ItemTypeId.Key, color, CId.Droppable); }

        /// <summary>
        /// No hitpoints override (-1) leaves one.
        /// </summary>
        static int Hp(int hitpoints) { return hitpoints > 0 ? hitpoints : 1; }

        /// <summary>
        /// Gems never get a Hitpoints component, since Set is passed 0.
        /// </summary>
        void Gem(Entity e, int index, ItemTypeId type, ColorId color, params int[] flags)
        {
            // Random.Range on ints excludes its upper bound, hence the +1. In enum order Color1 is
            // 2 and Color6 is 7, so Range(2, 8) yields 2 to 7, i.e. Color1 to Color6.
            Set(e, index, type, true, color == ColorId.Random ? (ColorId)Random.Range((int)ColorId.Color1, (int)ColorId.Color6 + 1) : color, 0, flags);
            // Hitable is added here rather than through the flags, so every gem kind gets it.
            e.AddComponent<Flag>(HIT);
            e.AddComponent<ScoringValue>(CId.ScoringValue).amount = GEM_SCORE;
        }

        void Bomb(Entity e, int index, ItemTypeId type)
        {
            // Bombs carry no colour and no hitpoints; Activatable marks them as items that can be
            // set off.
            Set(e, index, type, true, ColorId.None, 0, CId.Activatable, HIT);
            e.AddComponent<ScoringValue>(CId.ScoringValue).amount = BOMB_SCORE;
        }

        void Set(Entity e, int index, ItemTypeId type, bool withView, ColorId color = ColorId.None, int hitpoints = 0, params int[] flags)
        {
            // The old view is reached before RemoveAllComponents, because afterwards its
            // ViewComponent is gone.
            var old = e.GetComponent<ViewComponent>(CId.ViewComponent);
            if (old != null && old.view != null) old.view.Remove(0);
            e.RemoveAllComponents();
            e.AddComponent<ItemType>(CId.ItemType).id = type;
            e.AddComponent<BoardPosition>(CId.BoardPosition).index = index;
            // A None colour adds no ItemColor, so colourless items report null for that component.
            if (color != ColorId.None) e.AddComponent<ItemColor>(CId.ItemColor).id = color;
            if (hitpoints > 0) e.AddComponent<Hitpoints>(CId.Hitpoints).amount = hitpoints;
            // Each id in flags becomes a plain Flag component; the rules only test whether it is
            // present.
            foreach (var f in flags) e.AddComponent<Flag>(f);
            if (withView)
            {
                var view = e.AddComponent<ViewComponent>(CId.ViewComponent);
                // The prefab is named after the type, e.g. "RoundBomb".
                view.prefabId = type.ToString();
                addViewComponent.Dispatch(view, e.creationIndex.ToString());
            }
        }
    }

    /// <summary>
    /// Questions about the items in play.
    /// </summary>
    public interface IItemHelper
    {
        bool IsCoverConstrain(int index);
        bool IsBlockingOrGlue(int index);
        List<Entity> GetItemsOfCId(int componentId);
    }

    public class ItemHelper : IItemHelper
    {
        [Inject] public IBoard board { get; set; }

        /// <summary>
        /// Whether a removed item of that type flies to the objective banner.
        /// </summary>
        public static bool itemTypeCanFly(ItemTypeId type)
        {
            // Board structure (None, Empty, Field, Cover) never flies to the banner; every other
            // type can.
            return type != ItemTypeId.None && type != ItemTypeId.Empty && type != ItemTypeId.Field && type != ItemTypeId.Cover;
        }

        public bool IsCoverConstrain(int index)
        {
            // InitCover stores Empty for a "-" code, so this is true at exactly the indices that
            // hold a Cover.
            return board.GetItemAt(LayerId.Covers, index).GetComponent<ItemType>(CId.ItemType).id != ItemTypeId.Empty;
        }

        public bool IsBlockingOrGlue(int index)
        {
            // This is only a SwapBlocking test, so it is also true for items such as Stone, Wheel
            // or Cream.
            return board.GetItemAt(LayerId.Items, index).HasComponent(CId.SwapBlocking);
        }

        /// <summary>
        /// Scans the Items layer at each index of board.allIndices and returns a new list in that
        /// order, empty when no item has the component.
        /// </summary>
        public List<Entity> GetItemsOfCId(int componentId)
        {
            var items = new List<Entity>();
            foreach (var i in board.allIndices)
            {
                var item = board.GetItemAt(LayerId.Items, i);
                if (item.HasComponent(componentId)) items.Add(item);
            }
            return items;
        }
    }

    public static class BombMergeConstants
    {
        public static bool IsBomb(ItemTypeId type)
        {
            // This relies on declaration order: RoundBomb through RainBullet covers eleven types,
            // from RoundBomb to RainBullet. Inserting a type between them in ItemTypeId would make
            // it a bomb here.
            return type >= ItemTypeId.RoundBomb && type <= ItemTypeId.RainBullet;
        }
    }

    /// <summary>
    /// treasureBoxMap is an empty jagged array, so it has no rows to read.
    /// </summary>
    public static class TreasureBoxConstants
    {
        /// <summary>
        /// Per level (row levelNum - 1) the treasure box numbers; no shipped level holds a treasure-box drop.
        /// </summary>
        public static int[][] treasureBoxMap = new int[0][];
    }
}
