/*
 * Tests open the avatar screen straight through UIManager after Program.Start, with the user's
 * progress raised one level past settings.avatarUnlockLevel, then press its cells or call
 * SetSelectAvatar and step Host frames. The first test follows a choice from a cell click through
 * the ignored click while the screen opens, the later click that makes an owned avatar current,
 * and a restart with kept data that still has it. The second test checks that showing a locked
 * avatar switches to its how-to-get panel and leaves the current avatar alone.
 */
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// The avatar screen, opened as the map and the menu open it.
    /// </summary>
    public class AvatarTests
    {
        [Fact]
        public void TheScreenShowsTheAvatarsOwnedAndAChosenOneIsSavedOnClose()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            user.maxWillClearLevelID = ModelInstance.Instance.settings.avatarUnlockLevel + 1;
            var view = UIManager.OpenUI<AvatarView_UGUI>(new UIEventArgs.OpenAvartViewArg { openType = UIEventArgs.OpenAvartViewArg.OpenType.Menue });
            // Cells are read from the page view's first two items; index 1 is avatar 2, which the
            // user does not own yet, so its icon is the lock sprite.
            var cells = Enumerable.Range(0, 2).Select(i => view.pageView.GetItem(i).GetComponent<AvatarItemView_UGUI>()).ToArray();

            Assert.Equal(2, view.pageView.Count);
            Assert.Equal(new[] { "avatar_icon_1", "avatar_lock_icon_2" }, cells.Select(c => c.imageIcon.sprite.name));
            Assert.Equal("avatar_name_1", view.textSelectAvatarName.text);
            Assert.True(view.panelHasGotAvatar.activeSelf);
            Assert.Same(cells[0].gameObject, view.imageSelectFlag.transform.parent.gameObject);
            Assert.False(view.imageLeftPageArrow.gameObject.activeSelf);

            // A cell only raises the choice; AvatarMediator_UGUI hands it to SetSelectAvatar, which ignores it while
            // the screen opens, and tells the level-start screen.
            var picks = Program.Record<UIEventArgs.SetCurrentSelectAvatarArg>();
            var changes = Program.Record<UIEventArgs.CompleteChangeAvatorArg>();
            // Avatar 2 is owned before the first click, so when that click leaves avatar 1 current
            // it is because the screen is still opening, not because of a lock.
            user.avatarIds.Add(2);
            cells[1].OnClick();
            Assert.Same(cells[1], Assert.Single(picks).avatarItemView);
            Assert.Equal(1, user.GetCurrentAvatar());

            // Forty frames take the screen past its opening, so the same cell click now makes
            // avatar 2 current.
            Host.Run(40);
            cells[1].OnClick();
            Assert.Equal(2, user.GetCurrentAvatar());
            Assert.Equal(2, changes.Count);
            Assert.Equal("avatar_infor_2", view.textSelectAvatarDescription.text);
            // One more frame lets the preview for avatar 2 be built as the only child of the
            // animation panel.
            Host.Run(1);
            var preview = Assert.Single(view.panelHasGotAvatarAnimation.transform.Cast<UnityEngine.Transform>());
            Assert.StartsWith("lala", preview.name);

            view.OnClickClose();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<AvatarView_UGUI>());
            // Restarting with keepData checks that the choice saved by closing the screen survives
            // into a fresh start.
            Program.Start(keepData: true);
            Assert.Equal(2, ModelInstance.Instance.user.GetCurrentAvatar());
            Program.NoExceptions();
        }

        [Fact]
        public void ALockedAvatarShowsHowToGetItAndStaysUnused()
        {
            Program.Start();
            ModelInstance.Instance.user.maxWillClearLevelID = ModelInstance.Instance.settings.avatarUnlockLevel + 1;
            var view = UIManager.OpenUI<AvatarView_UGUI>(null);
            // Waiting forty frames first keeps SetSelectAvatar from being ignored; it is then
            // called on the second cell, whose avatar is not owned.
            Host.Run(40);
            view.SetSelectAvatar(view.pageView.GetItem(1).GetComponent<AvatarItemView_UGUI>());

            Assert.True(view.panelNotGotAvatar.activeSelf);
            Assert.False(view.panelHasGotAvatar.activeSelf);
            Assert.Equal("avatar_lock_infor_2", view.textNotGotAvatarDescription.text);
            // Only the panel changes: the current avatar stays 1.
            Assert.Equal(1, ModelInstance.Instance.user.GetCurrentAvatar());
            Program.NoExceptions();
        }
    }
}
