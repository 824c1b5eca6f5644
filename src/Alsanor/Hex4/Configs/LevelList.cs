using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One level of the level configs: its number, moves, goals, star thresholds, boss and
    /// spawning set, and the board layout by layer.
    /// </summary>
    public interface ILevel
    {
        string id { get; }
        string name { get; }
        int levelNum { get; }
        int maxMoves { get; }
        int minScoreWinningCondition { get; }
        bool movesOver { get; }
        IList<int> starThresholds { get; }
        string bossName { get; set; }
        string spawningSetName { get; set; }
        /// <summary>
        /// Goals by item type: how many to collect.
        /// </summary>
        IDictionary<ItemTypeId, int> typeWinningConditions { get; }
        IList<ColorWinningCondition> colorWinningConditions { get; }
        int GetStarsForScore(int score);
        string GetFromLayer(string layer, string sub, int x, int y);
    }

    /// <summary>
    /// The levels of every loaded level unit and which one is being played.
    /// </summary>
    public interface ILevelList
    {
        IList<ILevel> levels { get; }
        /// <summary>
        /// The number of the level being played, as the level buttons name it (first level = 1).
        /// </summary>
        int currentLevelIndex { get; set; }
        /// <summary>
        /// The level whose number is currentLevelIndex, or null.
        /// </summary>
        ILevel level { get; }
        int currentEventID { get; set; }
        int currentTreasureUnlockLevelID { get; }
        void Update(JSONNode data);
        void UpdateLevelUnit(JSONNode data);
    }

    public class Level : ILevel, IUpdateable
    {
        private readonly List<int> _starThresholds = new List<int>();

        /// <summary>
        /// Layer name, then sub-layer name ("types", "colors", "options"), then the rows from the
        /// top; each row holds one code character per column.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, List<string>>> _layers = new Dictionary<string, Dictionary<string, List<string>>>();

        public string id { get; private set; }

        public string name { get; private set; }

        public int levelNum { get; private set; }

        public int maxMoves { get; private set; }

        public int minScoreWinningCondition { get; private set; }

        public bool movesOver { get; private set; }

        public IList<int> starThresholds
        {
            get { return _starThresholds; }
        }

        public string bossName { get; set; }

        public string spawningSetName { get; set; }

        public IDictionary<ItemTypeId, int> typeWinningConditions { get; } = new Dictionary<ItemTypeId, int>();

        public IList<ColorWinningCondition> colorWinningConditions { get; } = new List<ColorWinningCondition>();

        /// <summary>
        /// Counts the thresholds the score reaches, so a score under the first one gives 0.
        /// </summary>
        public int GetStarsForScore(int score)
        {
            int stars = 0;
            for (int i = 0; i < _starThresholds.Count; i++)
            {
                if (score >= _starThresholds[i])
                {
                    stars++;
                }
            }
            return stars;
        }

        /// <summary>
        /// The code at column x of row y in one sub-layer, as a one-character string; null when
        /// the layer, the sub-layer, the row or the column is not in the data.
        /// </summary>
        public string GetFromLayer(string layer, string sub, int x, int y)
        {
            Dictionary<string, List<string>> subLayers;
            List<string> rows;
            if (!_layers.TryGetValue(layer, out subLayers) || !subLayers.TryGetValue(sub, out rows))
            {
                return null;
            }
            if (y < 0 || y >= rows.Count || x < 0 || rows[y] == null || x >= rows[y].Length)
            {
                return null;
            }
            return rows[y][x].ToString();
        }

        public void Update(JSONNode data)
        {
            id = data.GetString("id", null);
            name = data.GetString("name", null);
            levelNum = data.GetInt("levelNum", 0);
            maxMoves = data.GetInt("maxMoves", 0);
            minScoreWinningCondition = data.GetInt("minScoreWinningCondition", 0);
            movesOver = data.GetBoolean("movesOver", false);
            bossName = data.GetString("bossName", null);
            spawningSetName = data.GetString("spawningSetName", null);

            _starThresholds.Clear();
            foreach (var threshold in data.GetCollection("starThresholds", new JSONArray()))
            {
                _starThresholds.Add(threshold.AsInt);
            }

            // Type goals are {"TypeName": amount}; colour goals [{"colors": ["Color1"], "amount": n}].
            typeWinningConditions.Clear();
            JSONNode typesD = data.GetNode("typeWinningConditions");
            if (typesD != null)
            {
                foreach (var type in typesD.Keys)
                {
                    typeWinningConditions[type.ParseEnum<ItemTypeId>()] = typesD.GetInt(type, 0);
                }
            }
            colorWinningConditions.Clear();
            foreach (var goalD in data.GetCollection("colorWinningConditions", new JSONArray()))
            {
                var goal = new ColorWinningCondition { amount = goalD.GetInt("amount", 0) };
                foreach (var color in goalD.GetCollection("colors", new JSONArray()))
                {
                    goal.colors.Add(color.Value.ParseEnum<ColorId>());
                }
                colorWinningConditions.Add(goal);
            }

            _layers.Clear();
            JSONNode layersD = data.GetNode("layers");
            if (layersD == null)
            {
                return;
            }
            foreach (var layerName in layersD.Keys)
            {
                var subLayers = new Dictionary<string, List<string>>();
                JSONNode layerD = layersD.GetNode(layerName);
                foreach (var subName in layerD.Keys)
                {
                    var rows = new List<string>();
                    foreach (var row in layerD.GetCollection(subName, new JSONArray()))
                    {
                        rows.Add(row.Value);
                    }
                    subLayers[subName] = rows;
                }
                _layers[layerName] = subLayers;
            }
        }
    }

    public class LevelList : ILevelList
    {
        private readonly List<ILevel> _levels = new List<ILevel>();

        public IList<ILevel> levels
        {
            get { return _levels; }
        }

        public int currentLevelIndex { get; set; }

        public ILevel level
        {
            get
            {
                for (int i = 0; i < _levels.Count; i++)
                {
                    if (_levels[i].levelNum == currentLevelIndex)
                    {
                        return _levels[i];
                    }
                }
                return null;
            }
        }

        public int currentEventID { get; set; }

        public int currentTreasureUnlockLevelID { get; set; }

        /// <summary>
        /// Replaces every level with the levels of this unit.
        /// </summary>
        public void Update(JSONNode data)
        {
            _levels.Clear();
            UpdateLevelUnit(data);
        }

        /// <summary>
        /// Adds the levels of one more unit after those already loaded.
        /// </summary>
        public void UpdateLevelUnit(JSONNode data)
        {
            foreach (var levelD in data.GetCollection("levels", new JSONArray()))
            {
                var level = new Level();
                level.Update(levelD);
                _levels.Add(level);
            }
        }
    }
}
