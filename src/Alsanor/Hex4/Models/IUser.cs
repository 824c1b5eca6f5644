/*
 * Declares the player's saved state; the interface is partial, and other parts add account,
 * achievement, avatar, friend and in-game members. Level results sit in parallel score and star
 * lists indexed by level slot, which User.SetLevelData grows and fills. ExportLocal and
 * UpdateLocal turn the whole record to and from JSON, and User.Init resets by passing a new User's
 * export through UpdateLocal.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The player's data: wallet, energy, level progress, mail and switches. Saved whole as JSON.
    /// </summary>
    public partial interface IUser
    {
        string userName { get; set; }
        int energy { get; set; }
        int currency { get; set; }
        int coin { get; set; }
        int friendPoint { get; set; }
        int maxWillClearLevelID { get; set; }

        bool hasReceivedInitialCurrency { get; set; }
        bool hasReceivedInitialExtraEnergy { get; set; }
        bool isFirstVisit { get; set; }
        bool isShowTerms { get; set; }

        /// <summary>
        /// Index i holds main level i + 1, and levelStars uses the same index; a score of 0 marks a
        /// level not cleared.
        /// </summary>
        List<int> levelScores { get; }
        List<int> levelStars { get; }
        /// <summary>
        /// Index i holds level EVENT_BASE_LEVEL + i, so event and treasure levels share these
        /// lists.
        /// </summary>
        List<int> eventLevelScores { get; }
        List<int> eventLevelStars { get; }
        int lastStarCount { get; set; }
        int lastScoreCount { get; set; }
        int lastEventStarCount { get; set; }
        int lastEventScoreCount { get; set; }

        List<string> localMail { get; }
        List<string> newUserGotLocalMails { get; }
        void AddLocalMail(string key, int count = -1, string title = "", string content = "");

        bool isBgmOn { get; set; }
        bool isSeOn { get; set; }
        bool hasMusic { get; set; }
        bool hasSound { get; set; }

        int currentLoginBonus { get; set; }
        string lastLoginBonusStartTime { get; set; }
        string lastLoginBonusEndTime { get; set; }

        /// <summary>
        /// A newly built User already holds the starting avatar here.
        /// </summary>
        List<int> avatarIds { get; }
        bool HasGotAvatar(int avatarId);

        JSONNode ExportLocal();
        void UpdateLocal(JSONNode data);
        void UpdateNetwork(JSONNode data);
        void EnsureStars(ILevelList levelList);
    }
}
