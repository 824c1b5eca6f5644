/*
 * Drives the level start through the start screen that MapTests.OpenStartScreen opens, whose save
 * holds two of item 2 and opens levels up to 4, and checks coins and item counts at each step. One
 * test starts level 3 with an owned and a bought item, loads the game and quits; the other fails
 * on energy, closes the screen, then reopens level 3 with its start items reordered.
 */
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// The level start (StartMediator_UGUI): from the level-start screen's Start to the level, with the
    /// start items kept, consumed, and given back on quitting or closing.
    /// </summary>
    public class LevelStartTests
    {
        [Fact]
        public void StartEntersTheLevelWithTheChosenStartItemsAndQuittingGivesThemBack()
        {
            var (user, map, start) = MapTests.OpenStartScreen(3);
            var server = (Pitaya.Services.PitayaService)ModelInstance.Instance.pitayaService;
            user.coin = 15;
            // Slot 1 is the owned item 2 and costs nothing; slot 0 buys item 1 for 10 coins, so 15
            // coins leave 5.
            start.SlectProp(1);
            start.SlectProp(0);
            Assert.Equal(5, user.coin);
            Assert.Equal(1, user.GetItemNum(1));

            start.EnterLevelConfirm();
            Host.Run(126);
            // After 126 steps the loading view is up but no Game-tagged object exists yet; 35 more
            // bring the game context, whose board for level 3 has 63 indices.
            Assert.NotNull(UIManager.GetUIComponent<LoadingLevelView_UGUI>());
            Assert.Null(GameObject.FindGameObjectWithTag("Game"));
            Host.Run(35);
            var view = GameObject.FindGameObjectWithTag("Game").GetComponent<GameContextView>();
            Assert.Equal(63, ((CrossContext)view.context).injectionBinder.GetInstance<IBoard>().allIndices.Count);
            Assert.Equal(new[] { 1, 2 }, GameMediator_UGUI.Instance.selectedStartItemID.OrderBy(i => i));
            // The owned item and the bought one are used up; the level log and the prop counts have them.
            Assert.Equal(1, user.GetItemNum(2));
            Assert.Equal(0, user.GetItemNum(1));
            Assert.Equal(new[] { 1, 1, 0 }, ModelInstance.Instance.uiState.levelInfo.propInfo.Take(3));
            Assert.Contains(server.sentLogs, l => l.Key == "level_enter" && (int)l.Value[0] == 3);
            Assert.False(map.gameObject.activeSelf);
            Assert.False(start.gameObject.activeSelf);

            // Quitting gives back only the owned item (2 again) and refunds the bought one as its
            // 10 coins, so item 1 stays at 0 and coins return to 15.
            Program.Raise(new GamingEventArgs.QuitLevelArg());
            Assert.Equal(2, user.GetItemNum(2));
            Assert.Equal(0, user.GetItemNum(1));
            Assert.Equal(15, user.coin);
            Assert.True(map.gameObject.activeSelf);
            Program.NoExceptions();
        }

        [Fact]
        public void TooLittleEnergyOpensTheNotEnoughViewAndClosingRefundsTheBoughtItem()
        {
            var (user, map, start) = MapTests.OpenStartScreen(2);
            // With no energy nothing is spent: energy stays 0, and the bought item 1 and its
            // charge (15 down to 5) stand until the screen is closed.
            user.energy = 0;
            user.coin = 15;
            start.SlectProp(0);
            start.EnterLevelConfirm();
            Host.Run(60);
            var notEnough = UIManager.GetUIComponent<NotEnoughView_UGUI>();
            Assert.True(notEnough.heart_icon.activeSelf);
            Assert.Null(UIManager.GetUIComponent<LoadingLevelView_UGUI>());
            Assert.Null(GameObject.FindGameObjectWithTag("Game"));
            Assert.Equal(0, user.energy);
            Assert.Equal(1, user.GetItemNum(1));
            Assert.Equal(5, user.coin);

            // Closing takes the bought item back and refunds its 10 coins.
            start.CloseBt();
            Host.Run(20);
            Assert.Equal(0, user.GetItemNum(1));
            Assert.Equal(15, user.coin);

            // Level 3's start items not in id order: the owned item 2 first, the bought item 1 third.
            var items = ModelInstance.Instance.customLevelDic.GetItemByLevel(3).GetStartItems();
            // Item 1 now sits in slot 2, so choosing slots 0 and 2 marks those two slots and shows
            // item 1's description, and closing again refunds the purchase back to 15 coins.
            items[0].item_id = 2;
            items[1].item_id = 3;
            items[2].item_id = 1;
            MapTests.Level(map, 3).GetComponent<LevelItemEvent>().ClickEvent();
            Host.Run(2);
            start.SlectProp(0);
            start.SlectProp(2);
            Assert.Equal(new[] { true, false, true, false }, start.propActiveList.Select(p => p.activeSelf));
            Assert.Equal(calmefen.Base.Localization.GetText("item_des_1"), start.propDesc.text);
            start.CloseBt();
            Host.Run(20);
            Assert.Equal(15, user.coin);
            Assert.Equal(0, user.GetItemNum(1));
            Program.NoExceptions();
        }
    }
}
