/*
 * Checks the settings screen, the friend screen and the back key by calling their handlers as
 * their buttons would, then reading texts, playing audio and the user model. StartOnMap makes a
 * returning player and starts again, so the map is open at once; Settings then walks from the
 * map's menu button to the settings view. Restarts with keepData prove that the sound switches,
 * the language and the name are saved. Friend tests put a player straight into
 * PitayaService.Instance.players, which the friend search and the heart requests then read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using Pitaya.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// The menu's settings screen (sound switches, language, name, purchase history), the friend view, the back key,
    /// and the server's copy of the player.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// A returning player's start: the game starts at once on the map.
        /// </summary>
        static void StartOnMap()
        {
            MediatorJobsTests.ReturningPlayer();
            MediatorJobsTests.StartAgain();
        }

        /// <summary>
        /// The map's menu, then its settings button.
        /// </summary>
        static OptionView_UGUI Settings()
        {
            // Each handler opens the next view at once, so GetUIComponent finds it without running
            // any frames.
            UIManager.GetUIComponent<MapScreenView_UGUI>().OnClickMenuBt();
            UIManager.GetUIComponent<GameMenuView_UGUI>().OnClickSettingsBt();
            return UIManager.GetUIComponent<OptionView_UGUI>();
        }

        /// <summary>
        /// Music and Click look up the playing source of the world map music or the neutral button
        /// sound; the tests read a null result as that audio being silent.
        /// </summary>
        static AudioSource Music() => AudioManager.GetPlayingAudio(AudioService.MUSIC_PATH + MusicStreamId.WorldMap);

        static AudioSource Click() => AudioManager.GetPlayingAudio(AudioService.SOUND_PATH + AudioId.NeutralButton);

        [Fact]
        public void SettingsScreenOpensFromTheMenuOpensThePurchaseHistoryAndCloses()
        {
            StartOnMap();
            var option = Settings();
            option.OnClickPurchaseHistory();
            Assert.NotNull(UIManager.GetUIComponent<PurchaseHistory_UGUI>());
            // Closing settings must return to the game menu, which stays open; 30 frames let the
            // close finish.
            option.OnCloseView();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<OptionView_UGUI>());
            Assert.NotNull(UIManager.GetUIComponent<GameMenuView_UGUI>());
            Program.NoExceptions();
        }

        [Fact]
        public void SwitchesSilenceAndRestoreMusicAndSoundsAtOnceAndAfterARestart()
        {
            StartOnMap();
            Assert.NotNull(Music());
            var option = Settings();
            Host.Run(1);
            // With sound off, the click of this toggle itself must not be playing.
            option.ClickSetSound();
            Assert.Null(Click());
            // Music is toggled three times, off, on and off again, so the save holds both music
            // and sound off for the restart below.
            option.ClickSetMusic();
            Host.Run(1);
            Assert.Null(Music());
            option.ClickSetMusic();
            Assert.NotNull(Music());
            option.ClickSetMusic();
            Host.Run(1);
            // Toggling music quickly must not log a GetAudioInfo error.
            Assert.DoesNotContain("[Error] GetAudioInfo", Program.log.ToString());

            Program.Start(keepData: true);
            // After the restart the world map music stays silent and both off markers show, read
            // from the saved switches; turning each back on plays at once.
            Assert.Null(Music());
            option = Settings();
            Assert.True(option.music_off.activeSelf);
            Assert.True(option.sound_off.activeSelf);
            option.ClickSetSound();
            Assert.NotNull(Click());
            option.ClickSetMusic();
            Assert.NotNull(Music());
            Program.NoExceptions();
        }

        [Fact]
        public void JapaneseChosenInTheLanguageViewSwitchesTheOpenTextsAndStaysAfterARestart()
        {
            StartOnMap();
            // The title Text from the first open is kept, so its change after OK shows open views
            // are updated in place.
            var title = Settings().transform.Find("title").GetComponent<Text>();
            Assert.Equal("Settings", title.text);
            Settings().OnClickLanguage();
            var language = UIManager.GetUIComponent<Language_UGUI>();
            language.allToggles.First(t => t.name == "japanese").isOn = true;
            // Setting one toggle on must turn the others off, leaving exactly the japanese toggle
            // on.
            Assert.Equal(new[] { "japanese" }, language.allToggles.Where(t => t.isOn).Select(t => t.name));
            language.OnOkClick();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<Language_UGUI>());
            Assert.Equal("設定", title.text);

            Program.Start(keepData: true);
            // A settings view opened after the restart shows the Japanese title, so the chosen
            // language was saved.
            Assert.Equal("設定", Settings().transform.Find("title").GetComponent<Text>().text);
            Program.NoExceptions();
        }

        [Fact]
        public void RenamingShowsTheNewNameAlsoAfterARestart()
        {
            StartOnMap();
            var option = Settings();
            option.nameInput.text = "Kiki";
            // The end-edit handler is what writes the input's text into userName.
            option.OnNameEndEdit();
            Assert.Equal("Kiki", ModelInstance.Instance.user.userName);

            Program.Start(keepData: true);
            Assert.Equal("Kiki", Settings().nameInput.text);
            Program.NoExceptions();
        }

        [Fact]
        public void FriendsScreenSearchesThePlayersTheServerHoldsAddsSendsAHeartAndDeletes()
        {
            StartOnMap();
            // P-2's name is Base64 of UTF-8 text; its main levels hold 3 and 2 stars and its event
            // level 1 star.
            PitayaService.Instance.players["P-2"] = new Dictionary<string, string> {
                ["user_name"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("Kiki")),
                ["main_levels_data"] = "[{\"star\":3},{\"star\":2}]",
                ["event_levels_data"] = "{\"1\":[{\"star\":1}]}",
                ["user_head"] = "1"
            };
            UIManager.GetUIComponent<MapScreenView_UGUI>().OnClickFriendBt();
            var view = UIManager.GetUIComponent<FriendView_UGUI>();
            Assert.Equal(0, view.friendList.Count);

            // An id the server doesn't hold hides the result row and shows the search-fail text.
            view.searchInput.text = "P-3";
            view.OnClickSearch();
            Assert.False(view.searchedItem.gameObject.activeSelf);
            Assert.Equal(calmefen.Base.Localization.GetText("friend_search_fail"), view.resultTx.text);
            view.searchInput.text = "P-2";
            view.OnClickSearch();
            Assert.True(view.searchedItem.gameObject.activeSelf);
            Assert.Equal("Kiki", view.searchedItem.nameTx.text);
            // 6 is the sum of P-2's stars: 3 + 2 from the main levels and 1 from the event level.
            Assert.Equal("6", view.searchedItem.starTx.text);

            view.searchedItem.OnClickAdd();
            Assert.Equal(calmefen.Base.Localization.GetText("friend_add_Success"), view.resultTx.text);
            var row = view.friendList.GetItem(0).GetComponent<FriendItem_UGUI>();
            // The level text 2 matches P-2's two main level entries.
            Assert.Equal(new[] { "Kiki", "6", "2" }, new[] { row.nameTx.text, row.starTx.text, row.levelTx.text });
            view.OnClickSearch();
            // Adding the same player again reports it as already added.
            view.searchedItem.OnClickAdd();
            Assert.Equal(calmefen.Base.Localization.GetText("friend_add_Has_Added"), view.resultTx.text);

            row.OnClickGiveHeart();
            Assert.Equal("10", view.friendPointTx.text);
            view.OnClickAskHeart();
            // Asking for hearts records the friend's id in friend_request_cd and opens no popup.
            Assert.Contains("P-2", ModelInstance.Instance.user.friend_request_cd.Keys);
            Assert.Null(Program.Popup());
            row.OnClickDelete();
            // Delete only asks; the row goes after the popup's confirm.
            Program.Popup().OnClickConfirm();
            Assert.Equal(0, view.friendList.Count);
            Program.NoExceptions();
        }

        [Fact]
        public void BackKeyClosesTheTopViewAndOnTheMapAsksToQuit()
        {
            StartOnMap();
            Settings();
            // Each Escape closes the top view, first settings and then the menu; with only the map
            // left, the third one opens the quit popup.
            Input.PressKey(KeyCode.Escape);
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<OptionView_UGUI>());
            Input.PressKey(KeyCode.Escape);
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<GameMenuView_UGUI>());
            Assert.Null(Program.Popup());
            Input.PressKey(KeyCode.Escape);
            Host.Run(1);
            Assert.Equal(calmefen.Base.Localization.GetText("check_quit_app"), Program.Popup().textContent.text);
            Program.NoExceptions();
        }

        [Fact]
        public void RefreshWithNothingNewerOnTheServerKeepsThePlayersStarterItems()
        {
            StartOnMap();
            var user = ModelInstance.Instance.user;
            int items = user.GetItemNum(1);
            // The player must start with some of item 1, or the equality below would prove
            // nothing.
            Assert.True(items > 0);
            var answer = new ReturnValue<bool>();
            Program.Get<RefreshUserSignal>().Dispatch(answer);
            // With nothing on the server the refresh answers false, and item 1's count must stay
            // as it was.
            Assert.False(answer.value);
            Assert.Equal(items, user.GetItemNum(1));
        }
    }
}
