/*
 * Closes a won round after the last-hurrah phase. It turns the final score into stars, merges the
 * result into the user's saved record for the current level, dispatches the match-end signal,
 * enters the Winning phase and opens either the treasure-box completion view or the victory view.
 * A first clear is detected by a saved score of zero; it marks the level as new, may grant one
 * energy, sets the first-clear reward and can add the level to the picture-book unlock list.
 * Afterwards the star total over all saved levels and several other counts go out as achievement
 * refresh events, followed by a save event.
 */
using Alsanor.Hex4;
using strange.extensions.command.impl;
using System.Collections.Generic;
using calmefen;

namespace Alsanor.Hex4
{
	public class HandleLastHurrahFinished : HandleScreenFlow
	{
		[Inject] public IScore score { get; set; }
		[Inject] public HandleMatchEndSignal handleMatchEnd { get; set; }
		[Inject] public TrackFunnelSignal trackFunnel { get; set; }
		[Inject] public ILevelList levelList { get; set; }
		[Inject] public IUser user { get; set; }
		[Inject] public IRoundStats roundStats { get; set; }
		[Inject] public IMiniCharDic miniCharDic { get; set; }
        [Inject] public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }
		[Inject] public DelayScreenFlow delayScreenFlow { get; set; }
		[Inject] public PlayUIAnimationSignal playUIAnimationSignal { get; set; }
		[Inject] public ISettings settings { get; set; }
		[Inject] public IUIState uiState { get; set; }
		[Inject] public IActivityConfig activity { get; set; }


		public override void Execute()
		{
            passiveSkillDataPerRound.AddScore(score);

			int stars = levelList.level.GetStarsForScore(score.amount);
			// A win always counts at least one star, even below the first threshold; for example,
			// 0 from GetStarsForScore becomes 1.
			if (stars < 1)
            {
				stars = 1;
            }
			roundStats.score = score.amount;
			roundStats.stars = stars;

			// Reset here so that both stay zero unless this round is a first clear or raises the
			// star count.
			user.newLevelIndex = 0;
			user.newLevelStars = 0;

			LevelData updatedLevelData = new LevelData();
			updatedLevelData.levelNum = levelList.currentLevelIndex;
			updatedLevelData.score = score.amount;
			updatedLevelData.star = stars;
			LevelData curLevelData = user.GetLevelData(levelList.currentLevelIndex);
			// Supplies the first-clear and coin reward values placed into the view arguments.
			ICustomLevel curCustomLevel = ModelInstance.Instance.customLevelDic.GetItemByLevel(ModelInstance.Instance.levelListService.currentLevelIndex);

			UIViewArgs.OpenVictoryViewArg openViewArg = new UIViewArgs.OpenVictoryViewArg ();

			// A saved score of zero is treated as never cleared.
			if (curLevelData.score == 0)
			{
				user.newLevelIndex = levelList.currentLevelIndex;
				user.newLevelStars = stars;

				// Energy rises by one only while below the maximum, so this path never pushes it
				// past the cap.
				if(user.energy < settings.maxEnergy) {
					user.energy ++;
				}

				openViewArg.firstClearedRewardCount = curCustomLevel.first_award;
				// A picture book that names this level as its unlock level opens in the story.
				if (PictureBookConfig.GetAllPictureBookInfo().Exists(p => p.books.Exists(b => b.unlockLevelID == levelList.currentLevelIndex)))
				{
					user.pictureBookUnlockList.Add(levelList.currentLevelIndex);
				}
			}
			else if (stars > curLevelData.star)
			{
				user.newLevelStars = stars;
			}
			// The saved record keeps the best score and stars of this round and the old record.
			updatedLevelData.score = System.Math.Max(updatedLevelData.score, curLevelData.score);
			updatedLevelData.star = System.Math.Max(updatedLevelData.star, curLevelData.star);
			// For example, an old record of 5000 points and 3 stars with this round at 6200 points
			// and 2 stars saves 6200 and 3.
			user.SetLevelData (levelList.currentLevelIndex, updatedLevelData);

			var file =  LevelType.GetLevelType(levelList.currentLevelIndex);
			
			handleMatchEnd.Dispatch (RoundStats.Result.Won);

			phases.Enter (PhaseType.Winning);

            openViewArg.starCount = stars;
			openViewArg.gameScore = score.amount;
			openViewArg.rewardCount = curCustomLevel.coin_award;
			// Treasure levels open their own completion view, with the unlock level taken from the
			// treasure config; openViewArg is then never shown.
			if (LevelType.IsTreasureLevel(ModelInstance.Instance.levelListService.currentLevelIndex))
			{
				int levelID =  ModelInstance.Instance.levelListService.currentLevelIndex;
				UIManager.OpenUI<TreasureBoxLevelCompleted_UGUI>(new UIViewArgs.OpenMapTreasureBoxStartViewArg()
				{
					 unlockLevelID = TreasureConfig.GetUnlockLevelID(levelID),
					 isClearLevel = true,
					 clearLevelID = levelID,
			        starCount = stars
				});
           }
			else
			{
            	UIManager.OpenUI<VictoryView_UGUI> (openViewArg);
			}
            TrackEvent(stars);

			// record last victory datas
			uiState.victoryView.totalScore = score.amount;
			uiState.victoryView.totalStars = stars;

			// Sums stars over every main level and every event level list, so the total already
			// includes the record written above.
			int totalStars = 0;
            foreach (LevelData data in user.GetAllMainLevelData())
            {
                totalStars += data.star;
            }
			foreach(KeyValuePair<int, List<LevelData>> eventLevels in user.GetAllEventLevelData()){
				foreach(LevelData data in eventLevels.Value){
					totalStars += data.star;
				}
			}
			EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Star, totalStars, true));
			EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Avatar, user.GetAvatarList().Count, true));
			// Both pass-level achievements receive the current level index as their value.
			EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Pass_Level, levelList.currentLevelIndex, true));
			EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Pass_Special_Level, levelList.currentLevelIndex, true));
			// The save request follows all the refresh events.
			EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.AchievementSaveArg());
		}

		void TrackEvent (int stars)
		{
			uiState.levelInfo.starsCount = stars;
		}
	}

} // namespace Alsanor.Hex4
