/*
 * Opens the shop and its related views through UIManager with their open arguments, presses row
 * buttons directly and checks the user's gems, coins and hearts, the recorded shop events and
 * which list is active. OpenShop on a shop that is already open switches its tab on the same view,
 * and its 60 frames let the list be drawn before Rows reads it. OpenSaleShopActivity turns on the
 * sale activity and refreshes the config so the sale tab has items. Real-money goods go through
 * Kikilala.IAPService, which answers unpaid unless its static paid flag is set, so tests set it
 * only around one purchase.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using Pitaya.Services;
using UIViewArgs;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// The shop, its currency lists, the not-enough popup, the prop purchase view and the purchase history.
    /// The shop's purchase events are handled by BuyUsePropMediator_UGUI (Mediator.cs) and paid by RewardMediator_UGUI.
    /// </summary>
    public class ShopTests
    {
        internal static GameShopView_UGUI OpenShop(OpenShopViewArg.OpenType type)
        {
            var shop = UIManager.OpenUI<GameShopView_UGUI>(new OpenShopViewArg { _type = type });
            Host.Run(60);
            return shop;
        }

        internal static List<T> Rows<T>(MonoBehaviour list) where T : Component
        {
            // GetComponentsInChildren skips inactive objects by default, so only shown rows are
            // returned, in hierarchy order.
            return list.GetComponentsInChildren<T>().ToList();
        }

        internal static void OpenSaleShopActivity()
        {
            ((PitayaService)ModelInstance.Instance.pitayaService).activityArray = JSON.Deserialize("[{\"id\":6,\"enabled\":true}]");
            Program.Get<RefreshFromConfigSignal>().Dispatch();
        }

        [Fact]
        public void EachTabShowsItsConfiguredItemsAndPricesAlsoFromTheNotEnoughPopup()
        {
            Program.Start();
            OpenSaleShopActivity();

            var shop = OpenShop(OpenShopViewArg.OpenType.Coin);
            // The coin tab shows only coinList; its two packs give 10 and 50 coins.
            Assert.True(shop.coinList.gameObject.activeSelf);
            Assert.False(shop.gemList.gameObject.activeSelf);
            Assert.Equal(new[] { "10", "50" }, Rows<CoinItem>(shop.coinList).Select(r => r.coin.text));

            OpenShop(OpenShopViewArg.OpenType.Gem);
            var gems = Rows<GemItem>(shop.gemList);
            // Gem row 0 is the first-purchase deal with its own price and old amount and its
            // disabled-buy marker shown; the other rows are the configured packs.
            Assert.Equal("¥120", gems[0].gemNum.text);
            Assert.Equal("600", gems[0].gemNumOld.text);
            Assert.True(gems[0].btnBuyDis.activeSelf);
            Assert.Equal(new[] { "¥120", "¥600", "¥1200" }, gems.Skip(1).Select(r => r.coin.text));

            OpenShop(OpenShopViewArg.OpenType.Heart);
            // The heart list starts with the request row and the ad row, whose texts show their
            // key names, then the packs priced 10 and 30.
            Assert.Equal(new[] { "request_heart_button", "ad_watch_in_shop", "10", "30" }, Rows<HeartItem>(shop.heartList).Select(r => r.coin.text));

            OpenShop(OpenShopViewArg.OpenType.SalSales);
            var sales = Rows<SalesItem>(shop.salesList);
            // Sale row 0 is paid in gems, 100 before and 50 after; row 1 is paid in cash at 480.
            Assert.True(sales[0].panelDiamondCost.panelTarget.activeSelf);
            Assert.Equal("100", sales[0].panelDiamondCost.textPriceBefore.text);
            Assert.Equal("50", sales[0].panelDiamondCost.textPriceAfter.text);
            Assert.True(sales[1].panelCashCost.panelTarget.activeSelf);
            Assert.Equal("480", sales[1].panelCashCost.textPriceAfter.text);
            // The shop is closed so each not-enough popup below opens a new one.
            shop.LargeViewClose();
            Host.Run(1);

            var tabs = new Dictionary<OpenNotEnoughViewArg.NotEnoughType, GameObject>();
            foreach (var type in new[] { OpenNotEnoughViewArg.NotEnoughType.coin, OpenNotEnoughViewArg.NotEnoughType.ruby, OpenNotEnoughViewArg.NotEnoughType.heart }) {
                var notEnough = UIManager.OpenUI<NotEnoughView_UGUI>(new OpenNotEnoughViewArg { notEnoughType = type });
                if (type == OpenNotEnoughViewArg.NotEnoughType.ruby) {
                    // Gems show the ruby text and icon.
                    Assert.Equal(calmefen.Base.Localization.GetText("not_enough_ruby"), notEnough.richTextContent.text);
                    // This guards against the text being the key itself, which would let the
                    // equality above pass without any translation.
                    Assert.NotEqual("not_enough_ruby", notEnough.richTextContent.text);
                    Assert.True(notEnough.ruby_icon.activeSelf);
                }
                notEnough.ClickOKBt();
                Host.Run(30);
                Assert.Null(UIManager.GetUIComponent<NotEnoughView_UGUI>());
                shop = UIManager.GetUIComponent<GameShopView_UGUI>();
                // Single fails if the OK left no list or more than one list active.
                tabs[type] = new[] { shop.coinList.gameObject, shop.gemList.gameObject, shop.heartList.gameObject }.Single(g => g.activeSelf);
                // After the heart pass the shop stays open for the check below.
                if (type != OpenNotEnoughViewArg.NotEnoughType.heart) {
                    shop.LargeViewClose();
                    Host.Run(1);
                }
            }
            Assert.Equal("coinList", tabs[OpenNotEnoughViewArg.NotEnoughType.coin].name);
            Assert.Equal("gemList", tabs[OpenNotEnoughViewArg.NotEnoughType.ruby].name);
            Assert.Equal("heartList", tabs[OpenNotEnoughViewArg.NotEnoughType.heart].name);

            // With the shop open, the popup switches its tab instead of opening another.
            UIManager.OpenUI<NotEnoughView_UGUI>(new OpenNotEnoughViewArg { notEnoughType = OpenNotEnoughViewArg.NotEnoughType.coin }).ClickOKBt();
            Host.Run(60);
            // Same shop object with coinList active again: the popup switched tabs from hearts to
            // coins on the open shop.
            Assert.Same(shop, UIManager.GetUIComponent<GameShopView_UGUI>());
            Assert.True(shop.coinList.gameObject.activeSelf);
            Program.NoExceptions();
        }

        [Fact]
        public void BuyingCoinsOrHeartsWithGemsConfirmsFliesThenChargesAndCredits()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            // currency is what the shop shows as gems; 20 gems and 2 hearts to start.
            user.currency = 20;
            user.energy = 2;
            var starts = Program.Record<GameDataEventArgs.ShopBuyGoodsStartArg>();
            var ends = Program.Record<GameDataEventArgs.ShopBuyGoodsEndArg>();
            var shop = OpenShop(OpenShopViewArg.OpenType.Coin);

            Rows<CoinItem>(shop.coinList)[0].BuyGoods();
            Host.Run(2);
            Assert.Equal("buy_tips_desc", Program.Popup().textContent.text);
            Program.Popup().OnClickConfirm();
            Assert.Null(Program.Popup());
            // The start event only comes after the confirm and the flying animation, which the 40
            // frames let finish.
            Assert.Empty(starts);
            Host.Run(40);
            Assert.Equal(201, Assert.Single(starts).shopItemInfo.id);
            // Coin pack 201 costs 10 gems: 20 becomes 10, and coins read 100.
            Assert.Equal(10, user.currency);
            Assert.Equal(100, user.coin);
            Assert.Equal("100", shop.coinNum.text);
            Assert.Equal("10", shop.gemNum.text);

            OpenShop(OpenShopViewArg.OpenType.Heart);
            // Heart row 2 is the first pack after the request and ad rows; it takes the last 10
            // gems and turns 2 hearts into 7.
            Rows<HeartItem>(shop.heartList)[2].BuyGoods();
            Host.Run(2);
            Program.Popup().OnClickConfirm();
            Host.Run(40);
            Assert.Equal(303, starts[1].shopItemInfo.id);
            // Bought hearts may go over the max of 5.
            Assert.Equal(7, user.energy);
            Assert.Equal(0, user.currency);
            Assert.Equal(new[] { true, true }, ends.Select(e => e.succeeded));

            // A cancelled confirm buys nothing.
            user.currency = 40;
            // Row 3, the next heart pack; closing its popup instead of confirming raises no start
            // event but an end event with succeeded false, and the gems stay at 40.
            Rows<HeartItem>(shop.heartList)[3].BuyGoods();
            Host.Run(2);
            Assert.Equal("shop_buyinfiniteheart_popup", Program.Popup().textContent.text);
            Program.Popup().OnClickClose();
            Host.Run(40);
            Assert.Equal(2, starts.Count);
            Assert.False(ends[2].succeeded);
            Assert.Equal(40, user.currency);

            // Too few gems: the not-enough popup on gems, no confirm.
            user.currency = 5;
            // With 5 gems the 10-gem pack opens the not-enough view on gems, and no confirm popup
            // or start event follows.
            Rows<HeartItem>(shop.heartList)[2].BuyGoods();
            Host.Run(2);
            Assert.Null(Program.Popup());
            Assert.True(UIManager.GetUIComponent<NotEnoughView_UGUI>().ruby_icon.activeSelf);
            Assert.Equal(2, starts.Count);
            Program.NoExceptions();
        }

        [Fact]
        public void RealMoneyGoodsGoToTheStoreWhichAnswersUnpaidAndASaleLimitShowsSoldOut()
        {
            Program.Start();
            OpenSaleShopActivity();
            var user = ModelInstance.Instance.user;
            var starts = Program.Record<GameDataEventArgs.ShopBuyGoodsStartArg>();
            var delivered = Program.Record<GameDataEventArgs.ShopBuyGoodsArg>();
            var shop = OpenShop(OpenShopViewArg.OpenType.Gem);

            // Row 0 is the first-purchase deal, so row 1 is the first pack of the config.
            Rows<GemItem>(shop.gemList)[1].BuyGoods();
            Host.Run(2);
            Assert.Equal(101, Assert.Single(starts).shopItemInfo.id);
            Assert.Equal("purchase_fail", Program.Popup().textContent.text);
            Assert.Empty(delivered);
            Assert.Equal(0, user.currency);
            Program.Popup().OnClickConfirm();

            OpenShop(OpenShopViewArg.OpenType.SalSales);
            var sale = Rows<SalesItem>(shop.salesList)[1];
            sale.OnClickBuy();
            Host.Run(2);
            Assert.Equal("purchase_fail", Program.Popup().textContent.text);
            // An unpaid sale purchase leaves no buy count and the row is not sold out.
            Assert.Empty(user.saleShopItemBuyCount);
            Assert.False(sale.panelSoldout.activeSelf);
            Program.Popup().OnClickConfirm();

            // The finally resets the static flag, which otherwise would make every later purchase
            // in the run paid.
            try {
                Kikilala.IAPService.paid = true;
                sale.OnClickBuy();
                Host.Run(2);
            } finally {
                Kikilala.IAPService.paid = false;
            }
            Assert.Equal(402, Assert.Single(delivered).shopItemInfo.id);
            // Paid sale item 402 gives 60 gems from 0 and a buy count of 1, after which the row
            // shows sold out and hides its cash price.
            Assert.Equal(60, user.currency);
            Assert.Equal(1, user.saleShopItemBuyCount[402]);
            Assert.True(sale.panelSoldout.activeSelf);
            Assert.False(sale.panelCashCost.panelTarget.activeSelf);

            // Bought before: shown sold out when the list is drawn again.
            user.saleShopItemBuyCount[401] = 1;
            OpenShop(OpenShopViewArg.OpenType.Coin);
            OpenShop(OpenShopViewArg.OpenType.SalSales);
            Assert.All(Rows<SalesItem>(shop.salesList), s => Assert.True(s.panelSoldout.activeSelf));
            Program.NoExceptions();
        }

        [Fact]
        public void GemListDropsTheFirstPurchaseDealOnceBoughtAndBuysTheTappedRow()
        {
            Program.Start();
            // Without the first-purchase deal the gem list holds only the three packs, so row 2 is
            // pack 103.
            ModelInstance.Instance.user.isFirstBuy = false;
            var starts = Program.Record<GameDataEventArgs.ShopBuyGoodsStartArg>();
            var shop = OpenShop(OpenShopViewArg.OpenType.Gem);

            var rows = Rows<GemItem>(shop.gemList);
            Assert.Equal(new[] { "¥120", "¥600", "¥1200" }, rows.Select(r => r.coin.text));
            rows[2].BuyGoods();
            Host.Run(2);
            Assert.Equal(103, Assert.Single(starts).shopItemInfo.id);
            Program.NoExceptions();
        }

        [Fact]
        public void PurchaseHistoryShowsTheGemsAndCoinsReceivedAlsoAfterARestart()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            // The true flag counts as bought, false as free: gems 120 + 30 - 10 = 140, coins 500 -
            // 20 = 480, while the history shows only amounts received, never reduced by spending.
            user.HandleCurrency(120, true, "Gem101");
            user.HandleCurrency(30, false, "mail");
            user.HandleCurrency(-10, false, "Coin201");
            user.HandleCoin(0, 500, 0, "reward");
            user.HandleCoin(0, -20, 0, "prop1");
            Assert.Equal(140, user.currency);
            Assert.Equal(480, user.coin);
            // The save comes before the restart, so the history below is read from disk.
            Program.Get<SaveUserSignal>().Dispatch(true);
            Program.Start(keepData: true);

            var history = UIManager.OpenUI<PurchaseHistory_UGUI>();
            Assert.Equal("120", history.ruby_buy_count.text);
            Assert.Equal("30", history.ruby_free_count.text);
            Assert.Equal("0", history.coin_buy_count.text);
            Assert.Equal("500", history.coin_free_count.text);
            history.OnOkClick();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<PurchaseHistory_UGUI>());
            Program.NoExceptions();
        }

        [Fact]
        public void PropBuyViewShowsThePackAndAsksToBuyIt()
        {
            Program.Start();
            ModelInstance.Instance.levelListService.currentLevelIndex = 1;
            var user = ModelInstance.Instance.user;
            user.currency = 100;
            var buys = Program.Record<GameDataEventArgs.LevelBuyPropArg>();

            // Opens the view for one of prop 8, priced 80 gems, with 100 gems to pay from.
            var view = UIManager.OpenUI<GamePropBuyView_UGUI>(new GameDataEventArgs.LevelBuyPropArg { propConfId = 8, propNum = 1 });
            Assert.Equal("item_name_8", view.titelInfor.text);
            Assert.Equal("80", view.defaultBuyButton.textPrice.text);
            Assert.Equal("100", view.currency.text);
            Assert.True(view.rubyIcon.activeSelf);
            Assert.Equal(new[] { false, false, false, true }, view.buyPropBgs.Select(b => b.activeSelf));

            view.ClickBuyProp();
            Host.Run(2);
            var buy = Assert.Single(buys);
            Assert.Equal(8, buy.propConfId);
            Assert.Equal(1, buy.propNum);
            // After buying, the view hides itself, 100 gems become 20 and the player holds one
            // prop 8.
            Assert.False(view.gameObject.activeSelf);
            Assert.Equal(20, user.currency);
            Assert.Equal(1, user.GetItemNum(8));
            Program.NoExceptions();
        }

        [Fact]
        public void AskingFriendsForHeartsFromTheHeartListAsksTheServersFriendsAndCloses()
        {
            Program.Start();
            PitayaService.Instance.players["P-2"] = new Dictionary<string, string> {
                ["user_name"] = "S2lraQ==", ["main_levels_data"] = "[]", ["event_levels_data"] = "{}", ["user_head"] = "1"
            };
            // P-2 is added as a friend through the service, so the friend view lists one row.
            PitayaService.Instance.addFriendByCode("P-2", true, _ => { });
            var shop = OpenShop(OpenShopViewArg.OpenType.Heart);
            // Heart row 0 is the request row; it opens the friend view over the shop.
            Rows<HeartItem>(shop.heartList)[0].BuyGoods();
            Host.Run(1);
            var friends = UIManager.GetUIComponent<FriendView_UGUI>();
            Assert.Equal(1, friends.friendList.Count);
            friends.OnClickAskHeart();
            Assert.Contains("P-2", ModelInstance.Instance.user.friend_request_cd.Keys);

            friends.OnClickClose();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<FriendView_UGUI>());
            // Closing the friend view leaves the shop open below it.
            Assert.True(shop.gameObject.activeSelf);
            Program.NoExceptions();
        }
    }
}
