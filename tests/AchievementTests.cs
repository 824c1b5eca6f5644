/*
 * Two xunit tests open the achievement screen with a null argument, read its rows through Rows and
 * check four things for each row: which achievement it shows, its place in the order, its progress
 * text and whether its claim button is active. The first test sets progress in the user's
 * achievement data before opening, claims a reached achievement, then follows the payment, the
 * reward panel and the saved clear across a restart. The second test changes data after opening,
 * raises a refresh event for some ids, closes the screen, then reopens it as iPhone to see the
 * platform-specific type swap.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using Hex4.Example;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// The achievement screen, opened as the map opens it.
    /// </summary>
    public class AchievementTests
    {
        /// <summary>
        /// Lists the AchievementViewItem_UGUI components under the screen's achievement list; the
        /// tests read this order as the display order.
        /// </summary>
        internal static List<AchievementViewItem_UGUI> Rows(AchievementView_UGUI view) => Program.Rows<AchievementViewItem_UGUI>(view.achievementList);

        [Fact]
        public void EachTypeShowsItsFirstUnclearedAchievementSortedAndAClaimIsPaidAndCleared()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            // Id 1 is cleared, so the expected list shows id 2 in its place. Id 3 is at progress
            // 5, shown as 5/5, which makes it the reached one with an active claim button.
            user.achievementDatas[1] = new AchievementData(1) { progressNum = 1, isClear = true };
            user.achievementDatas[3] = new AchievementData(3) { progressNum = 5 };
            // Opening the screen is expected to raise exactly one invite-count refresh.
            var recounts = Program.Record<GameDataEventArgs.AchievementRefreshInviteFriendsCount>();

            var view = UIManager.OpenUI<AchievementView_UGUI>(null);
            // The limited-time one first, then the reached one, then by type; the iOS-only type is hidden on Android.
            Assert.Equal(new[] { 4, 3, 2, 7, 8, 9, 10, 11, 12, 13, 14, 6 }, Rows(view).Select(r => r.achievementData.id));
            Assert.Equal(new[] { 3 }, Rows(view).Where(r => r.getBt.activeSelf).Select(r => r.achievementData.id));
            Assert.Equal("5/5", Rows(view)[1].textProgress.text);
            Assert.Single(recounts);
            // No player joined by this player's invite code: the invite row shows 0.
            Assert.Equal("0/7", Rows(view)[0].textProgress.text);
            Program.NoErrors();
            Assert.False(view.GetRewardPanel.activeSelf);

            var claims = Program.Record<GameDataEventArgs.AchievementGetArg>();
            // Energy starts at 3, so the one-heart reward is seen as 4 after the claim.
            user.energy = 3;
            Rows(view)[1].OnClickGet();
            Assert.Equal(3, Assert.Single(claims).achievementId);

            // AchievementMediator_UGUI has the reward (a heart) paid, then clears the achievement.
            Assert.Equal(4, user.energy);
            Assert.True(user.achievementDatas[3].isClear);
            Assert.True(view.GetRewardPanel.activeSelf);
            Assert.Equal("x1", view.GetRewardNum.text);
            Assert.Equal("reward_desc_3", view.GetRewardText.text);
            Assert.Equal("heart", view.GetRewardIcon.sprite.name);
            // After the clear, id 3 leaves the list and no other row takes its place.
            Assert.Equal(new[] { 4, 2, 7, 8, 9, 10, 11, 12, 13, 14, 6 }, Rows(view).Select(r => r.achievementData.id));

            // The reward panel closes over the screen; the claim stays after a restart.
            view.OnClickCloseGetRewardPanel();
            Host.Run(30);
            Assert.False(view.GetRewardPanel.activeSelf);
            Assert.True(view.gameObject.activeSelf);
            Program.NoExceptions();
            Program.Start(keepData: true);
            Assert.True(ModelInstance.Instance.user.achievementDatas[3].isClear);
            Program.NoExceptions();
        }

        [Fact]
        public void ProgressRefreshesOnlyTheNamedRowsAndPlatformTypesFollowThePlatform()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            var view = UIManager.OpenUI<AchievementView_UGUI>(null);
            // The data changes after the screen has opened, so a row shows the new data only when
            // it is refreshed.
            user.achievementDatas[1] = new AchievementData(1) { progressNum = 1 };
            user.achievementDatas[4] = new AchievementData(4) { progressNum = 7 };

            // Only rows on screen named by the list refresh; id 2 has no row.
            new object().InvokeEvent(new UIEventArgs.RefreshAchievementListArg { onlyRefreshAchievementIDs = new List<int> { 1, 2 } });
            var rows = Rows(view);
            Assert.Equal(new[] { 4, 1, 3, 7, 8, 9, 10, 11, 12, 13, 14, 6 }, rows.Select(r => r.achievementData.id));
            // Id 4 was not named, so its row keeps 0/7 even though its data now holds 7. Id 1 was
            // named, so it shows 1/1 with its button on.
            Assert.Equal(new[] { "0/7", "1/1" }, rows.Take(2).Select(r => r.textProgress.text));
            Assert.True(rows[1].getBt.activeSelf);

            view.OnClickClose();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<AchievementView_UGUI>());
            // Closing also removes the screen's listener for the refresh event.
            Assert.False(EventManager.HasEventID<UIEventArgs.RefreshAchievementListArg>());

            // On iPhone, id 5 replaces id 6 at the end. The newly opened screen reads id 4's
            // progress of 7, so its button is now on, unlike the stale row after the partial
            // refresh.
            Application.platform = RuntimePlatform.IPhonePlayer;
            try {
                view = UIManager.OpenUI<AchievementView_UGUI>(null);
                Assert.Equal(new[] { 4, 1, 3, 7, 8, 9, 10, 11, 12, 13, 14, 5 }, Rows(view).Select(r => r.achievementData.id));
                Assert.True(Rows(view)[0].getBt.activeSelf);
            } finally {
                // Restored in finally so that a failed assertion does not leave the platform set
                // to iPhone for later tests.
                Application.platform = RuntimePlatform.Android;
            }
            Program.NoExceptions();
        }
    }
}
