using System.Collections.Generic;
using System.Linq;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The level's hex board: WIDTH columns of HEIGHT cells, each holding a field, an item and a cover entity.
    /// Odd columns sit half a cell lower than even ones.
    /// </summary>
    public partial interface IBoard
    {
        int count { get; }
        int scrollOffset { get; }
        /// <summary>
        /// The cells in play, in index order.
        /// </summary>
        IList<int> allIndices { get; }
        ICollection<int> allNormalGemIndices { get; }
        int GetGridX(int index);
        int GetGridY(int index);
        Entity GetItemAt(LayerId layer, int index);
        void SetItemAt(LayerId layer, int index, Entity item);
        IDictionary<LayerId, Entity> GetLayers(int index);
        /// <summary>
        /// The field, item and cover of a cell.
        /// </summary>
        IList<Entity> GetItemsAt(int index);
        bool IsOnBoard(int index);
        int GetRandHitableIndex();
        Vector2 GetScreenPos(int index);
        /// <summary>
        /// A random cell in play whose item on the layer holds the component (CId), by its index; empty when none does.
        /// </summary>
        Dictionary<int, Entity> FindRandomItemWithComponent(LayerId layer, int componentId);
        /// <summary>
        /// The neighbour in one of the six directions (0 north, then clockwise), or -1 off the board.
        /// </summary>
        int GetNeighbor(int index, int direction);
        void Create();
    }

    public class Board : IBoard
    {
        public const int WIDTH = 7, HEIGHT = 9;

        // Column and row steps of the six directions, for even and for odd columns.
        static readonly int[,] EVEN = { { 0, -1 }, { 1, -1 }, { 1, 0 }, { 0, 1 }, { -1, 0 }, { -1, -1 } };
        static readonly int[,] ODD = { { 0, -1 }, { 1, 0 }, { 1, 1 }, { 0, 1 }, { -1, 1 }, { -1, 0 } };

        Dictionary<LayerId, Entity>[] cells = new Dictionary<LayerId, Entity>[0];

        public int count { get { return cells.Length; } }
        public int scrollOffset { get; set; }
        public IList<int> allIndices { get; } = new List<int>();
        public ICollection<int> allNormalGemIndices { get; } = new List<int>();

        public void Create()
        {
            cells = new Dictionary<LayerId, Entity>[WIDTH * HEIGHT];
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i] = new Dictionary<LayerId, Entity> { { LayerId.Fields, new Entity() }, { LayerId.Items, new Entity() }, { LayerId.Covers, new Entity() } };
            }
            allIndices.Clear();
            allNormalGemIndices.Clear();
        }

        public int GetGridX(int index) { return index % WIDTH; }

        public int GetGridY(int index) { return index / WIDTH; }

        public Entity GetItemAt(LayerId layer, int index) { return cells[index][layer]; }

        public void SetItemAt(LayerId layer, int index, Entity item) { cells[index][layer] = item; }

        public IDictionary<LayerId, Entity> GetLayers(int index) { return cells[index]; }

        public IList<Entity> GetItemsAt(int index)
        {
            return new List<Entity> { cells[index][LayerId.Fields], cells[index][LayerId.Items], cells[index][LayerId.Covers] };
        }

        public bool IsOnBoard(int index) { return allIndices.Contains(index); }

        /// <summary>
        /// A random cell in play whose item can be hit; -1 when there is none.
        /// </summary>
        public int GetRandHitableIndex()
        {
            var found = FindRandomItemWithComponent(LayerId.Items, CId.Hitable);
            return found.Count == 0 ? -1 : found.Keys.First();
        }

        public Dictionary<int, Entity> FindRandomItemWithComponent(LayerId layer, int componentId)
        {
            var found = allIndices.Where(i => GetItemAt(layer, i).HasComponent(componentId)).ToList();
            var item = new Dictionary<int, Entity>();
            if (found.Count > 0)
            {
                int index = found[Random.Range(0, found.Count)];
                item[index] = GetItemAt(layer, index);
            }
            return item;
        }

        public Vector2 GetScreenPos(int index)
        {
            int x = GetGridX(index);
            return new Vector2(x, -GetGridY(index) - (x % 2) * 0.5f);
        }

        public int GetNeighbor(int index, int direction)
        {
            int x = GetGridX(index), y = GetGridY(index);
            var steps = x % 2 == 0 ? EVEN : ODD;
            x += steps[direction, 0];
            y += steps[direction, 1];
            int n = y * WIDTH + x;
            return x < 0 || x >= WIDTH || y < 0 || y >= HEIGHT || !IsOnBoard(n) ? -1 : n;
        }
    }
}
