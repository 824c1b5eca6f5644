/*
 * Shows a picture-book story popup. On open or resume it switches the music to the story stream,
 * loads every page file into the book container, plays a Spine book-opening animation and then
 * starts the page animation. These steps run as coroutines chained through InvokeSequeueEvent, so
 * each starts after the one before it ends; closing chains a page turn, the book animation and the
 * large-view close in the same way. ShowSpineTurnPageAnimation keeps the button panel and the
 * cover panel in opposite states, and WillUIPopup uses the button panel's state to decide whether
 * to play the close sequence. The share button saves a full-screen JPG and then opens the share
 * view for the current picture book.
 */
using DG.Tweening;
using calmefen;
using calmefen.Base;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Hex4;



public class StoryPopupView_UGUI : MonoBehaviour
{
#pragma warning disable 0649
    public SkeletonGraphic spinePictureBook;//翻頁動畫
    public PictureBooksAnimation pictureBooksAnimation;//放繪本的地方
    public GameObject panelButtons;
    public GameObject panelPicutreBookOpenClose;//用來蓋繪本的地方
#pragma warning restore 0649

    /// <summary>
    /// Set only in OnUIOpen; RefreshView casts its own argument separately.
    /// </summary>
    private UIViewArgs.OpenStoryPopupViewArg openArg;

    void OnUIOpen(BaseEventArg arg)
    {
        openArg = arg as UIViewArgs.OpenStoryPopupViewArg;
        RefreshView(arg);
    }

    void OnUIResume(BaseEventArg arg)
    {
        // A resume runs the full refresh again, so AddPictureBook is called once more for every
        // file name.
        RefreshView(arg);
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        if (panelButtons.activeInHierarchy) //關卡裏用CloseUI時，不要再播關閉動畫
        {
            OnClickCloseButton();
        }
    }

    //截圖動畫和分享
    public void OnClickShareButton()
    {
        // Locks UI input for 0.8 seconds while the capture coroutine starts.
        BlockInput.Instance.LockUI(0.8f);
        StartCoroutine(TakeScreenshot());//取得螢幕截圖 存到本地
    }

    private IEnumerator TakeScreenshot()
    {
        Camera uiCamera = Camera.main;
        for (int i = 0; i < Camera.allCamerasCount; i++)
        {
            uiCamera = Camera.allCameras[i];
            if (uiCamera.tag == "UICamera")//找ui攝影機
            {
                break;
            }
        }

        float width = Screen.width;
        float height = Screen.height;
        // Waiting for the end of the frame lets rendering finish before ReadPixels copies the back
        // buffer.
        yield return new WaitForEndOfFrame();

        Texture2D tex = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false); //这种格式去掉 alpha
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] screenshot = tex.EncodeToJPG();
        var filePath = Pitaya.Services.PitayaService.ScreenshotFileName();
        System.IO.File.WriteAllBytes(filePath, screenshot);
        Destroy(tex);

        //截圖完成:
        yield return null;

        string pictureBookFileName = pictureBooksAnimation.GetCurrentPictureBookFileName();
        // Without a current file name, the screenshot is still written, but the share view is not
        // opened.
        if (string.IsNullOrEmpty(pictureBookFileName))
        {
            Log.Error("StoryPopupView_UGUI TakeScreenshot error: not found current picturebook file name");
            yield break;
        }
        GameTaskShareView_UGUI view = UIManager.OpenUI<GameTaskShareView_UGUI>(new UIViewArgs.OpenPictureShareViewArg
        {
            pictureBookFileName = pictureBookFileName
        });
    }
    public void OnClickCloseButton()
    {
        ModelInstance.Instance.audioService.StopMusic();
        // Music stops first, and then the current page turns, the book animation plays and the
        // view runs its large-view close, in that order.
        this.InvokeSequeueEvent(
            PlayPictureBookTurnPageAnimation(),//*图片翻页效果
            PlayPictureBookCloseAnimation(),
            CloseStoryView()
            );
    }

    public void LargeViewClose()
    {
        UIManager.CloseUI<StoryPopupView_UGUI>();
    }

    private void RefreshView(BaseEventArg arg)
    {
        // If the story stream is already current it is resumed; the crossfade to the story stream
        // is requested in either case.
        if(ModelInstance.Instance.audioService.GetCurrentMusicStreamID() == MusicStreamId.Story)//背景音樂切換
        {
            ModelInstance.Instance.audioService.GoonPlayMusic();
        }
        ModelInstance.Instance.audioService.Crossfade(MusicStreamId.Story);

        UIViewArgs.OpenStoryPopupViewArg openArg = arg as UIViewArgs.OpenStoryPopupViewArg;
        this.InvokeSequeueEvent(
            InitedPictureBooks(openArg),//輸出所有繪本
            PlayPictureBookOpenAnimation(),//翻開
            PlayPictureBookAnimation()//翻頁
            );
    }

    /// <summary>
    /// Adds the file names of every info in order, so two infos with 3 and 2 files add 5 pages. It
    /// then shows the cover panel, hides the buttons, hides all books and pauses the text writer
    /// until the opening finishes.
    /// </summary>
    private IEnumerator InitedPictureBooks(UIViewArgs.OpenStoryPopupViewArg arg)
    {
        for (int i = 0; i < arg.pictureBookInfos.Count; i++)
        {
            var subInfo = arg.pictureBookInfos[i];
            for (int j = 0; j < subInfo.fileNames.Count; j++)
            {
                var fileName = subInfo.fileNames[j];
                pictureBooksAnimation.AddPictureBook(fileName);
            }
        }
        ShowSpineTurnPageAnimation(true);
        pictureBooksAnimation.SetAllPictureBooksActive(false);
        pictureBooksAnimation.PauseCurrentTextWritterAnimation();

        yield return 0;
    }

    /// <summary>
    /// 翻開
    /// </summary>
    /// <returns></returns>
    private IEnumerator PlayPictureBookOpenAnimation()
    {
        // The current book appears after 1.5 seconds on a separate timer, while this coroutine
        // waits for the Spine track entry to complete.
        var entryTmp = GlobalGameFunction.PlaySpineAnimationSafe(spinePictureBook, "menu_book_open", false);
        InvokeS.Run(() =>
        {
            pictureBooksAnimation.SetCurrentPictureBookActive(true);
        }, 1.5f);
        yield return new WaitUntil(() =>
        {
            return entryTmp.IsComplete;
        });
    }

    private IEnumerator PlayPictureBookAnimation()
    {
        // Resumes the text writer paused in InitedPictureBooks and swaps the cover panel back for
        // the buttons before turning the page.
        pictureBooksAnimation.ResumeCurrentTextWritterAnimation();
        ShowSpineTurnPageAnimation(false);
        pictureBooksAnimation.PlayTurnPageAnimation();
        yield return 0;
    }

    private IEnumerator PlayPictureBookTurnPageAnimation()
    {
        ShowSpineTurnPageAnimation(true);
        // The cover panel takes the book container's sibling index to change their draw order
        // during the page turn. After 0.8 seconds the container takes the panel's index back and
        // all books are hidden. The coroutine yields for only 0.2 seconds, so the next step starts
        // before that callback runs.
        panelPicutreBookOpenClose.transform.SetSiblingIndex(pictureBooksAnimation.transform.GetSiblingIndex());
        pictureBooksAnimation.PlayCurrentPageTurnAnimation();

        InvokeS.Run(() =>
        {
            pictureBooksAnimation.transform.SetSiblingIndex(panelPicutreBookOpenClose.transform.GetSiblingIndex());
            pictureBooksAnimation.SetAllPictureBooksActive(false);
        }, 0.8f);
        yield return new WaitForSeconds(0.2f);
    }

    private IEnumerator PlayPictureBookCloseAnimation()
    {
        // Plays the "menu_book_open" Spine animation without looping and waits until its track
        // entry reports complete.
        var entryTmp = GlobalGameFunction.PlaySpineAnimationSafe(spinePictureBook, "menu_book_open", false);
        yield return new WaitUntil(() =>
        {
            return entryTmp.IsComplete;
        });
    }

    private IEnumerator CloseStoryView()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        var animatorTmp = GetComponent<Animator>();

        GlobalGameFunction.PlayLargeViewCloseAnimation(gameObject);

        yield return 0;

        yield break;
    }

    private void ShowSpineTurnPageAnimation(bool isShow)
    {
        // True shows the cover panel and hides the buttons; false does the reverse.
        panelPicutreBookOpenClose.gameObject.SetActive(isShow);
        panelButtons.SetActive(!isShow);
    }
}
