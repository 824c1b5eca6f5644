// Stands in for the game's match rules, which this source does not hold: which swaps match, what a swap,
// a bomb, a refill, a reshuffle, cream spreading, a prop and the companion's skill do. It answers from
// the board's real contents: three or more gems of one colour in a line on one of the hex axes match; a
// bomb clears its cell and the six around it; an item with hitpoints left over loses one a hit; a refill
// puts new gems into emptied cells.
using System.Collections.Generic;
using System.Linq;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class MatchRules
    {
        [Inject] public IBoard board { get; set; }
        [Inject] public IGamePhases phases { get; set; }
        [Inject] public IRound round { get; set; }
        [Inject] public IRoundStats roundStats { get; set; }
        [Inject] public IBoss boss { get; set; }
        [Inject] public IScore score { get; set; }
        [Inject] public IItemFactory itemFactory { get; set; }
        [Inject] public RemoveAndScoreItemHelper removeAndScore { get; set; }
        [Inject] public DissolveItemHelper dissolve { get; set; }
        [Inject] public ResetHintHelper resetHint { get; set; }
        [Inject] public CalculateObjectiveHitpointsSignal calculateObjectiveHitpoints { get; set; }

        public static bool IsNeighbor(IBoard board, int a, int b)
        {
            for (int d = 0; d < 6; d++) if (board.GetNeighbor(a, d) == b) return true;
            return false;
        }

        static bool Swappable(Entity e) { return !e.HasComponent(CId.SwapBlocking) && (e.HasComponent(CId.ItemColor) || e.HasComponent(CId.Activatable)); }

        static ColorId ColorOf(Entity e) { var c = e.GetComponent<ItemColor>(CId.ItemColor); return c == null ? ColorId.None : c.id; }

        /// <summary>
        /// The lines of three or more of one colour through the given cells, with colorAt giving each cell's colour.
        /// </summary>
        public static List<List<int>> Lines(IBoard board, System.Func<int, ColorId> colorAt, IEnumerable<int> cells)
        {
            var lines = new List<List<int>>();
            foreach (var i in cells)
            {
                var color = colorAt(i);
                if (color == ColorId.None) continue;
                for (int axis = 0; axis < 3; axis++)
                {
                    var line = new List<int> { i };
                    foreach (var d in new[] { axis, axis + 3 })
                    {
                        for (int n = board.GetNeighbor(i, d); n >= 0 && colorAt(n) == color; n = board.GetNeighbor(n, d)) line.Add(n);
                    }
                    line.Sort();
                    if (line.Count >= 3 && !lines.Any(l => l.SequenceEqual(line))) lines.Add(line);
                }
            }
            return lines;
        }

        public static List<PossibleMove> PossibleMoves(IBoard board, IList<int> indices, bool firstOnly)
        {
            var moves = new List<PossibleMove>();
            foreach (var a in indices)
            {
                for (int d = 1; d <= 3; d++)
                {
                    int b = board.GetNeighbor(a, d);
                    if (b < 0) continue;
                    Entity ea = board.GetItemAt(LayerId.Items, a), eb = board.GetItemAt(LayerId.Items, b);
                    if (!Swappable(ea) || !Swappable(eb)) continue;
                    var move = new PossibleMove { isAlwaysSwappable = ea.HasComponent(CId.Activatable) || eb.HasComponent(CId.Activatable) };
                    move.move.origin = a;
                    move.move.target = b;
                    foreach (var line in Lines(board, i => ColorOf(board.GetItemAt(LayerId.Items, i == a ? b : i == b ? a : i)), new[] { a, b }))
                    {
                        move.resultingCombos.Add(new Combo { items = line.Select(i => board.GetItemAt(LayerId.Items, i == a ? b : i == b ? a : i)).ToList() });
                    }
                    if (!move.isAlwaysSwappable && move.resultingCombos.Count == 0) continue;
                    moves.Add(move);
                    if (firstOnly) return moves;
                }
            }
            return moves;
        }

        /// <summary>
        /// Swaps two neighbouring items. A swap that matches nothing and holds no bomb is reverted and
        /// false is returned; otherwise the move is used, the matches and bombs resolved, and the board
        /// refills from the next frame on (RenderRefilling).
        /// </summary>
        public bool Swap(int a, int b)
        {
            if (!IsNeighbor(board, a, b)) return false;
            Entity ea = board.GetItemAt(LayerId.Items, a), eb = board.GetItemAt(LayerId.Items, b);
            if (!Swappable(ea) || !Swappable(eb)) return false;
            Place(eb, a);
            Place(ea, b);
            var bombs = new[] { ea, eb }.Where(e => e.HasComponent(CId.Activatable)).ToList();
            if (bombs.Count == 0 && Lines(board, At, new[] { a, b }).Count == 0)
            {
                Place(ea, a);
                Place(eb, b);
                return false;
            }
            resetHint.Execute();
            round.moves++;
            round.lastActionType = ActionType.Swap;
            boss.executedAction = false;
            foreach (var bomb in bombs) Explode(bomb);
            ResolveMatches();
            EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.BoardSwapSuccessArg());
            phases.Enter(PhaseType.RenderRefilling);
            return true;
        }

        ColorId At(int i) { return ColorOf(board.GetItemAt(LayerId.Items, i)); }

        void Place(Entity e, int index)
        {
            board.SetItemAt(LayerId.Items, index, e);
            e.EnsureComponent<BoardPosition>(CId.BoardPosition).index = index;
        }

        /// <summary>
        /// Removes every line on the board; returns whether there was one.
        /// </summary>
        public bool ResolveMatches()
        {
            var cells = Lines(board, At, board.allIndices).SelectMany(l => l).Distinct().ToList();
            foreach (var i in cells) Remove(board.GetItemAt(LayerId.Items, i));
            return cells.Count > 0;
        }

        /// <summary>
        /// A bomb goes with the hit-able items of the six cells around it.
        /// </summary>
        public void Explode(Entity bomb)
        {
            int index = bomb.GetComponent<BoardPosition>(CId.BoardPosition).index;
            Remove(bomb);
            for (int d = 0; d < 6; d++)
            {
                int n = board.GetNeighbor(index, d);
                if (n >= 0 && board.GetItemAt(LayerId.Items, n).HasComponent(CId.Hitable)) Remove(board.GetItemAt(LayerId.Items, n));
            }
        }

        /// <summary>
        /// Takes an item off, scores it and counts it for the objectives; one with hitpoints left over loses
        /// one instead, and the objectives count the hit.
        /// </summary>
        public void Remove(Entity item)
        {
            var pos = item.GetComponent<BoardPosition>(CId.BoardPosition);
            if (pos == null || board.GetItemAt(LayerId.Items, pos.index) != item) return;
            var hitpoints = item.GetComponent<Hitpoints>(CId.Hitpoints);
            if (hitpoints != null && hitpoints.amount > 1)
            {
                hitpoints.amount--;
                calculateObjectiveHitpoints.Dispatch();
                return;
            }
            removeAndScore.Execute(item, new RemoveAndScoreItemHelper.Options());
            var value = item.GetComponent<ScoringValue>(CId.ScoringValue);
            if (value != null) score.AddScore(value.amount * Mathf.Clamp(item.GetComponent<ToBeScored>(CId.ToBeScored).amount, 1, 2), pos.index);
            dissolve.Execute(item);
        }

        /// <summary>
        /// New gems go into the emptied cells, and the lines that makes (a combo each) are removed and refilled in turn.
        /// </summary>
        public void Refill()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                foreach (var i in board.allIndices)
                {
                    var item = board.GetItemAt(LayerId.Items, i);
                    if (item.GetComponent<ItemType>(CId.ItemType).id == ItemTypeId.Empty) itemFactory.InitNormalGem(item, i, ColorId.Random);
                }
                if (!ResolveMatches()) return;
                roundStats.amountCombo++;
            }
        }

        /// <summary>
        /// Shuffles the gems' colours until a swap would match (at most 20 tries).
        /// </summary>
        public void Reshuffle()
        {
            var gems = board.allIndices.Select(i => board.GetItemAt(LayerId.Items, i)).Where(e => e.HasComponent(CId.Normal_Gem)).ToList();
            for (int tries = 0; tries < 20 && PossibleMoves(board, board.allIndices, true).Count == 0; tries++)
            {
                var colors = gems.Select(ColorOf).OrderBy(c => Random.Range(0, 1000)).ToList();
                for (int i = 0; i < gems.Count; i++) gems[i].GetComponent<ItemColor>(CId.ItemColor).id = colors[i];
            }
        }

        /// <summary>
        /// Cream takes over one gem next to it.
        /// </summary>
        public void SpreadCream()
        {
            foreach (var i in board.allIndices)
            {
                if (board.GetItemAt(LayerId.Items, i).GetComponent<ItemType>(CId.ItemType).id != ItemTypeId.Cream) continue;
                for (int d = 0; d < 6; d++)
                {
                    int n = board.GetNeighbor(i, d);
                    if (n >= 0 && board.GetItemAt(LayerId.Items, n).HasComponent(CId.Normal_Gem))
                    {
                        itemFactory.InitCreamItem(board.GetItemAt(LayerId.Items, n), n);
                        return;
                    }
                }
            }
        }

        public bool HasCream()
        {
            return board.allIndices.Any(i => board.GetItemAt(LayerId.Items, i).GetComponent<ItemType>(CId.ItemType).id == ItemTypeId.Cream);
        }
    }

    public class FindPossibleMovesHelper : IFindPossibleMovesHelper
    {
        [Inject] public IBoard board { get; set; }

        public void Execute(IList<PossibleMove> result, IList<int> indices, bool firstOnly, bool collectCombos)
        {
            foreach (var move in MatchRules.PossibleMoves(board, indices, firstOnly))
            {
                if (!collectCombos) move.resultingCombos.Clear();
                result.Add(move);
            }
        }
    }

    /// <summary>
    /// The prop in use: activated it waits for a cell (ActivatingBoost); used on a cell it takes the
    /// cell's item off (a gem sort reshuffles instead), and the board refills.
    /// </summary>
    public class Boost : IBoost
    {
        [Inject] public IGamePhases phases { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public MatchRules rules { get; set; }

        public BoostType type { get; private set; }

        public void Activate(BoostType type)
        {
            this.type = type;
            phases.Enter(PhaseType.ActivatingBoost);
        }

        public void HandleInput(int index)
        {
            if (type == BoostType.GemSort) rules.Reshuffle();
            else if (board.IsOnBoard(index)) rules.Remove(board.GetItemAt(LayerId.Items, index));
            phases.Enter(PhaseType.RenderRefilling);
        }
    }
}
