/*
 * Base command for tracking: it injects user, level, round and config models and offers protected
 * helpers that fill a TrackingCall. Each helper wraps its work in a try/catch that logs a fixed
 * message and drops the exception. A failure therefore leaves the fields set before it filled and
 * the rest unchanged. FillUserData passes the call's appTracking object to GatherAppTrackingData,
 * which fills it in place.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Alsanor.UnitySDK;
using Alsanor.Hex4;
using Alsanor.UnitySDK.Analytics;
using Alsanor.UnitySDK.Analytics.Serialization;
using Alsanor.Hex4.Analytics;
using System.Linq;

namespace Alsanor.Hex4
{
    public class TrackBase : Command
    {
        //---------------------------------
        // INJECTIONS
        //---------------------------------
        [Inject]
        public IUser user { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public GatherAppTrackingDataSignal gatherAppTrackingData { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }

        [Inject]
        public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }

        [Inject] //任务列表
        public IMissionConfigList missionConfigs { get; set; }

        [Inject]//形象信息
        public ICharacterInfoList avatarDic { get; set; }

        [Inject]
        public ICustomLevelDic customLevels { get; set; }

        [Inject]
        public IUIState uiState { get; set; }

        //---------------------------------
        // PROTECTED
        //---------------------------------
        protected void FillUserData(TrackingCall trackingCall)
        {
			try{
	            //userData
	            gatherAppTrackingData.Dispatch(trackingCall.appTracking);
			}catch (System.Exception  ) {
				UnityEngine.Debug.LogError ( " TrackBase  FillUserData error");
			}
        }

        protected void FillLevelData(TrackingCall trackingCall)
        {
			try{
	            //levelData
	            trackingCall.currentLevel = (levelList.currentLevelIndex + 1);
		
		        //目标验证
	            if (levelList.currentLevelIndex < levelList.levels.Count && levelList.currentLevelIndex >= 0)
	            {
                    ILevel level = levelList.level;
                    trackingCall.currentLevelName = level.name;
                    trackingCall.maxMoves = level.maxMoves;
	                ICustomLevel customLevelConfig = customLevels.GetItemByLevel(trackingCall.currentLevel-1);
				} else {
	                trackingCall.currentLevelName = "OutOfRange" + trackingCall.currentLevel;
				}
			}catch (System.Exception  ) {
				UnityEngine.Debug.LogError ( " TrackBase  FillLevelData error");
			}
        }

        protected void FillSumikkoData(TrackingCall trackingCall)
        {
        }

        /// <summary>
        /// Sums the user's stars for every level; [3,2,0] gives 5.
        /// </summary>
        private int GetStarsOfLevelRange()
        {
            var levelStars = this.user.levelStars;
            int amount = 0;
            for (int i = 0; i < levelStars.Count; ++i)
            {
                amount += levelStars[i];
            }

            return amount;
        }

        protected void FillRoundStats(TrackingCall trackingCall)
        {
			try{
	            trackingCall.moves = roundStats.moves;
	            trackingCall.score = roundStats.score;
	            trackingCall.stars = roundStats.stars;
	            trackingCall.extraMovesBought = roundStats.extraMovesBought;
	            trackingCall.itemsBought = roundStats.itemsBought;
	            trackingCall.boostsUsed = roundStats.boostsUsed;
	            trackingCall.purchasedBoostsUsed = roundStats.purchasedBoostsUsed;
	            trackingCall.result = roundStats.result;
	            trackingCall.objectiveItemsRequired = roundStats.objectiveItemsRequired;
	            // Collected is capped at required, so 12 collected against 10 required records 10.
	            trackingCall.objectiveItemsCollected = System.Math.Min(roundStats.objectiveItemsCollected, roundStats.objectiveItemsRequired);
	            trackingCall.singleMovesCreated = roundStats.singleMovesCreated;
	            trackingCall.doubleMovesCreated = roundStats.doubleMovesCreated;
	            trackingCall.bulletsCreated = roundStats.bulletsCreated;
	            trackingCall.bombsCreated = roundStats.bombsCreated;
	            trackingCall.rainbowsCreated = roundStats.rainbowsCreated;
	            trackingCall.supersMerged = roundStats.supersMerged;
	            trackingCall.companionUsed = roundStats.companionUsed;
	            trackingCall.prechargeFriends = roundStats.companionPrechargeHelpersAmount;
	            // Negative charge counts are recorded as 0.
	            trackingCall.movesCompanionCharged = roundStats.movesCompanionCharged > 0 ? roundStats.movesCompanionCharged : 0;
	            if (roundStats.movesCompanionChargedHistory.Count > 0)
	            {
	                // The Count > 0 guard avoids dividing by zero. With integer history values
	                // this truncates, so [3,4] gives 3.
	                trackingCall.averageAmountMovesBeforeCompanion = roundStats.movesCompanionChargedHistory.Sum() /
	                                                                 roundStats.movesCompanionChargedHistory.Count;
	            }

	            if (roundStats.companionRequiredCharge > 0)
	            {
	                // Guarded so a zero required charge never divides. With integers, 25 total
	                // over 10 required gives 2.
	                trackingCall.possibleAmountCompanionCharges = roundStats.companionTotalCharge/roundStats.companionRequiredCharge;
	            }

	            trackingCall.cascadesStats = new TrackingCall.Stats(roundStats.cascadesHistory);
	            trackingCall.possibleMovesStats = new TrackingCall.Stats(roundStats.possibleMovesHistory);
			}catch (System.Exception  ) {
				UnityEngine.Debug.LogError ( " TrackBase FillRoundStats error");
			}
        }
    }
}
