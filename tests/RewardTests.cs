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
        static AchievementView_UGUI Claim(int id, int progress)
        {
            Program.Start();
            ModelInstance.Instance.user.achievementDatas[id] = new AchievementData(id) { progressNum = progress };
            var view = UIManager.OpenUI<AchievementView_UGUI>(null);
            AchievementTests.Rows(view).Single(r => r.achievementData.id == id).OnClickGet();
            return view;
        }

        [Fact]
        public void AClaimedAchievementStaysClaimedAfterARestart()
        {
            Claim(3, 5);
            Program.Start(keepData: true);
            Assert.True(ModelInstance.Instance.user.achievementDatas[3].isClear);
            Program.NoExceptions();
        }

        [Fact]
        public void AnAvatarRewardAddsTheAvatarWhichTheAvatarScreenThenSelectsAndKeeps()
        {
            Claim(4, 7);
            var user = ModelInstance.Instance.user;
            Assert.Equal(new[] { 1, 2 }, user.GetAvatarList());
            user.maxWillClearLevelID = ModelInstance.Instance.settings.avatarUnlockLevel + 1;
            var avatars = UIManager.OpenUI<AvatarView_UGUI>(null);
            Host.Run(40);
            avatars.pageView.GetItem(1).GetComponent<AvatarItemView_UGUI>().OnClick();
            avatars.OnClickClose();
            Host.Run(30);

            Program.Start(keepData: true);
            Assert.Equal(2, ModelInstance.Instance.user.GetCurrentAvatar());
            Assert.Equal(new[] { 1, 2 }, ModelInstance.Instance.user.GetAvatarList());
            Program.NoExceptions();
        }

        [Fact]
        public void TheRewardPanelCloses()
        {
            var view = Claim(3, 5);
            Assert.True(view.GetRewardPanel.activeSelf);
            view.OnClickCloseGetRewardPanel();
            Host.Run(30);
            Assert.False(view.GetRewardPanel.activeSelf);
            Assert.True(view.gameObject.activeSelf);
            Program.NoExceptions();
        }

        [Fact]
        public void ThePlayersFirstLoginShowsTheLoginAchievementInTheHintWhichThenCloses()
        {
            MediatorJobsTests.ReturningPlayer();
            Program.Get<SaveUserSignal>().Dispatch(true);
            Program.Start(keepData: true, frames: 0);
            AchievementHintView_UGUI hint = null;
            for (int i = 0; i < Program.START_FRAMES && hint == null; i++) {
                Host.Run(1);
                hint = UIManager.GetUIComponent<AchievementHintView_UGUI>();
            }

            var row = hint.achievementList.GetItem(0).GetComponent<AchievementViewItem_UGUI>();
            Assert.Equal(1, hint.achievementList.Count);
            Assert.Equal(1, row.achievementData.id);
            Assert.Equal("1/1", row.textProgress.text);
            Host.Run(150);
            Assert.Null(UIManager.GetUIComponent<AchievementHintView_UGUI>());
            Program.NoExceptions();
        }

        [Fact]
        public void EachShareAddsOneToTheShareAchievement()
        {
            Program.Start();
            for (int i = 1; i <= 2; i++) {
                UIManager.OpenUI<GameTaskShareView_UGUI>(new UIViewArgs.OpenPictureShareViewArg()).InstagramShareBt();
                Host.Run(30);
                Assert.Equal(i, ModelInstance.Instance.user.achievementDatas[14].progressNum);
            }
            Program.NoExceptions();
        }

        [Fact]
        public void EachFirstClearUpToLevel5LocksTheStoryUntilLevel5UnlocksItsBookThenTheMenuAndTheMapsBookOpenIt()
        {
            Program.Start();
            for (int level = 1; level <= 5; level++) {
                UnityEngine.Random.InitState(7);
                StartLevel(level);
                Host.Run(185);
                Game<IScore>().AddScore(1000, 0);
                Drag(AMove());
                Host.Run(200);

                Program.Start(keepData: true);
                Assert.Equal(level + 1, ModelInstance.Instance.user.maxWillClearLevelID);
                UIManager.OpenUI<MapScreenView_UGUI>().OnClickMenuBt();
                UIManager.GetUIComponent<GameMenuView_UGUI>().OnClickStoryBt();
                var story = UIManager.GetUIComponent<StoryView_UGUI>();
                Assert.Equal(level < 5, Program.Popup() != null);
                Assert.Equal(level < 5, story == null);
                Program.NoExceptions();
            }
            var list = UIManager.GetUIComponent<StoryView_UGUI>().panelCatalogs.transform.Cast<UnityEngine.Transform>().Single().GetComponentInChildren<ListView>();
            Assert.Equal(2, list.Count);
            Assert.NotNull(list.GetItem(1).GetComponent<StoryCatalogItemView_UGUI>());
            UIManager.GetUIComponent<StoryView_UGUI>().OnClickCloseButton();
            Host.Run(30);
            UIManager.CloseUI<GameMenuView_UGUI>();

            UIManager.GetUIComponent<MapScreenView_UGUI>().mapListView.GetComponentInChildren<MapItemEvent>().ClickBookEvent(5);
            Assert.NotNull(UIManager.GetUIComponent<StoryView_UGUI>());
            Program.NoExceptions();
        }
    }
}
