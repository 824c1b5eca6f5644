/*
 * Xunit tests for the UI mediators registered at start. Each test fires a settings, friend or
 * energy event on a new object and checks the user model, the recorded refresh events and any
 * pop-ups. AnchoredTestView provides a view carrying a UIScreenAnchor, so the re-anchoring done on
 * open can be checked. The friend tests run against a server that knows none of the players, so
 * their requests end in the connection_error pop-up or in empty answers.
 */
using System;
using System.Collections.Generic;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// A view whose prefab holds a screen anchor, to see it re-anchored on open.
    /// </summary>
    public class AnchoredTestView : MonoBehaviour
    {
        /// <summary>
        /// Set in the prefab; the test reads its RectTransform after the view opens.
        /// </summary>
        public UIScreenAnchor topBar;
    }

    /// <summary>
    /// The UI mediators registered at start, and their jobs.
    /// </summary>
    public class MediatorTests
    {
        [Fact]
        public void RenameIsSavedAndRefreshedOnceEvenAfterARestart()
        {
            Program.Start();
            // Two starts happen before recording. The second keeps data and must not register the
            // rename mediator twice, so one rename still gives exactly one refresh.
            Program.Start(keepData: true);
            var refreshes = Program.Record<UIEventArgs.RefreshSettingViewArg>();
            new object().InvokeEvent(new GameDataEventArgs.SettingUserNameArg { name = "Neo" });

            Assert.Single(refreshes);
            Assert.Equal("Neo", ModelInstance.Instance.user.userName);
            // The name survives a keepData restart, which shows the rename was saved.
            Program.Start(keepData: true);
            Assert.Equal("Neo", ModelInstance.Instance.user.userName);
            Program.NoExceptions();
        }

        [Fact]
        public void LanguageSwitchReloadsTheTextsAndIsKept()
        {
            Program.Start();
            new object().InvokeEvent(new GameDataEventArgs.SettingLanguageArg { language = SystemLanguage.English });

            // After the switch, the English texts are loaded, so kikirara_name reads Kirara.
            Assert.Equal("Kirara", calmefen.Base.Localization.GetText("kikirara_name"));
            Program.Start(keepData: true);
            // English is still the language after a restart with kept data.
            Assert.Equal(SystemLanguage.English, calmefen.Base.Localization.GetCurrentLanguage());
        }

        [Fact]
        public void OpeningAViewReanchorsItsScreenAnchors()
        {
            Program.Start();
            var view = UIManager.OpenUI<AnchoredTestView>();

            var rect = (RectTransform)view.topBar.transform;
            // Both anchorMin and pivot are top centre, (0.5, 1).
            Assert.Equal(new Vector2(0.5f, 1f), rect.anchorMin);
            Assert.Equal(new Vector2(0.5f, 1f), rect.pivot);
        }

        [Fact]
        public void FriendListAndSearchGetTheServersEmptyAnswers()
        {
            Program.Start();
            var pitaya = ModelInstance.Instance.pitayaService;
            // A stale friend is added first, so the empty answer from the server can be seen
            // clearing the list.
            pitaya.allFriends.Add(new FriendData { uid = "old" });
            var views = Program.Record<UIEventArgs.RefreshFriendView>();
            var searches = Program.Record<UIEventArgs.FriendSearchDataArg>();

            new object().InvokeEvent(new GameDataEventArgs.RefreshFriendDataArg());
            new object().InvokeEvent(new GameDataEventArgs.SearchFriendArg { inviteCode = "" });
            // The empty code raises no search event; only the K7Q2 search answers, with
            // SearchFail.
            new object().InvokeEvent(new GameDataEventArgs.SearchFriendArg { inviteCode = "K7Q2" });

            Assert.Single(views);
            Assert.Empty(pitaya.allFriends);
            Assert.Equal(UIEventArgs.FriendSearchDataArg.SearchResult.SearchFail, Assert.Single(searches).searchResult);
            Assert.Null(Program.Popup());
        }

        [Fact]
        public void AddingOrDeletingAnUnknownPlayerShowsTheConnectionError()
        {
            Program.Start();
            var results = Program.Record<UIEventArgs.FriendAddResultArg>();
            var achievements = Program.Record<GameDataEventArgs.AchievementDataRefresh>();

            // An empty invite code does nothing and opens no pop-up.
            new object().InvokeEvent(new GameDataEventArgs.AddFriendArg { inviteCode = "" });
            Assert.Null(Program.Popup());
            new object().InvokeEvent(new GameDataEventArgs.AddFriendArg { inviteCode = "K7Q2", name = "Bo" });
            Assert.Equal("connection_error", Program.Popup().textContent.text);
            // The failed add raises no result event and no achievement refresh.
            Assert.Empty(results);
            Assert.Empty(achievements);
            Program.Popup().OnClickClose();

            // Deleting first asks with delete_friend_tips; only the confirm sends the request,
            // which then fails.
            new object().InvokeEvent(new GameDataEventArgs.PrepareDeleteFriendArg { friendID = "u1" });
            Assert.Equal("delete_friend_tips", Program.Popup().textContent.text);
            Program.Popup().OnClickConfirm();
            Assert.Equal("connection_error", Program.Popup().textContent.text);
            Program.NoExceptions();
        }

        [Fact]
        public void HeartsToAPlayerTheServerDoesNotKnowStampTheCooldownAndCreditNothing()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            var given = Program.Record<UIEventArgs.FriendRefreshGiveHeart>();
            var achievements = Program.Record<GameDataEventArgs.AchievementDataRefresh>();

            new object().InvokeEvent(new GameDataEventArgs.GiveFriendEnergyArg { friendID = "u1" });
            Assert.Equal("connection_error", Program.Popup().textContent.text);
            Assert.Equal(0, user.friendPoint);
            Assert.Empty(given);
            Assert.Empty(achievements);
            // The send cooldown is stamped even though the gift failed. The stamp reads as about
            // 60 s before now, between 58 and 62 s.
            var stamp = DateTime.Parse(user.friend_send_cd["u1"]);
            Assert.InRange(DateTime.Now - stamp, TimeSpan.FromSeconds(58), TimeSpan.FromSeconds(62));

            // Asking two friends stamps a request cooldown for each id, in order.
            new object().InvokeEvent(new GameDataEventArgs.AskFriendEnergyArg { friendIDs = new List<string> { "u1", "u2" } });
            Assert.Equal(new[] { "u1", "u2" }, user.friend_request_cd.Keys);
            Program.NoExceptions();
        }
    }
}
