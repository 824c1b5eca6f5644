/*
 * Most tests open a level-start screen through MapTests.OpenStartScreen, or a shop through
 * ShopTests, set the user's energy, coins or gems, and act. They then step Host frames and check
 * the user's balances, item counts, purchase counts and views. Play presses Start and waits until
 * the board takes input. Win, Drag and Game come from LevelPlayTests and finish or drive the
 * level. The event test marks event map 1's levels cleared through scores and stars, then checks
 * which levels of event map 2 will open.
 */
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using UIViewArgs;
using Xunit;
using static Hex4.Tests.LevelPlayTests;

namespace Hex4.Tests
{
    /// <summary>
    /// The level economy: the energy a level takes, start items used up once a level is decided, gem
    /// refunds of start items, unpaid store purchases, won coins in the purchase history, event levels.
    /// </summary>
    public class EconomyTests
    {
        /// <summary>
        /// Presses Start on the level-start screen and waits until the board takes input.
        /// </summary>
        static void Play(MapLevelStartView_UGUI start)
        {
            start.EnterLevelConfirm();
            // All tests that call Play rely on these 480 frames being enough for the level to be
            // entered before they use the board.
            Host.Run(480);
        }

        [Fact]
        public void ALevelTakesItsEnergyOnEntering()
        {
            var (user, _, start) = MapTests.OpenStartScreen(4);
            // With one energy, entering leaves zero, so level 4 costs exactly one.
            user.energy = 1;
            Play(start);
            Assert.Equal(0, user.energy);
            Program.NoExceptions();
        }

        [Fact]
        public void StartItemsUsedInAWonLevelStayUsedAndCountForTheBoostAchievement()
        {
            var (user, map, start) = MapTests.OpenStartScreen(4);
            user.coin = 15;
            // Fifteen coins with two start items chosen; the closing coin check shows 10 of them
            // were paid for one item and kept.
            start.SlectProp(1);
            start.SlectProp(0);
            Play(start);
            var boosts = Program.Record<GameDataEventArgs.AchievementDataRefresh>();
            Win().OnClickNextStage();
            Host.Run(60);
            // Both chosen items count, so the single Use_Boost achievement event reports 2.
            Assert.Equal(2, boosts.Single(b => b.achievementType == Achievement.Achievement_Type.Achievement_Type_Use_Boost).num);
            Assert.Equal(1, user.GetItemNum(2));
            Assert.Equal(0, user.GetItemNum(1));
            // The 10 coins paid for item 1 stay spent; the level's 10 and the first clear's 20 came in.
            Assert.Equal(5 + 30, user.coin);
            Program.NoExceptions();
        }

        [Fact]
        public void AStartItemUsedInAFinallyLostLevelStaysUsed()
        {
            var (user, map, start) = MapTests.OpenStartScreen(4);
            start.SlectProp(1);
            Play(start);
            // Moves set one below the maximum leave one move, so this drag ends the round and the
            // continue view offers to give up.
            Game<IRound>().moves = Game<IRound>().maxMoves - 1;
            Drag(AMove());
            Host.Run(2);
            UIManager.GetUIComponent<ContinueView_UGUI>().OnClickGiveUp();
            Host.Run(60);
            UIManager.GetUIComponent<DefeatView_UGUI>().OnClickClose();
            Host.Run(60);
            Assert.NotNull(UIManager.GetUIComponent<MapScreenView_UGUI>());
            Assert.Equal(1, user.GetItemNum(2));
            Program.NoExceptions();
        }

        [Fact]
        public void UnchoosingAGemBoughtStartItemGivesItsGemsBack()
        {
            var (user, map, start) = MapTests.OpenStartScreen(3);
            user.currency = 50;
            // Choosing prop 3 with 50 gems buys item 4 for 40 (50 to 10); choosing it again
            // returns the 40 and takes the item away.
            start.SlectProp(3);
            Assert.Equal(10, user.currency);
            Assert.Equal(1, user.GetItemNum(4));
            start.SlectProp(3);
            Assert.Equal(50, user.currency);
            Assert.Equal(0, user.GetItemNum(4));
            Program.NoExceptions();
        }

        [Fact]
        public void AFailedCashSaleStaysUnboughtAfterALaterGemPurchase()
        {
            Program.Start();
            ShopTests.OpenSaleShopActivity();
            var user = ModelInstance.Instance.user;
            user.currency = 50;
            var shop = ShopTests.OpenShop(OpenShopViewArg.OpenType.SalSales);
            var sales = ShopTests.Rows<SalesItem>(shop.salesList);
            // The cash sale in row 1 is confirmed first and does not complete; the gem sale in row
            // 0 then takes all 50 gems, so only 401 is counted and row 1 still shows its cash
            // price.
            sales[1].OnClickBuy();
            Host.Run(2);
            Program.Popup().OnClickConfirm();

            sales[0].OnClickBuy();
            Host.Run(2);
            Program.Popup().OnClickConfirm();
            Host.Run(40);
            Assert.Equal(0, user.currency);
            Assert.Equal(1, user.saleShopItemBuyCount[401]);
            Assert.False(user.saleShopItemBuyCount.ContainsKey(402));
            Assert.True(sales[1].panelCashCost.panelTarget.activeSelf);
            Program.NoExceptions();
        }

        [Fact]
        public void WonCoinsShowAsFreeInThePurchaseHistory()
        {
            var (user, map, start) = MapTests.OpenStartScreen(4);
            Play(start);
            Win().OnClickClose();
            Host.Run(60);
            var history = UIManager.OpenUI<PurchaseHistory_UGUI>();
            // Level 4 won for the first time gives 10 plus 20, so 30 coins show as free and none
            // as bought.
            Assert.Equal("0", history.coin_buy_count.text);
            Assert.Equal("30", history.coin_free_count.text);
            Program.NoExceptions();
        }

        [Fact]
        public void AnEventLevelOpensByItsEventMapsProgressAndIsPlayed()
        {
            Program.Start();
            MapTests.OpenEventMaps();
            var user = ModelInstance.Instance.user;
            // Three scores and stars mark all three of event map 1's levels cleared.
            user.eventLevelScores.AddRange(new[] { 1500, 1600, 1700 });
            user.eventLevelStars.AddRange(new[] { 2, 1, 1 });
            UIManager.OpenUI<MapScreenTopView_UGUI>();
            UIManager.OpenUI<MapScreenView_UGUI>().OnClickEventMap_2();
            // No main level is cleared; event map 1's levels are, so event map 2 opens at its first level.
            Host.Run(70);
            var levels = UIManager.GetUIComponent<EventMapScreenView_UGUI>().mapGO.GetComponentsInChildren<LevelItemEvent>();
            // 1005 lies past event map 2's first level, so clicking it opens no start screen; 1004
            // does and is the level played.
            levels.First(l => l.name == "1005").ClickEvent();
            Host.Run(2);
            Assert.Null(UIManager.GetUIComponent<MapLevelStartView_UGUI>());

            levels.First(l => l.name == "1004").ClickEvent();
            Host.Run(2);
            Play(UIManager.GetUIComponent<MapLevelStartView_UGUI>());
            Assert.Equal(1004, Game<ILevel>().levelNum);
            Program.NoExceptions();
        }
    }
}
