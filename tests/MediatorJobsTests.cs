/*
 * Xunit tests that drive the game's mediators through restarts of the program. Each test starts
 * the program, edits the user model or fires an event with InvokeEvent on a new object, then
 * checks the user's fields, the open views and the recorded events. StartAgain and ReturningPlayer
 * carry data across restarts by starting with keepData, so a test can change the user, save it and
 * read it back after the next start. Program.Record is called before the event it must capture,
 * and most tests end with Program.NoExceptions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Achievement;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using Hex4.Example;
using Pitaya.Services;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// The jobs of the mediators in Mediator.cs, GameInitMediator, SocialAccountBindMediator_UGUI and the reward
    /// handler RewardMediator_UGUI.
    /// </summary>
    public class MediatorJobsTests
    {
        /// <summary>
        /// The operator's file with the login bonus activity open.
        /// </summary>
        internal const string LOGIN_BONUS = "{\"activities\":[{\"id\":3,\"start_time\":\"2000-01-01\",\"end_time\":\"2999-01-01\",\"enabled\":true}]}";

        /// <summary>
        /// The player starts again, saved first unless save is false (then only what the game saved itself is read
        /// back); with a server file, the operator has given it.
        /// </summary>
        internal static IUser StartAgain(string server = null, bool save = true)
        {
            // SaveUserSignal is dispatched with true before the restart so that the test's edits
            // to the user reach the kept data.
            if (save) {
                Program.Get<SaveUserSignal>().Dispatch(true);
            }
            if (server != null) {
                // The operator file is written before Program.Start so that the start reads it;
                // with a null server, any file already there is left as it is.
                File.WriteAllText(PitayaService.OperatorFile, server);
            }
            // The user is read from ModelInstance after the start, so callers must replace their
            // old reference with the returned one.
            Program.Start(keepData: true);
            return ModelInstance.Instance.user;
        }

        /// <summary>
        /// A player past the terms and the opening movie, saved, so the next start starts the game at once.
        /// </summary>
        internal static IUser ReturningPlayer()
        {
            // A fresh start without keepData; the two flags are set only on the live user and
            // reach the next start only through StartAgain's save.
            Program.Start();
            var user = ModelInstance.Instance.user;
            user.isShowTerms = false;
            user.isFirstVisit = false;
            return user;
        }

        [Fact]
        public void ReturningPlayerGetsTheMapTheLoginDayStarterItemsOnceAndTheLoginBonus()
        {
            var user = ReturningPlayer();
            // With upLoginDay set to yesterday, the next start counts a new day: totalLoginDay
            // goes from 4 to 5 and seriesLoginDay from 2 to 3, as asserted below.
            user.upLoginDay = GlobalUtility.TimeNow.AddDays(-1).ToString("yyyy-MM-dd");
            user.totalLoginDay = 4;
            user.seriesLoginDay = 2;
            user.levelScores.AddRange(new[] { 900, 900, 900 });
            user.levelStars.AddRange(new[] { 1, 1, 1 });
            user.maxWillClearLevelID = 4;

            // StartAgain saves these edits, writes LOGIN_BONUS as the operator file and restarts.
            user = StartAgain(LOGIN_BONUS);
            Assert.Equal(5, user.totalLoginDay);
            Assert.Equal(3, user.seriesLoginDay);
            Assert.Equal(user.GetCurLoginDay(), user.upLoginDay);
            Assert.NotNull(UIManager.GetUIComponent<LoginBonusView_UGUI>());
            Assert.NotNull(UIManager.GetUIComponent<MapScreenTopView_UGUI>());
            // With no LoadingHandler left, the loading scene is gone and the game began without
            // the terms or the movie.
            Assert.Null(GameObject.FindGameObjectWithTag("LoadingHandler"));
            // Every item id in the item config is held exactly once, which is the starter set
            // given on this login.
            Assert.All(ModelInstance.Instance.itemConfig.GetAllItemID(), id => Assert.Equal(1, user.GetItemNum(id)));
            // The login achievements are set to the login days; the first one waits on the map's badge.
            Assert.Equal(5, user.achievementDatas[2].progressNum);
            Assert.Equal("1", UIManager.GetUIComponent<MapScreenView_UGUI>().achievementGetNum.text);

            // The bonus claimed, the same day again: nothing is counted or given twice.
            UIManager.GetUIComponent<LoginBonusView_UGUI>().OnClickGet();
            // With save false, only what the bonus claim and the game stored themselves is read
            // back, so these checks prove that the day was stored.
            user = StartAgain(save: false);
            Assert.Equal(5, user.totalLoginDay);
            // isNewDay false and totalLoginDay still 5 show the same-day start was not counted
            // again; item 1 still at 1 shows the starter items were not given twice.
            Assert.False(user.isNewDay);
            Assert.Equal(1, user.GetItemNum(1));
            Program.NoExceptions();
        }

        [Fact]
        public void EnergyRefillsOneByOneUpToTheMaxAndTheTopBarShowsTheTimer()
        {
            var user = ReturningPlayer();
            int period = ModelInstance.Instance.settings.perEnergyRecoveryTime;
            user.energy = 1;
            // The stamp is in seconds. Moving it back by whole periods is how this test makes time
            // pass, here and in the loop below.
            user.upperEnergyRecoveryTime = GlobalUtility.GetCurDateTimeToStamp() - 2 * period - 100;

            user = StartAgain();
            var top = UIManager.GetUIComponent<MapScreenTopView_UGUI>();
            // Time away: two periods and 100 s give two hearts, and the 100 s count towards the next.
            Assert.Equal(3, user.energy);
            // The countdown begins at 28 minutes, so the configured period must leave 28 whole
            // minutes once the 100 s are counted.
            Assert.StartsWith("28:", top.timeTx.text);

            // Each pass moves the stamp back one period and runs 70 frames, so energy goes to 4,
            // then 5, then stays at 5, the maximum.
            foreach (int energy in new[] { 4, 5, 5 }) {
                user.upperEnergyRecoveryTime -= period;
                Host.Run(70);
                Assert.Equal(energy, user.energy);
            }
            Assert.Equal("5", top.powerTx.text);
            // At the maximum, the timer shows the heart_full text instead of a countdown.
            Assert.Equal(calmefen.Base.Localization.GetText("heart_full"), top.timeTx.text);
            Program.NoExceptions();
        }

        [Fact]
        public void TooLittleMoneyChangesNothingCoinGoodsAreChargedInCoinsAndAPlayedPropIsUsedUp()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            var refreshes = Program.Record<GamingEventArgs.RefshInnerPropArg>();
            // The buy of prop 6 is expected to fail at 50 currency: the not-enough view shows its
            // ruby icon, currency and item count stay the same, and no prop refresh is raised.
            user.currency = 50;
            ModelInstance.Instance.levelListService.currentLevelIndex = 1;
            UIManager.OpenUI<GamePropBuyView_UGUI>(new GameDataEventArgs.LevelBuyPropArg { propConfId = 6, propNum = 1 }).ClickBuyProp();
            Host.Run(2);
            Assert.True(UIManager.GetUIComponent<NotEnoughView_UGUI>().ruby_icon.activeSelf);
            Assert.Equal(50, user.currency);
            Assert.Equal(0, user.GetItemNum(6));
            Assert.Empty(refreshes);

            var goods = new ShopItem();
            // Goods 901 cost 50 coins and give 5 currency (camount).
            goods.Update(JSON.Deserialize("{\"id\":901,\"cost\":50,\"cost_type\":\"Coin\",\"shop_type\":\"Gem\",\"reward_type\":\"Diamond\",\"camount\":5}"));
            var ends = Program.Record<GameDataEventArgs.ShopBuyGoodsEndArg>();
            user.coin = 60;
            // The first buy with 60 coins leaves 60 - 50 = 10 coins and 50 + 5 = 55 currency. The
            // second buy, with only 10 coins, fails and shows the coin icon.
            new object().InvokeEvent(new GameDataEventArgs.ShopBuyGoodsStartArg { shopItemInfo = goods });
            Assert.Equal(10, user.coin);
            Assert.Equal(55, user.currency);
            new object().InvokeEvent(new GameDataEventArgs.ShopBuyGoodsStartArg { shopItemInfo = goods });
            Assert.True(UIManager.GetUIComponent<NotEnoughView_UGUI>().coin_icon.activeSelf);
            Assert.Equal(10, user.coin);
            Assert.Equal(55, user.currency);
            // An end event is raised for both buys, succeeded true and then false.
            Assert.Equal(new[] { true, false }, ends.Select(e => e.succeeded));

            // Item 5 is set to 2. A successful level completion that used prop 5 takes one,
            // leaving 1, and raises exactly one prop refresh.
            user.AddItemNum(5, 2);
            new object().InvokeEvent(new GamingEventArgs.InnerLevelCompleteUsePropArg { isSuccess = true, propId = 5 });
            Assert.Equal(1, user.GetItemNum(5));
            Assert.Single(refreshes);
            Program.NoExceptions();
        }

        [Fact]
        public void AchievementProgressIsSetWithoutLoweringOrAddedCountedAndSaved()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            var lists = Program.Record<UIEventArgs.RefreshAchievementListArg>();
            var counts = Program.Record<UIEventArgs.RefreshAchievementCanGet>();

            // Login progress is set, not added: 3 and then 2 leaves 3, because a lower value never
            // lowers it.
            new object().InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement_Type.Achievement_Type_Login, 3, true));
            new object().InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement_Type.Achievement_Type_Login, 2, true));
            Assert.Equal(3, user.achievementDatas[2].progressNum);
            // Friend progress with false is added: 4 + 4 = 8.
            new object().InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement_Type.Achievement_Type_Friend, 4, false));
            new object().InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement_Type.Achievement_Type_Friend, 4, false));
            Assert.Equal(8, user.achievementDatas[3].progressNum);
            Assert.NotNull(UIManager.GetUIComponent<AchievementHintView_UGUI>());
            Assert.Equal(2, counts.Last().clearNum);

            // A refresh narrowed to a type it does not touch refreshes no list and counts nothing.
            int countsBefore = counts.Count, listsBefore = lists.Count;
            // The progress is still written as 9, but onlyRefreshAchievementTypes names a type
            // other than Login, so no count or list event follows.
            new object().InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement_Type.Achievement_Type_Login, 9, true) {
                onlyRefreshAchievementTypes = new List<Achievement_Type> { Achievement_Type.Achievement_Type_Invite_Friend }
            });
            Assert.Equal(9, user.achievementDatas[2].progressNum);
            Assert.Equal(countsBefore, counts.Count);
            Assert.Equal(listsBefore, lists.Count);

            // AchievementSaveArg stores the progress, and a keepData start reads the 8 back.
            new object().InvokeEvent(new GameDataEventArgs.AchievementSaveArg());
            Program.Start(keepData: true);
            Assert.Equal(8, ModelInstance.Instance.user.achievementDatas[3].progressNum);
            Program.NoExceptions();
        }

        [Fact]
        public void ARefusedSocialBindOpensNothingAndANewIdConflictSaysItCannotBind()
        {
            Program.Start();
            var social = new SocialData { ProviderID = "google_play", SocialID = "G-1", SocialName = "Kiki" };
            // The bind returns false here and opens no pop-up.
            Assert.False(PitayaService.Instance.BindSocialAccount(social));
            Assert.Null(Program.Popup());

            // A NO_SOCIALID_VS_NEW_SOCIALID conflict shows the can_not_bind_to_new_id text with
            // the social name filled in, and opens no ChangeAccount view.
            new object().InvokeEvent(new GameDataEventArgs.SocialIDConflictArg {
                socialConflictData = new SocialConflictData {
                    conflictType = SocialConflictData.SocialConflictType.NO_SOCIALID_VS_NEW_SOCIALID, conflictSocialData = social
                }
            });
            Assert.Equal(calmefen.Base.Localization.GetTextFormat("can_not_bind_to_new_id", "Kiki"), Program.Popup().textContent.text);
            Assert.Null(UIManager.GetUIComponent<ChangeAccount_UGUI>());
            Program.NoExceptions();
        }
    }
}
