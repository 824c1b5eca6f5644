/*
 * Tests the home map and what opens from it: level buttons with their stars and next-level marker,
 * the top bar, the level start screen, the event and mission maps, the theme preview, the quit
 * prompt, the feature locker and the input-locking default button. Each test starts the program
 * fresh, most fill the user's scores and stars directly, and all open views through UIManager and
 * advance with Host.Run before reading view objects by name. OpenStartScreen and Level are also
 * used by the mail and level-start tests.
 */
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Hex4.Tests
{
    public class MapTests
    {
        [Fact]
        public void HomeMapShowsTheThemeLevelsWithTheirStarsAndTheTopBarFollowsTheWallet()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            // Three levels played with 1, 3 and 1 stars and level 4 next: level 2 shows full stars
            // and no grey cover, 3 one star, 4 the hanging marker with its number, 5 is grey with
            // neither stars nor marker, and level 11 belongs to another theme, so Level finds
            // none.
            user.levelScores.AddRange(new[] { 900, 2500, 1000 });
            user.levelStars.AddRange(new[] { 1, 3, 1 });
            user.maxWillClearLevelID = 4;
            user.coin = 120;
            user.currency = 7;
            var map = UIManager.OpenUI<MapScreenView_UGUI>();
            var top = UIManager.OpenUI<MapScreenTopView_UGUI>();
            Host.Run(2);

            var l2 = Level(map, 2);
            Assert.All(Stars(l2), s => Assert.True(s));
            Assert.False(l2.Find("clickBtHui").gameObject.activeSelf);
            Assert.Equal(new[] { true, false, false }, Stars(Level(map, 3)));
            var l4 = Level(map, 4);
            Assert.True(l4.Find("hungBt").gameObject.activeSelf);
            Assert.Equal("4", l4.Find("hungBt/Level").GetComponent<Text>().text);
            var l5 = Level(map, 5);
            Assert.True(l5.Find("clickBtHui").gameObject.activeSelf);
            Assert.False(l5.Find("star").gameObject.activeSelf);
            Assert.False(l5.Find("hungBt").gameObject.activeSelf);
            Assert.Null(Level(map, 11));
            // 5/30 is the 1+3+1 stars earned so far.
            Assert.Equal("5/30", map.starNum.text);
            Assert.Equal("theme_name_1", map.themeName.text);

            // Tapping the locked level 5 opens no start screen.
            l5.GetComponent<LevelItemEvent>().ClickEvent();
            Host.Run(2);
            Assert.Null(UIManager.GetUIComponent<MapLevelStartView_UGUI>());

            Assert.Equal("120", top.coinTx.text);
            Assert.Equal("7", top.jwelTx.text);
            user.coin = 80;
            user.energy = 3;
            // The top bar picks up the changed wallet from these events; 125 seconds of refill
            // time show as 02:05.
            top.InvokeEvent(new GameDataEventArgs.CurrencyCoinEnergyArg());
            top.InvokeEvent(new GameDataEventArgs.RefreshEnergyArg { time = 125 });
            Assert.Equal("80", top.coinTx.text);
            Assert.Equal("3", top.powerTx.text);
            Assert.Equal("02:05", top.timeTx.text);

            user.levelScores.Add(1200);
            user.levelStars.Add(2);
            user.maxWillClearLevelID = 5;
            UIManager.HideUI<MapScreenView_UGUI>();
            // Level 4 is cleared with 2 stars and level 5 becomes next; reopening the map at level
            // 4 refreshes the same level objects, moving the marker to 5 and the total to 7/30.
            UIManager.OpenUI<MapScreenView_UGUI>(new UIViewArgs.OpenMapScreenViewArg { levelID = 4 });
            Assert.Equal(new[] { true, true, false }, Stars(l4));
            Assert.False(l4.Find("hungBt").gameObject.activeSelf);
            Assert.True(l5.Find("hungBt").gameObject.activeSelf);
            Assert.Equal("7/30", map.starNum.text);
            Program.NoExceptions();
        }

        [Fact]
        public void TappingALevelOpensItsStartScreenWhoseStartRaisesTheStartEventWithTheChosenProps()
        {
            // Level 3 was saved with 2 stars, so two of its three star slots show, and its target
            // score reads 800.
            var (user, map, start) = OpenStartScreen(3);
            Assert.Equal(3, ModelInstance.Instance.levelListService.currentLevelIndex);
            Assert.Equal(new[] { true, true, false }, start.starList.Select(s => s.activeSelf));
            Assert.Equal("800", start.levelCondition.transform.GetChild(0).GetComponent<Text>().text);
            // Slot 0 costs 10 coins, slot 1 shows no price while the save holds two of item 2 (its
            // info text starts with that count), and slot 3 costs 40 rubies.
            Assert.Equal("10", start.itemsPrice[0].textPrice.text);
            Assert.True(start.coinIcons[0].activeSelf);
            Assert.False(start.itemsPrice[1].textPrice.gameObject.activeSelf);
            Assert.Equal("2", start.propList[1].informTx.text.Substring(0, 1));
            Assert.Equal("40", start.itemsPrice[3].textPrice.text);
            Assert.True(start.rubyIcons[3].activeSelf);

            // Only the bought slot 0 raises a LevelBuyPropArg, a single one for one of prop 1;
            // choosing the owned item raises none.
            var buys = Program.Record<GameDataEventArgs.LevelBuyPropArg>();
            user.coin = 15;
            start.SlectProp(1);
            start.SlectProp(0);
            Assert.Equal(1, buys.Single().propConfId);
            Assert.Equal(1, buys.Single().propNum);
            // BuyUsePropMediator_UGUI charges the 10 coins and adds the prop, which shows chosen.
            Assert.Equal(5, user.coin);
            Assert.Equal(1, user.GetItemNum(1));
            Assert.True(start.propActiveList[0].activeSelf);
            Assert.True(start.propActiveList[1].activeSelf);

            var props = Program.Record<GameDataEventArgs.SaveTemporaryPropData>();
            var starts = Program.Record<UIEventArgs.DelayStartLevelArg>();
            // Starting with energy first plays the heart animation, and no start event is raised
            // within two steps; after 150 more, one arrives with level 3 and the items in the
            // order chosen, 2 then 1, while the saved data splits them into bought (1) and owned
            // (2).
            start.EnterLevelConfirm();
            Host.Run(2);
            Assert.True(start.anima_heart.activeSelf);
            Assert.Empty(starts);
            Host.Run(150);
            Assert.Equal(3, starts.Single().currentLevelIndex);
            Assert.Equal(new[] { 2, 1 }, starts.Single().itemIDs);
            Assert.Equal(new[] { 1 }, props.Single().useCurrencyPropData);
            Assert.Equal(new[] { 2 }, props.Single().noUseCurrencyPropData);
            Assert.False(start.anima.activeSelf);
            Program.NoExceptions();
        }

        [Fact]
        public void StartWithTooLittleEnergyRaisesTheStartEventAtOnceWithoutTheHeart()
        {
            var (user, map, start) = OpenStartScreen(2);
            user.energy = 0;
            var starts = Program.Record<UIEventArgs.DelayStartLevelArg>();
            // At zero energy the start event is raised within two steps, with no items, since none
            // were chosen, and no heart animation.
            start.EnterLevelConfirm();
            Host.Run(2);
            Assert.Equal(2, starts.Single().currentLevelIndex);
            Assert.Empty(starts.Single().itemIDs);
            Assert.False(start.anima_heart.activeSelf);

            var refunds = Program.Record<GameDataEventArgs.ReturnProp>();
            // Closing the start screen raises one ReturnProp whose propID is -1 and hides the
            // screen.
            start.CloseBt();
            Host.Run(20);
            Assert.Equal(-1, refunds.Single().propID);
            Assert.False(start.gameObject.activeSelf);
            Program.NoExceptions();
        }

        [Fact]
        public void EventMapButtonsOpenTheirEventMapsWithProgressAndRewards()
        {
            Program.Start();
            OpenEventMaps();
            var user = ModelInstance.Instance.user;
            // Two event levels are played, with 2 and 1 stars; with both activities open both
            // entrances show.
            user.eventLevelScores.AddRange(new[] { 1500, 1600 });
            user.eventLevelStars.AddRange(new[] { 2, 1 });
            var map = UIManager.OpenUI<MapScreenView_UGUI>();
            Assert.True(map.eventMapEnter_1.activeSelf);
            Assert.True(map.eventMapEnter_2.activeSelf);

            // Opening event map 2 sets the current event to 2; it is closed before map 1 is
            // opened.
            map.OnClickEventMap_2();
            Host.Run(70);
            Assert.Equal(2, ModelInstance.Instance.levelListService.currentEventID);
            UIManager.CloseUI<EventMapScreenView_UGUI>();

            var rewards = Program.Record<GameDataEventArgs.UnlockEventRewardArg>();
            // On event map 1, level 1001 shows as level 1 with two stars and 1003 is marked as
            // next; opening the map unlocks reward 1 once, records it on the user, marks it on the
            // map and shows its popup.
            map.OnClickEventMap_1();
            Host.Run(70);
            var eventMap = UIManager.GetUIComponent<EventMapScreenView_UGUI>();
            Assert.Equal(1, ModelInstance.Instance.levelListService.currentEventID);
            var levels = eventMap.mapGO.transform.Find("LevelList");
            var l1001 = levels.Find("1001/1001");
            Assert.Equal("1", l1001.Find("clickBt/Level").GetComponent<Text>().text);
            Assert.True(l1001.Find("star").GetChild(1).gameObject.activeSelf);
            Assert.False(l1001.Find("star").GetChild(2).gameObject.activeSelf);
            Assert.True(levels.Find("1003/1003/hungBt").gameObject.activeSelf);
            Assert.Equal(1, rewards.Single().rewardInfo.rewardId);
            Assert.Equal(new[] { 1 }, user.allGetEventRewardIds);
            Assert.True(eventMap.mapGO.GetComponent<EventMapItem>().rewardItem[0].transform.GetChild(0).gameObject.activeSelf);
            Assert.Equal("event_reward_desc_1", Program.Popup().textContent.text);
            UIManager.CloseUI<PopupMessageView_UGUI>();

            // Return closes the event map and leaves the home map open.
            eventMap.OnClickReturn();
            Host.Run(70);
            Assert.Null(UIManager.GetUIComponent<EventMapScreenView_UGUI>());
            Assert.NotNull(UIManager.GetUIComponent<MapScreenView_UGUI>());
            Program.NoExceptions();
        }

        [Fact]
        public void MissionMapShowsItsLevelsStarsOnceOpenedAndTheMissionHeartsAfterTheFirstEventMap()
        {
            Program.Start();
            OpenEventMaps();
            var user = ModelInstance.Instance.user;
            // Four event stars are saved; the third, level 1003's, keeps the mission item shown,
            // and zeroing it then refreshing hides the item.
            user.eventLevelScores.AddRange(new[] { 1500, 1600, 1700, 0 });
            user.eventLevelStars.AddRange(new[] { 2, 1, 1, 2 });
            var mission = UIManager.OpenUI<MissionMapScreenView_UGUI>(new UIViewArgs.OpenEventMapArg { eventMapId = 1 });
            Host.Run(2);

            var levels = mission.mapGO.transform.Find("LevelList");
            // Level 1001's mission stars show its 2 stars.
            var stars = levels.Find("1001/1001/missionstar");
            Assert.True(stars.gameObject.activeSelf);
            Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => stars.GetChild(i).gameObject.activeSelf));
            var item = levels.Find("1003/mission").GetComponent<MissionMapItem>();
            Assert.True(item.gameObject.activeSelf);
            Assert.Equal(new[] { true, true, false }, new[] { item.heart1, item.heart2, item.heart3 }.Select(h => h.gameObject.activeSelf));

            user.eventLevelStars[2] = 0;
            item.RefreshLevelItem();
            Assert.False(item.gameObject.activeSelf);
            Program.NoExceptions();
        }

        [Fact]
        public void PreviewShowsTheThemesAndAChoiceMovesTheMapToThatTheme()
        {
            Program.Start();
            var map = UIManager.OpenUI<MapScreenView_UGUI>();
            // GoToCurMap opens the theme preview, listing both themes, none locked and all
            // clickable.
            map.GoToCurMap();
            var preview = UIManager.GetUIComponent<MapScreenPreviewView_UGUI>();
            Assert.Equal(new[] { "theme_name_1", "theme_name_2" }, preview.namesList.Select(t => t.text));
            Assert.All(preview.lockList, l => Assert.False(l.activeSelf));
            Assert.All(preview.btClicks, b => Assert.True(b.interactable));

            var closes = Program.Record<UIViewArgs.CloseJumpViewArg>();
            // Choosing theme 2 closes the jump view and the preview within 90 steps and shows
            // theme 2's levels from 11, with no stars earned yet.
            preview.OnClick(2);
            Host.Run(90);
            Assert.NotEmpty(closes);
            Assert.Null(UIManager.GetUIComponent<MapScreenPreviewView_UGUI>());
            Assert.Null(UIManager.GetUIComponent<JumpView_UGUI>());
            Assert.Null(Level(map, 1));
            Assert.NotNull(Level(map, 11));
            Assert.Equal("theme_name_2", map.themeName.text);
            Assert.Equal("0/30", map.starNum.text);
            Program.NoExceptions();
        }

        [Fact]
        public void BackRequestOnTheMapAsksToQuitAndOkQuits()
        {
            Program.Start();
            UIManager.OpenUI<MapScreenView_UGUI>();
            UIManager.OpenUI<MapScreenTopView_UGUI>();
            // BackRequest reports it handled the request by opening the localized quit prompt; the
            // app asks to quit only once OK is pressed.
            Assert.True(UIManager.BackRequest());
            var popup = Program.Popup();
            Assert.Equal(calmefen.Base.Localization.GetText("check_quit_app"), popup.textContent.text);
            Assert.False(Application.quitRequested);
            popup.buttonConfirm.onClick.Invoke();
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void FunctionLockerClosesFeaturesUntilThePlayerPassesTheirLevel()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            var map = UIManager.OpenUI<MapScreenView_UGUI>();
            // With level 5 as next the avatar view stays shut behind a popup, while the task view
            // is not locked at that point; at level 6 the avatar view opens without a popup.
            user.maxWillClearLevelID = 5;
            map.OnClickAvatarBt();
            Assert.Null(UIManager.GetUIComponent<AvatarView_UGUI>());
            Assert.Equal("avatar_unlock_level", Program.Popup().textContent.text);
            UIManager.CloseUI<PopupMessageView_UGUI>();
            Assert.False(FunctionLocker.instance.isLockedView(typeof(GameTaskView_UGUI)));

            user.maxWillClearLevelID = 6;
            map.OnClickAvatarBt();
            Assert.NotNull(UIManager.GetUIComponent<AvatarView_UGUI>());
            Assert.Null(Program.Popup());

            // Story books need both the level and an unlocked book: book 5 is unlocked but blocked
            // at level 5, book 10, not added to the unlock list, stays shut at 6, and book 5 opens
            // at 6.
            user.maxWillClearLevelID = 5;
            var item = map.mapListView.GetComponentInChildren<MapItemEvent>();
            user.pictureBookUnlockList.Add(5);
            item.ClickBookEvent(5);
            Assert.Null(UIManager.GetUIComponent<StoryView_UGUI>());
            UIManager.CloseUI<PopupMessageView_UGUI>();
            user.maxWillClearLevelID = 6;
            item.ClickBookEvent(10);
            Assert.Null(UIManager.GetUIComponent<StoryView_UGUI>());
            item.ClickBookEvent(5);
            Assert.NotNull(UIManager.GetUIComponent<StoryView_UGUI>());
            Assert.Null(Program.Popup());
            Program.NoExceptions();
        }

        [Fact]
        public void DefaultButtonLocksInputForItsTimeAndSwitchesTheButton()
        {
            Program.Start();
            var go = new GameObject("button");
            var button = go.AddComponent<Button>();
            var defaultButton = go.AddComponent<DefaultButton_UGUI>();
            var eventSystem = UnityEngine.EventSystems.EventSystem.current;
            // A click turns off the event system so no other input arrives, and it is back on
            // after 60 steps; SetButtonEnable switches the Button component itself.
            button.onClick.Invoke();
            Assert.False(eventSystem.enabled);
            Host.Run(60);
            Assert.True(eventSystem.enabled);

            defaultButton.SetButtonEnable(false);
            Assert.False(button.enabled);
            defaultButton.SetButtonEnable(true);
            Assert.True(button.enabled);
        }

        /// <summary>
        /// The server's activity list opens both event maps: map 1 with levels 1001-1003, map 2 from 1004.
        /// </summary>
        internal static void OpenEventMaps()
        {
            ModelInstance.Instance.acitivtyConfigService.Update(Alsanor.Foundation.Json.JSON.Deserialize(
                "[{\"id\":1,\"start_time\":\"2000-01-01\",\"end_time\":\"2100-01-01\",\"enabled\":true,\"extra\":\"1,1001,1003\"}," +
                "{\"id\":2,\"start_time\":\"2000-01-01\",\"end_time\":\"2100-01-01\",\"enabled\":true,\"extra\":\"2,1004,1006\"}]"));
        }

        /// <summary>
        /// Starts the program anew with levels 1 to 3 played (1, 3 and 2 stars), level 4 next and
        /// two of item 2 owned, opens the map and top bar, taps the given level and returns the
        /// user, the map and the start screen as UIManager holds it after two steps.
        /// </summary>
        internal static (IUser, MapScreenView_UGUI, MapLevelStartView_UGUI) OpenStartScreen(int level)
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            user.levelScores.AddRange(new[] { 900, 2500, 1000 });
            user.levelStars.AddRange(new[] { 1, 3, 2 });
            user.maxWillClearLevelID = 4;
            ((User)user).itemNums[2] = 2;
            var map = UIManager.OpenUI<MapScreenView_UGUI>();
            UIManager.OpenUI<MapScreenTopView_UGUI>();
            Level(map, level).GetComponent<LevelItemEvent>().ClickEvent();
            Host.Run(2);
            return (user, map, UIManager.GetUIComponent<MapLevelStartView_UGUI>());
        }

        /// <summary>
        /// Finds a level button by its object name among all of the map's level items, inactive
        /// ones included, but returns it only if it is active in the hierarchy, so levels of a
        /// theme not on screen give null.
        /// </summary>
        internal static Transform Level(MapScreenView_UGUI map, int id)
        {
            return map.mapListView.GetComponentsInChildren<LevelItemEvent>(true).Select(l => l.transform)
                .FirstOrDefault(t => t.name == id.ToString() && t.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Three star slots as shown; when the star group is hidden all three are false.
        /// </summary>
        static bool[] Stars(Transform level)
        {
            var star = level.Find("star");
            return star.gameObject.activeSelf ? Enumerable.Range(0, 3).Select(i => star.GetChild(i).gameObject.activeSelf).ToArray() : new bool[3];
        }
    }
}
