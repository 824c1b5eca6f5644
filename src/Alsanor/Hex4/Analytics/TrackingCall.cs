using System.Collections.Generic;
using System.Linq;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The tracking calls' kinds; the tracking commands send nothing, so none is named.
    /// </summary>
    public enum TrackingCallId { }

    /// <summary>
    /// The player's figures a tracking call carries.
    /// </summary>
    public class AppTrackingData
    {
        public int configVersion, currency, softCurrency, maxLevel, fp;
        public string maxLevelName, reason;
    }

    /// <summary>
    /// One tracking call: the player's figures, the level and the round's stats.
    /// </summary>
    public class TrackingCall
    {
        /// <summary>
        /// A history's count, sum, minimum and maximum.
        /// </summary>
        public class Stats
        {
            public int count, sum, min, max;

            public Stats(List<int> values)
            {
                count = values.Count;
                sum = values.Sum();
                min = count > 0 ? values.Min() : 0;
                max = count > 0 ? values.Max() : 0;
            }
        }

        public AppTrackingData appTracking = new AppTrackingData();
        public int currentLevel, maxMoves, moves, score, stars, extraMovesBought, boostsUsed, purchasedBoostsUsed;
        public string currentLevelName;
        public Dictionary<string, int> itemsBought;
        public RoundStats.Result result;
        public int objectiveItemsRequired, objectiveItemsCollected, singleMovesCreated, doubleMovesCreated, bulletsCreated, bombsCreated,
            rainbowsCreated, supersMerged, prechargeFriends, movesCompanionCharged, averageAmountMovesBeforeCompanion, possibleAmountCompanionCharges;
        public bool companionUsed;
        public Stats cascadesStats, possibleMovesStats;
    }
}
