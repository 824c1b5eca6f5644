using System.Linq;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// The story catalog from the menu, the story popup of a theme, its share, and closing back.
    /// </summary>
    public class StoryTests
    {
        [Fact]
        public void TheCatalogListsUnlockedThemesWhoseBooksOpenShareAndCloseBackToTheMenu()
        {
            Program.Start();
            var audio = ModelInstance.Instance.audioService;
            var user = ModelInstance.Instance.user;
            user.maxWillClearLevelID = 6;
            var map = UIManager.OpenUI<MapScreenView_UGUI>();
            map.OnClickMenuBt();
            var menu = UIManager.GetUIComponent<GameMenuView_UGUI>();
            // With no theme unlocked the catalog opens empty; each later open rebuilds it.
            menu.OnClickStoryBt();
            user.pictureBookUnlockList.Add(5);
            menu.OnClickStoryBt();
            menu.OnClickStoryBt();
            Host.Run(1);
            var story = UIManager.GetUIComponent<StoryView_UGUI>();

            // One page: the opening, then the one theme with an unlocked book.
            var page = story.panelCatalogs.transform.Cast<Transform>().Single();
            var list = page.GetComponentInChildren<ListView>();
            Assert.Equal(2, list.Count);
            Assert.Same(story.openingItem, list.GetItem(0));
            var entry = list.GetItem(1).GetComponent<StoryCatalogItemView_UGUI>();
            Assert.StartsWith("story_chapter", entry.textCatalog.text);
            Assert.False(story.imageBgMask.gameObject.activeSelf);

            entry.OnClickCatalog();
            Host.Run(1);
            var popup = UIManager.GetUIComponent<StoryPopupView_UGUI>();
            var pages = popup.pictureBooksAnimation.transform.Cast<Transform>().Skip(1).Select(t => t.gameObject).ToList();
            Assert.Equal(new[] { "story_1_1", "story_1_2" }, pages.Select(p => p.name));
            Assert.Equal(MusicStreamId.Story, audio.GetCurrentMusicStreamID());
            Assert.False(popup.panelButtons.activeSelf);

            Host.Run(100);
            Assert.True(popup.panelButtons.activeSelf);
            Assert.False(popup.panelPicutreBookOpenClose.activeSelf);
            Assert.Equal(new[] { true, false }, pages.Select(p => p.activeSelf));
            Assert.Equal("story_1_1", popup.pictureBooksAnimation.GetCurrentPictureBookFileName());

            // A picture book page is shared with no reward text and no task log; no share app is there.
            popup.OnClickShareButton();
            Host.Run(3);
            var share = UIManager.GetUIComponent<GameTaskShareView_UGUI>();
            Assert.False(share.rewardDescriptObj.activeSelf);
            share.FacebookBt();
            Assert.Equal("share_error_tips", Program.Popup().textContent.text);
            Program.Popup().OnClickClose();
            share.InstagramShareBt();
            Assert.Equal("share_not_available_tips", Program.Popup().textContent.text);
            Assert.DoesNotContain(Pitaya.Services.PitayaService.Instance.sentLogs, l => l.Key == "task_share");
            Program.Popup().OnClickClose();
            Host.Run(30);

            popup.OnClickCloseButton();
            Host.Run(60);
            Assert.Null(UIManager.GetUIComponent<StoryPopupView_UGUI>());
            story.OnClickCloseButton();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<StoryView_UGUI>());
            Assert.NotNull(UIManager.GetUIComponent<GameMenuView_UGUI>());
            Assert.Equal(MusicStreamId.WorldMap, audio.GetCurrentMusicStreamID());

            // From a book on the map the catalog has a background and closes straight back to the map.
            UIManager.CloseUI<GameMenuView_UGUI>();
            map.mapListView.GetComponentInChildren<MapItemEvent>().ClickBookEvent(5);
            story = UIManager.GetUIComponent<StoryView_UGUI>();
            Assert.True(story.imageBgMask.gameObject.activeSelf);
            story.OnClickCloseButton();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<StoryView_UGUI>());
            Assert.True(map.gameObject.activeSelf);
            Program.NoExceptions();
            Program.NoErrors();
        }
    }
}
