using System.Collections.Generic;
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using Hex4.Example;
using Pitaya.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// The album's rows and detail lines, as the album view fills them, and the album share.
    /// </summary>
    public class AlbumTaskTests
    {
        private static T Child<T>(GameObject parent) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        private static TaskSimpleItem_UGUI Row(int masks)
        {
            var row = new GameObject("row").AddComponent<TaskSimpleItem_UGUI>();
            row.icon = Child<Image>(row.gameObject);
            row.fingerFlag = new GameObject("finger");
            for (int i = 0; i < masks; i++) {
                row.maskObjList.Add(new GameObject("mask"));
                row.maskSpecialObjList.Add(new GameObject("special"));
            }
            return row;
        }

        private static PopupMessageView_UGUI Popup()
        {
            return UIManager.GetUIComponent<PopupMessageView_UGUI>();
        }

        [Fact]
        public void AnAlbumRowAndItsDetailShowTheSavedProgressAndANewItemFadesInOnce()
        {
            Program.Start();
            var user = (User)ModelInstance.Instance.user;
            user.taskItemDatas[1] = new TaskItemData { currentValue = 1, isCpmplete = true };
            user.taskItemDatas[2] = new TaskItemData { currentValue = 500 };
            user.newTaskUnlocked[1] = new List<int> { 1 };

            // Album 1 has an item with avatars, so its special masks show; one per item not done.
            var row = Row(4);
            int selected = 0;
            row.SetData(1, id => selected = id);
            Assert.Equal("album_1", row.icon.sprite.name);
            Assert.Equal(new[] { false, true, true, true }, row.maskSpecialObjList.Select(m => m.activeSelf));
            Assert.All(row.maskObjList, m => Assert.False(m.activeSelf));
            Assert.False(row.fingerFlag.activeSelf);
            row.OnClickItem();
            Assert.Equal(1, selected);
            var fresh = Row(3);
            fresh.SetData(2, id => selected = id);
            Assert.All(fresh.maskObjList, m => Assert.True(m.activeSelf));
            Assert.True(fresh.fingerFlag.activeSelf);

            var line = new GameObject("line").AddComponent<TaskDetailItem_UGUI>();
            line.canvasGroup = Child<CanvasGroup>(line.gameObject);
            line.desc = Child<Text>(line.gameObject);
            line.proggress = Child<Text>(line.gameObject);
            line.SetData(1, 1, 2);
            Assert.Equal("500", line.proggress.text);
            Assert.Equal(1f, line.canvasGroup.alpha);
            line.SetData(0, 1, 1);
            Assert.Equal("1/1", line.proggress.text);
            Assert.Equal("task_item_inform_1", line.desc.text);
            Host.Run(70);
            Assert.Equal(0f, line.canvasGroup.alpha);
            Assert.Empty(user.newTaskUnlocked[1]);

            Program.Start(keepData: true);
            Assert.Empty(ModelInstance.Instance.user.newTaskUnlocked[1]);
            line = new GameObject("line").AddComponent<TaskDetailItem_UGUI>();
            line.canvasGroup = Child<CanvasGroup>(line.gameObject);
            line.desc = Child<Text>(line.gameObject);
            line.proggress = Child<Text>(line.gameObject);
            line.SetData(0, 1, 1);
            Assert.Equal(0f, line.canvasGroup.alpha);
            Program.NoExceptions();
        }

        [Fact]
        public void SharingAnAlbumWithNoSignInShowsTheFailureAndGivesNoReward()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            var shares = Program.Record<GameDataEventArgs.AchievementDataRefresh>();
            var view = UIManager.OpenUI<GameTaskShareView_UGUI>(new UIViewArgs.OpenTaskShareViewArg { picture = "album_1", currentTaskId = 1 });
            Assert.True(view.rewardDescriptObj.activeSelf);

            view.FacebookBt();
            Assert.Equal("share_error_tips", Popup().textContent.text);
            Assert.Equal(Achievement.Achievement_Type.Achievement_Type_Share, Assert.Single(shares).achievementType);
            var log = Assert.Single(PitayaService.Instance.sentLogs);
            Assert.Equal("task_share", log.Key);
            Assert.Equal(new object[] { 1 }, log.Value);
            Assert.Empty(user.completeSharedPuzzleTaskIDList);
            Assert.DoesNotContain("album_share", user.localMail);
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<GameTaskShareView_UGUI>());

            Popup().OnClickClose();
            view = UIManager.OpenUI<GameTaskShareView_UGUI>(new UIViewArgs.OpenTaskShareViewArg { picture = "album_1", currentTaskId = 1 });
            view.TwitterShareBt();
            Assert.Null(Popup());
            view.LineBt();
            Assert.Equal("share_not_available_tips", Popup().textContent.text);

            // A picture book page is shared with no reward text and no task log.
            Popup().OnClickClose();
            view = UIManager.OpenUI<GameTaskShareView_UGUI>(new UIViewArgs.OpenPictureShareViewArg { pictureBookFileName = "story_1_1" });
            Assert.False(view.rewardDescriptObj.activeSelf);
            view.InstagramShareBt();
            Assert.Equal("share_not_available_tips", Popup().textContent.text);
            Assert.Equal(3, PitayaService.Instance.sentLogs.Count);
            Program.NoExceptions();
        }
    }
}
