/*
 * Adds in-game state to User: continue-purchase counters, completed tutorials, the props held
 * grouped by effect, and per-level scores and stars. Level results live in the score and star
 * lists declared on IUser. Slot maps a level number to its list pair and index, SetLevelData
 * writes through it, and the two Get methods walk the lists and turn each index back into a level
 * number. boosts is rebuilt from the item config on every read and is kept out of the saved JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alsanor.Hex4
{
    public partial interface IUser
    {
        long lastMatchAt { get; set; }
        IDictionary<BoostType, BoostData> boosts { get; }
        bool isFirstBuyStepInLevel { get; set; }
        int currentBuyStepTimes { get; set; }
        int newLevelIndex { get; set; }
        int newLevelStars { get; set; }
        List<int> completedTutorials { get; }
        int currentAvatar { get; set; }
        bool IsTutorialComplete(int tutorialID);
        void SetLevelData(int levelNum, LevelData data);
        IEnumerable<LevelData> GetAllMainLevelData();
        IDictionary<int, List<LevelData>> GetAllEventLevelData();
    }

    public partial class User
    {
        public long lastMatchAt { get; set; }
        public bool isFirstBuyStepInLevel { get; set; }
        public int currentBuyStepTimes { get; set; }
        public int newLevelIndex { get; set; }
        public int newLevelStars { get; set; }
        public List<int> completedTutorials { get; set; } = new List<int>();

        /// <summary>
        /// The props the player holds by the kind of their effect: the counts of the items with that effect.
        /// </summary>
        [JsonIgnore]
        public IDictionary<BoostType, BoostData> boosts
        {
            // Builds a new dictionary on each read, so changing an amount in it does not change
            // the items held; ModelInstance.Instance.itemConfig must be set first.
            get
            {
                var result = new Dictionary<BoostType, BoostData>();
                // Every BoostType gets an entry first, so a type that no item has still reads as
                // its default BoostData.
                foreach (BoostType type in System.Enum.GetValues(typeof(BoostType)))
                {
                    result[type] = new BoostData();
                }
                IItemConfig items = ModelInstance.Instance.itemConfig;
                foreach (int id in items.GetAllItemID())
                {
                    BoostType type;
                    // An item counts toward a type only when its effect_id's text parses as a
                    // BoostType; otherwise it is skipped. Items sharing an effect add up, e.g. two
                    // such items held 3 and 2 give an amount of 5.
                    if (System.Enum.TryParse(items.GetItemByID(id).effect_id.ToString(), out type)) result[type].amount += GetItemNum(id);
                }
                return result;
            }
        }

        public bool IsTutorialComplete(int tutorialID) { return completedTutorials.Contains(tutorialID); }

        /// <summary>
        /// Main levels are kept in levelScores/levelStars by level number, event and treasure levels in
        /// eventLevelScores/eventLevelStars from LevelType.EVENT_BASE_LEVEL on. A level never cleared has score 0.
        /// </summary>
        public void SetLevelData(int levelNum, LevelData data)
        {
            List<int> scores, stars;
            // Slot picks the lists and index: level 1 goes to levelScores[0], level 1003 to
            // eventLevelScores[2].
            int i = Slot(levelNum, out scores, out stars);
            // A main level number of 0 or less gives a negative index and nothing is stored.
            if (i < 0) return;
            while (scores.Count <= i) scores.Add(0);
            while (stars.Count <= i) stars.Add(0);
            // The lists were padded with zeros first, so writing level 5 into empty lists leaves
            // levels 1 to 4 at score 0, i.e. not cleared.
            scores[i] = data.score;
            stars[i] = data.star;
        }

        public IEnumerable<LevelData> GetAllMainLevelData()
        {
            // Yields one record per stored score, for level numbers 1 through levelScores.Count,
            // padded levels with score 0 included.
            for (int i = 0; i < levelScores.Count; i++) yield return GetLevelData(i + 1);
        }

        public IDictionary<int, List<LevelData>> GetAllEventLevelData()
        {
            var list = new List<LevelData>();
            // Index i maps back to level EVENT_BASE_LEVEL + i, so treasure levels stored in these
            // lists come out in the same list.
            for (int i = 0; i < eventLevelScores.Count; i++) list.Add(GetLevelData(i + LevelType.EVENT_BASE_LEVEL));
            // All event and treasure results come under the single key EVENT_BASE_LEVEL;
            // EVENT_BASE_LEVEL_2 gets no key of its own.
            return new Dictionary<int, List<LevelData>> { { LevelType.EVENT_BASE_LEVEL, list } };
        }

        int Slot(int levelNum, out List<int> scores, out List<int> stars)
        {
            // Every level from EVENT_BASE_LEVEL up, treasure levels included, goes to the event
            // lists.
            bool main = levelNum < LevelType.EVENT_BASE_LEVEL;
            scores = main ? levelScores : eventLevelScores;
            stars = main ? levelStars : eventLevelStars;
            return main ? levelNum - 1 : levelNum - LevelType.EVENT_BASE_LEVEL;
        }
    }
}
