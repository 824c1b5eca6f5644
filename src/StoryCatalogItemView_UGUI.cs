/*
 * Shows one row of the story catalog with a chapter's localized number and theme name. A click
 * opens the story popup with only the books of that chapter the user has unlocked.
 */
using calmefen.Base;
using calmefen;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UIControllers;
using Alsanor.Hex4;

public class StoryCatalogItemView_UGUI : MonoBehaviour
{
    public Text textCatalog;
    private PictureBookConfig.PictureBookInfo _pictureBookInfo;

    public void UpdateItem(StoryCatalogItemView_UGUI prevItem, PictureBookConfig.PictureBookInfo info)
    {
        _pictureBookInfo = info;
        // The chapter label and the theme name are each localized, then shown joined.
        string chapter = Localization.GetTextFormat("story_chapter", info.themeID);
        IThemeLevel theme = ModelInstance.Instance.themeLevelList.getThemeByID(info.themeID);
        string chapterName = string.Empty;
        if (theme == null)
        {
            Log.Error("StoryCatalogItemView_UGUI UpdateItem error: not find theme by id=" + info.themeID);
            // A failed lookup is logged and a fixed text is shown in place of the name.
            chapterName = "missing theme";
        }
        else
        {
            chapterName = Localization.GetText(theme.themeName, string.Empty);
        }
        textCatalog.text = chapter + chapterName;
    }

    public void OnClickCatalog()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            UIViewArgs.OpenStoryPopupViewArg viewArgs = new UIViewArgs.OpenStoryPopupViewArg();
            IUser user = ModelInstance.Instance.user;
            // Keeps only books whose unlock level is in the user's unlock list; the popup opens
            // even if none match.
            for (int i = 0; i < _pictureBookInfo.books.Count; ++i)
            {
                PictureBookConfig.PictureBookSubInfo info = _pictureBookInfo.books[i];
                if (user.pictureBookUnlockList.Contains(info.unlockLevelID))
                {
                    viewArgs.pictureBookInfos.Add(info);
                }
            }
            UIManager.OpenUI<StoryPopupView_UGUI>(viewArgs);
        });
    }
}
