/*
 * Drives the running program through its views' handlers and checks the user model for achievement
 * claims, the achievement hint, the share achievement and the story unlocked by first clears. Each
 * test begins with Program.Start, which gives a new data folder, so no test sees another's save.
 * Several tests then restart with keepData to prove that what a handler changed was saved and is
 * read back into the new user object. Claim writes progress straight into the user's achievement
 * data before opening the achievement view, so the row it presses is drawn from that seeded
 * progress.
 */
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using Xunit;
using static Hex4.Tests.LevelPlayTests;

namespace Hex4.Tests
{
    /// <summary>
    /// The reward handler's jobs for achievements and avatars, the achievement hint, add-mode achievements and
    /// the story that a level's first clear unlocks.
    /// </summary>
    public class RewardTests
    {
        /// <summary>
        /// Opens the achievement screen with the achievement's progress saved so far and presses its claim button.
        /// </summary>
        static void Claim(int id, int progress)
        {
            // The start must come first, because it sets up ModelInstance's user that the next
            // line seeds.
            Program.Start();
            ModelInstance.Instance.user.achievementDatas[id] = new AchievementData(id) { progressNum = progress };
            var view = UIManager.OpenUI<AchievementView_UGUI>(null);
            // Single fails the test if the view lists this achievement id more than once or not at
            // all.
            AchievementTests.Rows(view).Single(r => r.achievementData.id == id).OnClickGet();
        }

        [Fact]
        public void AnAvatarRewardAddsTheAvatarWhichIsKeptAfterARestart()
        {
            Claim(4, 7);
            Assert.Equal(new[] { 1, 2 }, ModelInstance.Instance.user.GetAvatarList());
            Program.NoExceptions();

            // The restart keeps the data folder, so the avatar list checked below must come from
            // the save.
            Program.Start(keepData: true);
            Assert.Equal(new[] { 1, 2 }, ModelInstance.Instance.user.GetAvatarList());
            Program.NoExceptions();
        }

        [Fact]
        public void ThePlayersFirstLoginShowsTheLoginAchievementInTheHintWhichThenCloses()
        {
            MediatorJobsTests.ReturningPlayer();
            Program.Get<SaveUserSignal>().Dispatch(true);
            // Zero frames here lets the loop below stop on the first frame the hint exists,
            // instead of running all START_FRAMES first.
            Program.Start(keepData: true, frames: 0);
            AchievementHintView_UGUI hint = null;
            // If the hint never shows within START_FRAMES, hint stays null and the next line
            // fails.
            for (int i = 0; i < Program.START_FRAMES && hint == null; i++) {
                Host.Run(1);
                hint = UIManager.GetUIComponent<AchievementHintView_UGUI>();
            }

            var row = Assert.Single(Program.Rows<AchievementViewItem_UGUI>(hint.achievementList));
            Assert.Equal(1, row.achievementData.id);
            Assert.Equal("1/1", row.textProgress.text);
            // The hint is never closed by the test, so 150 more frames must be enough for it to
            // close by itself.
            Host.Run(150);
            Assert.Null(UIManager.GetUIComponent<AchievementHintView_UGUI>());
            Program.NoExceptions();
        }

        [Fact]
        public void EachShareAddsOneToTheShareAchievement()
        {
            Program.Start();
            for (int i = 1; i <= 2; i++) {
                // A new share view is opened on each pass; after pass i, achievement 14's progress
                // must be i, so 1 and then 2.
                UIManager.OpenUI<GameTaskShareView_UGUI>(new UIViewArgs.OpenPictureShareViewArg()).InstagramShareBt();
                Host.Run(30);
                Assert.Equal(i, ModelInstance.Instance.user.achievementDatas[14].progressNum);
            }
            Program.NoExceptions();
        }

        [Fact]
        public void EachFirstClearUpToLevel5LocksTheStoryUntilLevel5UnlocksItsBookWhichTheMenusStoryThenLists()
        {
            Program.Start();
            for (int level = 1; level <= 5; level++) {
                // The same seed before every level keeps each board the same from run to run.
                UnityEngine.Random.InitState(7);
                StartLevel(level);
                Win();

                Program.Start(keepData: true);
                // After clearing level 1 this must be 2, showing the clear was saved before the
                // restart.
                Assert.Equal(level + 1, ModelInstance.Instance.user.maxWillClearLevelID);
                UIManager.OpenUI<MapScreenView_UGUI>().OnClickMenuBt();
                UIManager.GetUIComponent<GameMenuView_UGUI>().OnClickStoryBt();
                var story = UIManager.GetUIComponent<StoryView_UGUI>();
                // For levels 1 to 4 the story button must show a popup and no story view; after
                // level 5 it opens the story view with no popup.
                Assert.Equal(level < 5, Program.Popup() != null);
                Assert.Equal(level < 5, story == null);
                Program.NoExceptions();
            }
            // The opening and the book level 5 unlocked.
            var list = UIManager.GetUIComponent<StoryView_UGUI>().panelCatalogs.transform.Cast<UnityEngine.Transform>().Single().GetComponentInChildren<ListView>();
            Assert.Equal(2, list.Count);
        }
    }
}
