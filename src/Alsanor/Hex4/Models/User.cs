using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Newtonsoft.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The player's data. Every public settable member and list is saved by <see cref="ExportLocal"/>
    /// and read back by <see cref="UpdateLocal"/>.
    /// </summary>
    public partial class User : IUser
    {
        private static readonly JsonSerializerSettings SETTINGS = new JsonSerializerSettings {
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public string userName { get; set; }
        public int energy { get; set; }
        public int currency { get; set; }
        public int coin { get; set; }
        public int friendPoint { get; set; }
        public int maxWillClearLevelID { get; set; }

        public bool hasReceivedInitialCurrency { get; set; }
        public bool hasReceivedInitialExtraEnergy { get; set; }
        public bool isFirstVisit { get; set; } = true;
        public bool isShowTerms { get; set; } = true;

        public List<int> levelScores { get; set; } = new List<int>();
        public List<int> levelStars { get; set; } = new List<int>();
        public List<int> eventLevelScores { get; set; } = new List<int>();
        public List<int> eventLevelStars { get; set; } = new List<int>();
        public int lastStarCount { get; set; }
        public int lastScoreCount { get; set; }
        public int lastEventStarCount { get; set; }
        public int lastEventScoreCount { get; set; }

        public List<string> localMail { get; set; } = new List<string>();
        public List<string> newUserGotLocalMails { get; set; } = new List<string>();

        public bool isBgmOn { get; set; } = true;
        public bool isSeOn { get; set; } = true;

        /// <summary>
        /// The music switch is saved as isBgmOn; this is the same value.
        /// </summary>
        [JsonIgnore]
        public bool hasMusic { get { return isBgmOn; } set { isBgmOn = value; } }

        /// <summary>
        /// The sound switch is saved as isSeOn; this is the same value.
        /// </summary>
        [JsonIgnore]
        public bool hasSound { get { return isSeOn; } set { isSeOn = value; } }

        public int currentLoginBonus { get; set; }
        public string lastLoginBonusStartTime { get; set; }
        public string lastLoginBonusEndTime { get; set; }

        public List<int> avatarIds { get; set; } = new List<int>();

        /// <summary>
        /// A mail entry holds its key, then its count, title and content when given.
        /// </summary>
        public void AddLocalMail(string key, int count = -1, string title = "", string content = "")
        {
            localMail.Add(count == -1 && string.IsNullOrEmpty(title) && string.IsNullOrEmpty(content)
                ? key : string.Join("|", key, count, title, content));
        }

        public bool HasGotAvatar(int avatarId)
        {
            return avatarIds.Contains(avatarId);
        }

        public JSONNode ExportLocal()
        {
            lastStarCount = levelStars.Count;
            lastScoreCount = levelScores.Count;
            lastEventStarCount = eventLevelStars.Count;
            lastEventScoreCount = eventLevelScores.Count;
            return JSON.Deserialize(JsonConvert.SerializeObject(this, SETTINGS));
        }

        public void UpdateLocal(JSONNode data)
        {
            JsonConvert.PopulateObject(data.ToString(), this, SETTINGS);
        }

        /// <summary>
        /// Newer data from the server replaces what it holds.
        /// </summary>
        public void UpdateNetwork(JSONNode data)
        {
            UpdateLocal(data);
        }

        /// <summary>
        /// Every scored level has a star entry, and no level has more stars than it can give.
        /// </summary>
        public void EnsureStars(ILevelList levelList)
        {
            while (levelStars.Count < levelScores.Count) {
                levelStars.Add(0);
            }
            while (eventLevelStars.Count < eventLevelScores.Count) {
                eventLevelStars.Add(0);
            }
            for (int i = 0; i < levelStars.Count; i++) {
                levelStars[i] = System.Math.Min(System.Math.Max(levelStars[i], 0), GlobalConstants.MAX_LEVEL_STAR_COUNT);
            }
        }
    }
}
