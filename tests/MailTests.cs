/*
 * Checks what the player receives outside levels: the mailbox and its unread count on the map, the
 * daily login bonus, and the activities and notices the server sends at start. Most tests begin
 * from MediatorJobsTests' ReturningPlayer and StartAgain and read the views through UIManager.
 * Program.Start(keepData: true) and a saved login day moved back test what survives a restart.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using Xunit;
using static Hex4.Tests.MediatorJobsTests;

namespace Hex4.Tests
{
    /// <summary>
    /// The mailbox and its badge, the login bonus, and what the server's operator gives: activities and notices.
    /// </summary>
    public class MailTests
    {
        /// <summary>
        /// Taps the map's mail button and returns the rows of the opened mail list as Program.Rows
        /// reads them.
        /// </summary>
        private static List<MailItem> OpenMails()
        {
            UIManager.GetUIComponent<MapScreenView_UGUI>().OnClickMailBt();
            return Program.Rows<MailItem>(UIManager.GetUIComponent<MailView_UGUI>().mailList);
        }

        /// <summary>
        /// The unread count, as text on the map's badge.
        /// </summary>
        private static string Badge() => UIManager.GetUIComponent<MapScreenView_UGUI>().textUnreadMailCount.text;

        [Fact]
        public void WelcomeMailsShowOnTheBadgeAndTheClaimedGiftPaysItsGemsOnce()
        {
            ReturningPlayer();
            StartAgain();
            Assert.Equal("2", Badge());
            var mails = OpenMails();
            Assert.Equal(new[] { "welcome_mail", "welcome_gift_mail" }, mails.Select(m => m.title.text));
            Assert.Equal("x 10", mails[1].rewardNum.text);

            // Claiming the gift pays 10 gems and removes that mail, taking the badge from 2 to 1.
            mails[1].OnClickGet();
            Assert.Equal("10", UIManager.GetUIComponent<MapScreenTopView_UGUI>().jwelTx.text);
            Assert.Equal("1", Badge());
            Assert.Equal(1, UIManager.GetUIComponent<MailView_UGUI>().mailList.Count);

            // After a restart that keeps the data only the welcome mail is saved, the badge still
            // reads 1 and the gems stay at 10, so the gift is not paid twice.
            Program.Start(keepData: true);
            Assert.Equal(new[] { "welcome_mail" }, ModelInstance.Instance.user.localMail);
            Assert.Equal("1", Badge());
            Assert.Equal(10, ModelInstance.Instance.user.currency);
            Program.NoExceptions();
        }

        [Fact]
        public void AWonTasksRewardMailArrivesAndPays()
        {
            var (user, _, start) = MapTests.OpenStartScreen(4);
            // Tasks 5, 6 and 9 start done and task 7 at 19; seeding the random makes the level
            // play the same on each run.
            foreach (int id in new[] { 5, 6, 9 }) ((User)user).taskItemDatas[id] = new TaskItemData { isCpmplete = true };
            ((User)user).taskItemDatas[7] = new TaskItemData { currentValue = 19 };
            UnityEngine.Random.InitState(7);
            start.EnterLevelConfirm();
            Host.Run(161);
            Assert.Equal("2", Badge());
            // Closing the win view brings a third mail, album_2_done; claiming it adds 300 coins
            // and drops the badge back to 2.
            LevelPlayTests.Win().OnClickClose();
            Host.Run(60);
            Assert.Equal("3", Badge());
            var mail = OpenMails()[2];
            Assert.Equal("album_2_done", mail.title.text);
            int coins = user.coin;
            mail.OnClickGet();
            Assert.Equal(coins + 300, user.coin);
            Assert.Equal("2", Badge());
            Program.NoExceptions();
        }

        [Fact]
        public void TheLoginBonusOpensOnceUnlockedPaysDayOneAndTheNextDayOffersDayTwo()
        {
            ReturningPlayer();
            var user = StartAgain(LOGIN_BONUS);
            // With the save as ReturningPlayer leaves it no bonus view opens; three cleared levels
            // and level 4 as next are then saved for the next start.
            Assert.Null(UIManager.GetUIComponent<LoginBonusView_UGUI>());
            user.levelScores.AddRange(new[] { 900, 900, 900 });
            user.levelStars.AddRange(new[] { 1, 1, 1 });
            user.maxWillClearLevelID = 4;

            user = StartAgain();
            // Day one offers 100 coins and is marked as today; claiming closes the view within 30
            // steps and pays them.
            var bonus = UIManager.GetUIComponent<LoginBonusView_UGUI>();
            Assert.Equal("x 100", bonus.dayRewardNums[0].text);
            Assert.True(bonus.dayTodayMarks[0].activeSelf);
            int coins = user.coin;
            bonus.OnClickGet();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<LoginBonusView_UGUI>());
            Assert.Equal(coins + 100, user.coin);

            // The next day, as the saved login day reads.
            user.upLoginDay = GlobalUtility.TimeNow.AddDays(-1).ToString("yyyy-MM-dd");
            // Dating the saved login day one day back makes the restart count as the next day: day
            // one shows claimed and day two becomes today's.
            StartAgain();
            bonus = UIManager.GetUIComponent<LoginBonusView_UGUI>();
            Assert.True(bonus.dayClaimedMarks[0].activeSelf);
            Assert.False(bonus.dayTodayMarks[0].activeSelf);
            Assert.True(bonus.dayTodayMarks[1].activeSelf);
            Program.NoExceptions();
        }

        [Fact]
        public void TheOperatorsNoticePopsUpAtStartAndItsEventMapAndSaleOpen()
        {
            ReturningPlayer();
            // Activity 1 has a time window and extra 1,1001,1003, activity 6 only an id and the
            // enabled flag, and notice 1 has pop_up set with the picture news.
            StartAgain("{\"activities\":[{\"id\":1,\"start_time\":\"2000-01-01\",\"end_time\":\"2999-01-01\",\"enabled\":true,\"extra\":\"1,1001,1003\"},{\"id\":6,\"enabled\":true}]," +
                "\"notices\":[{\"id\":1,\"title\":\"News\",\"picture\":\"news\",\"pop_up\":1}]}");
            Host.Run(60);
            // The notice pops up by itself at start, showing its title and the sprite named by its
            // picture.
            var notice = UIManager.GetUIComponent<NoticeDetailView_UGUI>();
            Assert.Equal("News", notice.noticeItemTitle.text);
            Assert.True(notice.noticeItemImage.gameObject.activeSelf);
            Assert.Equal("news", notice.noticeItemImage.sprite.name);
            notice.OnClickClose();
            Host.Run(30);

            var top = UIManager.GetUIComponent<MapScreenTopView_UGUI>();
            top.OnClickSaleButton();
            Host.Run(60);
            Assert.True(UIManager.GetUIComponent<GameShopView_UGUI>().salesList.gameObject.activeSelf);
            UIManager.CloseUI<GameShopView_UGUI>();
            var map = UIManager.GetUIComponent<MapScreenView_UGUI>();
            // Only activity 1 carries an event map in its extra, so the second event map's
            // entrance stays hidden while the first opens event 1.
            Assert.False(map.eventMapEnter_2.activeSelf);
            map.OnClickEventMap_1();
            Host.Run(70);
            Assert.NotNull(UIManager.GetUIComponent<EventMapScreenView_UGUI>());
            Assert.Equal(1, ModelInstance.Instance.levelListService.currentEventID);
            Program.NoExceptions();
        }
    }
}
