/*
 * Holds game-wide tuning read from the settings config. Update turns the given JSON node back into
 * text and has Json.NET copy each key that matches a property onto this same object. A key absent
 * from the data leaves its property as it was, so values from an earlier Update, or the defaults
 * below, survive. ISettings exposes only getters, while the public setters on Settings are what
 * Json.NET fills.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Newtonsoft.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Game-wide settings from the "settings" config.
    /// </summary>
    public partial interface ISettings
    {
        List<string> newUserLocalMails { get; }
        string updateURL { get; }
        string minVersion { get; }
        string urlPlayStore { get; }
        string urlHockeyAndroid { get; }
        int loginBonusUnlockLevel { get; }
        int avatarUnlockLevel { get; }
        int puzzleUnlockLevel { get; }
        int storyUnlockLevel { get; }
        int taskUnlockLevel { get; }
        int canOpenTaskGetViewInTutorialLevel { get; }
        bool useEnergySystem { get; }
        int maxEnergy { get; }
        int perEnergyRecoveryTime { get; }
        int replayRequiredEnergy { get; }
        int perMapLevelNumbs { get; }
        int maxLevel { get; }
        int standbyAudioInterval { get; }
        int companionSkillFlyHeadFlag { get; }
        float lastHurrahSpawnAnimationInterval { get; }
        float lastHurrahSpawnAnimationDuration { get; }
        float lastHurrahFireworksAnimationDuration { get; }
        int lastHurrahScoreMultiplier { get; }
        int sendHeartFriendPoint { get; }
        int buyStepCount { get; }
        List<int> buyStepDiamondCosts { get; }
        void Update(JSONNode data);
    }

    public class Settings : ISettings
    {
        /// <summary>
        /// Starts empty; when the data carries this key, Update puts a new list in its place rather
        /// than adding to this one.
        /// </summary>
        public List<string> newUserLocalMails { get; set; } = new List<string>();
        public string updateURL { get; set; }
        public string minVersion { get; set; }
        public string urlPlayStore { get; set; }
        public string urlHockeyAndroid { get; set; }
        public int loginBonusUnlockLevel { get; set; }
        public int avatarUnlockLevel { get; set; }
        public int puzzleUnlockLevel { get; set; }
        public int storyUnlockLevel { get; set; }
        public int taskUnlockLevel { get; set; }
        public int canOpenTaskGetViewInTutorialLevel { get; set; }
        public bool useEnergySystem { get; set; }
        public int maxEnergy { get; set; }
        public int perEnergyRecoveryTime { get; set; }
        public int replayRequiredEnergy { get; set; }
        public int perMapLevelNumbs { get; set; }
        public int maxLevel { get; set; }
        public int standbyAudioInterval { get; set; }
        public int companionSkillFlyHeadFlag { get; set; }
        public float lastHurrahSpawnAnimationInterval { get; set; }
        public float lastHurrahSpawnAnimationDuration { get; set; }
        public float lastHurrahFireworksAnimationDuration { get; set; }
        public int lastHurrahScoreMultiplier { get; set; }
        /// <summary>
        /// Friend points earned for each heart sent to a friend.
        /// </summary>
        public int sendHeartFriendPoint { get; set; }
        /// <summary>
        /// The moves a continue buys, and the gems each paid continue costs in turn.
        /// </summary>
        public int buyStepCount { get; set; }
        /// <summary>
        /// Starts empty, and like newUserLocalMails is replaced whole by Update when the data has
        /// the key.
        /// </summary>
        public List<int> buyStepDiamondCosts { get; set; } = new List<int>();

        /// <summary>
        /// Can be called again with new data; only the properties named in that data change.
        /// </summary>
        public void Update(JSONNode data)
        {
            // Replace makes Json.NET build new lists for newUserLocalMails and
            // buyStepDiamondCosts; with the default Auto it would add the JSON items to the
            // existing lists, so a second Update would double them.
            JsonConvert.PopulateObject(data.ToString(), this, new JsonSerializerSettings {
                ObjectCreationHandling = ObjectCreationHandling.Replace
            });
        }
    }
}
