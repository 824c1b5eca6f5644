using System.Linq;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// A story catalog entry and the story popup it opens.
    /// </summary>
    public class StoryTests
    {
        [Fact]
        public void AThemeEntryOpensItsUnlockedBooksWhichCloseAgain()
        {
            Program.Start();
            var audio = ModelInstance.Instance.audioService;
            ModelInstance.Instance.user.pictureBookUnlockList.Add(5);
            var entry = new GameObject("entry").AddComponent<StoryCatalogItemView_UGUI>();
            entry.textCatalog = new GameObject("text").AddComponent<Text>();
            entry.UpdateItem(null, PictureBookConfig.GetAllPictureBookInfo()[0]);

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

            popup.OnClickCloseButton();
            Host.Run(60);
            Assert.Null(UIManager.GetUIComponent<StoryPopupView_UGUI>());
            Program.NoExceptions();
        }
    }
}
