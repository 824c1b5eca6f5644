using System.Collections.Generic;
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using Pitaya.Services;
using UnityEngine;
using Xunit;
using static Hex4.Tests.LevelPlayTests;

namespace Hex4.Tests
{
    /// <summary>
    /// The album tasks: what a level's end counts, the piece-found popup, the album from the menu, and its share.
    /// </summary>
    public class AlbumTaskTests
    {
        [Fact]
        public void ALevelsEndCountsEachTaskTypeMailsAFinishedAlbumOnceAndItsPopupLeadsToTheAlbum()
        {
            var user = (User)null;
            List<GameDataEventArgs.AchievementDataRefresh> achievements = null;
            InLevelViewTests.EnterWithStartViews(4, () => {
                user = (User)ModelInstance.Instance.user;
                // Before the task unlock level nothing is counted.
                Program.Raise(new UIEventArgs.TaskRefshArg { isWin = true });
                Assert.Empty(user.taskItemDatas);
                user.levelScores.AddRange(new[] { 900, 900, 900 });
                user.levelStars.AddRange(new[] { 1, 1, 1 });
                user.maxWillClearLevelID = 4;
                user.taskItemDatas[4] = new TaskItemData { currentValue = 3, isCpmplete = true };
                achievements = Program.Record<GameDataEventArgs.AchievementDataRefresh>();
            });
            Win();
            TaskItemData Item(int id) => user.GetTaskItemData(id);
            int stars = user.GetLevelData(4).star;

            // Album 1: passed in its level range, the level's score, the gems cleared; with the skill item done
            // before, the album is complete and mails its reward.
            Assert.Equal(1, Item(1).currentValue);
            Assert.Equal(user.GetLevelData(4).score, Item(2).currentValue);
            Assert.Equal(Game<IObjectives>().GetTypeCount(ItemTypeId.NormalGem), Item(3).currentValue);
            Assert.True(new[] { 1, 2, 3 }.All(id => Item(id).isCpmplete));
            Assert.True(user.GetTaskData(1).IsComplte);
            Assert.Equal(new[] { "album_1_done" }, user.localMail.Where(m => m.StartsWith("album")));
            // Album 2: the stars collected; out of the level range, not the left moves asked, not a loss: nothing.
            Assert.Equal(stars, Item(7).currentValue);
            Assert.Equal(new[] { 0, 0, 0 }, new[] { 5, 6, 9 }.Select(id => Item(id).currentValue));
            // Album 3 (event): not its levels; the round's combos, one move clearing 8 gems, enough moves left.
            Assert.Equal(0, Item(8).currentValue);
            Assert.Equal(Game<IRoundStats>().amountCombo, Item(10).currentValue);
            Assert.Equal(Game<IObjectives>().GetMoveCoutOfItemType(new List<ItemTypeId> { ItemTypeId.NormalGem }, 8), Item(11).currentValue);
            Assert.True(new[] { 10, 11, 12 }.All(id => Item(id).isCpmplete));
            Assert.False(user.GetTaskData(3).IsComplte);
            Assert.Single(achievements, a => a.achievementType == Achievement.Achievement_Type.Achievement_Type_Task);
            Assert.Equal(new[] { 1, 2, 3 }, user.newTaskUnlocked[1]);
            Assert.Equal(new[] { 10, 11, 12 }, user.newTaskUnlocked[3]);
            Assert.Equal(new object[] { 1, 2, 3, 10, 11, 12 }, PitayaService.Instance.sentLogs.Where(l => l.Key == "task_get").Select(l => l.Value.Single()));

            // The popup shows the last album's picture from the corner of its first new piece (item 2 of 4).
            var got = UIManager.GetUIComponent<TaskGetView_UGUI>();
            Assert.Equal("album_3", got.imageAlbum.sprite.name);
            Assert.Equal((int)UnityEngine.UI.Image.Origin90.TopRight, got.imageAlbum.fillOrigin);
            var quits = Program.Record<GamingEventArgs.QuitLevelArg>();
            got.GoCheak();
            Host.Run(30);
            Assert.Single(quits);
            Assert.False(UIManager.GetUIComponent<VictoryView_UGUI>().gameObject.activeSelf);
            Assert.Null(UIManager.GetUIComponent<TaskGetView_UGUI>());
            var album = UIManager.GetUIComponent<GameTaskView_UGUI>();
            Assert.True(album.contentDetail.activeSelf);
            Assert.Equal("album_name_3", album.detailTitle.text);
            Assert.Equal("3", album.completeNum.text);

            // A loss counts the defeat item; the finished album is not paid again.
            Program.Raise(new UIEventArgs.TaskRefshArg { isWin = false });
            Assert.True(Item(9).isCpmplete);
            Assert.Equal(1, Item(1).currentValue);
            Assert.Single(user.localMail, "album_1_done");
            // Album 2 is not finished by it, so the task achievement does not count it.
            Assert.Single(achievements, a => a.achievementType == Achievement.Achievement_Type.Achievement_Type_Task);

            // A share question about a finished album is answered to the other listeners, once.
            var shares = Program.Record<UIEventArgs.ShareTaskArg>();
            Program.Raise(new UIEventArgs.ShareTaskArg { taskId = 1 });
            Assert.Equal(2, shares.Count);
            Assert.True(shares[0].isGetReward);
            Program.Raise(new UIEventArgs.ShareTaskArg { taskId = 3 });
            Assert.Equal(3, shares.Count);
            Assert.False(shares[2].isGetReward);
            Program.NoExceptions();
        }

        [Fact]
        public void TheAlbumFromTheMenuListsItsPagesShowsEachAlbumsProgressAndSharesAFinishedOne()
        {
            Program.Start();
            var user = (User)ModelInstance.Instance.user;
            user.maxWillClearLevelID = 5;
            foreach (var id in new[] { 1, 2, 3, 4 }) user.taskItemDatas[id] = new TaskItemData { currentValue = 1, isCpmplete = true };
            user.taskItemDatas[2].currentValue = 3760;
            user.taskItemDatas[7] = new TaskItemData { currentValue = 3 };
            user.newTaskUnlocked[1] = new List<int> { 1 };
            UIManager.OpenUI<MapScreenView_UGUI>().OnClickMenuBt();
            var menu = UIManager.GetUIComponent<GameMenuView_UGUI>();
            menu.OnClickTaskBt();
            var view = UIManager.GetUIComponent<GameTaskView_UGUI>();

            // The main albums' first page: a row per album, its pieces masked until done, the hint on an untouched one.
            var rows = Program.Rows<TaskSimpleItem_UGUI>(view.simpleListView);
            Assert.Equal(new[] { "album_1", "album_2" }, rows.Select(r => r.icon.sprite.name));
            Assert.All(rows[0].maskSpecialObjList, m => Assert.False(m.activeSelf));
            Assert.False(rows[0].fingerFlag.activeSelf);
            Assert.All(rows[1].maskObjList, m => Assert.True(m.activeSelf));
            Assert.True(rows[1].fingerFlag.activeSelf);
            Assert.Equal("album_title_0_1", view.simpleTitle.text);
            Assert.False(view.pageNext.activeSelf);

            // A finished album's detail: its lines, the new piece fading in once, the share button.
            rows[0].OnClickItem();
            var lines = view.detailImage.GetComponentsInChildren<TaskDetailItem_UGUI>();
            Assert.Equal(new[] { "1/1", "3760", "1/30", "1/3" }, lines.Select(l => l.proggress.text));
            Assert.Equal("task_item_inform_1", lines[0].desc.text);
            Assert.True(view.allCompleteFlag.activeSelf);
            Assert.True(view.shareBtn.activeSelf);
            Assert.Equal("x 2", view.rewardNum.text);
            Assert.Equal(new[] { 1f, 0f }, lines.Take(2).Select(l => l.canvasGroup.alpha));
            Host.Run(70);
            Assert.Equal(0f, lines[0].canvasGroup.alpha);
            Assert.Empty(user.newTaskUnlocked[1]);
            view.GoToNextPage();
            Assert.Equal("album_name_2", view.detailTitle.text);
            Assert.Equal("0", view.completeNum.text);
            Assert.Equal("3/20", lines[2].proggress.text);
            Assert.Equal("album_before", view.rewardDesc.text);
            Assert.False(view.shareBtn.activeSelf);
            Assert.False(view.pageNext.activeSelf);
            view.GoToLastPage();

            // Its share: the screenshot is taken, the share view opens; with no sign-in the share fails, no reward.
            var shares = Program.Record<GameDataEventArgs.AchievementDataRefresh>();
            view.OpenShareView();
            Host.Run(5);
            Assert.True(System.IO.File.Exists(PitayaService.ScreenshotFileName()));
            var share = UIManager.GetUIComponent<GameTaskShareView_UGUI>();
            Assert.True(share.rewardDescriptObj.activeSelf);
            share.FacebookBt();
            Assert.Equal("share_error_tips", Program.Popup().textContent.text);
            Assert.Equal(Achievement.Achievement_Type.Achievement_Type_Share, Assert.Single(shares).achievementType);
            var log = Assert.Single(PitayaService.Instance.sentLogs);
            Assert.Equal("task_share", log.Key);
            Assert.Equal(new object[] { 1 }, log.Value);
            Assert.Empty(user.completeSharedPuzzleTaskIDList);
            Assert.DoesNotContain("album_share", user.localMail);
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<GameTaskShareView_UGUI>());
            Program.Popup().OnClickClose();
            view.OpenShareView();
            Host.Run(5);
            share = UIManager.GetUIComponent<GameTaskShareView_UGUI>();
            share.TwitterShareBt();
            Assert.Null(Program.Popup());
            share.LineBt();
            Assert.Equal("share_not_available_tips", Program.Popup().textContent.text);
            Program.Popup().OnClickClose();
            Host.Run(30);

            // The event albums; back from a detail to the list, then the menu turns its page back.
            view.OnClickEventTask();
            var eventAlbum = Program.Rows<TaskSimpleItem_UGUI>(view.simpleListView)[0];
            Assert.Equal("album_3", eventAlbum.icon.sprite.name);
            eventAlbum.OnClickItem();
            view.CloseBt();
            Host.Run(1);
            Assert.True(view.contentSimple.activeSelf);
            view.CloseBt();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<GameTaskView_UGUI>());
            Assert.NotNull(UIManager.GetUIComponent<GameMenuView_UGUI>());
            Program.NoExceptions();
        }
    }
}
