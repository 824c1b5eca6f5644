/*
 * Xunit tests for the server notice flow. StartWithNotices starts the program, hands PitayaService
 * a parsed notice array and requests the list, which fills matchNoticeList and matchNoticePopUp.
 * The tests then open the list and detail views, follow a link, mute a notice for the day and step
 * through the automatic pop-up chain. NOTICES holds two notices that match, and four that each
 * fail one filter: platform, language, minimum version or end time.
 */
using System;
using System.Linq;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using Pitaya.Services;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// The server's notices: the matched list, a notice's detail, the daily mute and the pop-up chain.
    /// </summary>
    public class NoticeTests
    {
        /// <summary>
        /// Notice 2 has order 1 and notice 1 has order 2, so both matched lists read 2, then 1.
        /// Only notice 1 has a subtitle, a jump_site and dailyclose.
        /// </summary>
        private const string NOTICES = "[" +
            "{\"id\":1,\"order\":2,\"date\":\"12/01\",\"title\":\"Second\",\"subtitle\":\"Sub two\",\"content\":\"Body two\",\"jump_type\":2,\"jump_site\":\"http://example.com/n1\",\"pop_up\":1,\"dailyclose\":1}," +
            "{\"id\":2,\"order\":1,\"date\":\"11/30\",\"title\":\"First\",\"content\":\"Body one\",\"pop_up\":1,\"version_min\":\"0.9\",\"version_max\":\"1.0.0\",\"start_time\":\"2000-01-01 00:00:00\",\"over_time\":\"2999-01-01 00:00:00\"}," +
            "{\"id\":3,\"platform\":2,\"title\":\"iOS only\"}," +
            "{\"id\":4,\"language\":1,\"title\":\"Japanese only\"}," +
            "{\"id\":5,\"version_min\":\"1.1\",\"title\":\"Newer app\"}," +
            "{\"id\":6,\"over_time\":\"2001-01-01 00:00:00\",\"title\":\"Ended\"}]";

        /// <summary>
        /// Starts the program and gives the server the notices, which the notice request then matches.
        /// </summary>
        private static PitayaService StartWithNotices(string notices, bool keepData = false)
        {
            Program.Start(keepData);
            var server = PitayaService.Instance;
            // A null string leaves noticeArray null, which the second test uses to check an empty
            // result.
            server.noticeArray = notices == null ? null : JSON.Deserialize(notices);
            // This runs after noticeArray is set, because the request matches from that array.
            server.RequestNoticeList();
            return server;
        }

        [Fact]
        public void ListShowsTheMatchedNoticesInOrderAndTheDetailItsTextLinkAndDailyMute()
        {
            var server = StartWithNotices(NOTICES);
            Assert.Equal(new[] { 2, 1 }, server.matchNoticeList);
            Assert.Equal(new[] { 2, 1 }, server.matchNoticePopUp);

            var list = UIManager.OpenUI<NoticeView_UGUI>();
            // The list's item template, itemModel, is also a child, so it is filtered out.
            var rows = list.noticeList.GetComponentsInChildren<NoticeItem>().Where(r => r.gameObject != list.noticeList.itemModel).ToArray();
            // Each row title is the date, three spaces, then the title.
            Assert.Equal(new[] { "11/30   First", "12/01   Second" }, rows.Select(r => r.title.text));
            Assert.Equal("Sub two", rows[1].content.text);

            rows[1].OnClickDetail();
            Host.Run(1);
            var detail = UIManager.GetUIComponent<NoticeDetailView_UGUI>();
            Assert.Equal("Second", detail.noticeItemTitle.text);
            Assert.Equal("Body two", detail.noticeItemText.text);
            // Notice 1 has a jump link, so the confirm-and-link button shows instead of the plain
            // confirm button.
            Assert.True(detail.confirmAndLinkBtn.activeSelf);
            Assert.False(detail.confirmBtn.activeSelf);
            detail.OnClickJumpToOthers();
            Host.Run(1);
            Assert.Equal("http://example.com/n1", Application.lastOpenedURL);

            Assert.True(detail.popUpMask.gameObject.activeSelf);
            // Ticking the mask and calling OnPopUpMask stores today's date for notice 1 in
            // noticePopUpMask.
            detail.popUpMask.isOn = true;
            detail.OnPopUpMask();
            Assert.Equal(DateTime.Today, ModelInstance.Instance.user.noticePopUpMask[1]);

            // After a keepData restart, notice 1 is still listed but left out of the pop-ups for
            // today.
            server = StartWithNotices(NOTICES, keepData: true);
            Assert.Equal(new[] { 2, 1 }, server.matchNoticeList);
            Assert.Equal(new[] { 2 }, server.matchNoticePopUp);
            Program.NoExceptions();
        }

        [Fact]
        public void PopUpChainMovesToTheNextNoticeAndWithNoNoticeTheListIsEmpty()
        {
            var server = StartWithNotices(NOTICES);
            int closed = 0;
            var detail = UIManager.OpenUI<NoticeDetailView_UGUI>(new UIViewArgs.OpenNoticePopUpViewArg {
                currentNoticeID = server.matchNoticePopUp[0], autoPopUp = true, onCloseAction = () => closed++
            });
            Assert.Equal("First", detail.noticeItemTitle.text);
            // Unlike notice 1's detail, this one hides the mute toggle.
            Assert.False(detail.popUpMask.gameObject.activeSelf);
            // Closing an automatic pop-up reuses the same view for the next id in
            // matchNoticePopUp. onCloseAction runs only after the last one closes.
            detail.OnClickClose();
            Host.Run(30);
            Assert.Same(detail, UIManager.GetUIComponent<NoticeDetailView_UGUI>());
            Assert.Equal("Second", detail.noticeItemTitle.text);
            Assert.Equal(0, closed);
            detail.OnClickClose();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<NoticeDetailView_UGUI>());
            Assert.Equal(1, closed);

            // With no notices, both lists are empty, and the list view opens with zero rows and
            // still closes.
            server = StartWithNotices(null);
            Assert.Empty(server.allNotices);
            Assert.Empty(server.matchNoticePopUp);
            var list = UIManager.OpenUI<NoticeView_UGUI>();
            Assert.Equal(0, list.noticeList.Count);
            list.OnClickClose();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<NoticeView_UGUI>());
            Program.NoExceptions();
        }
    }
}
