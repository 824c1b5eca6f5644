/*
 * Shows the story catalog as a stack of pages, each holding up to three unlocked themes, which are
 * turned by swipe gestures. UpdatePictureBookCatalogs rebuilds the pages from config on every open
 * or resume, and _listviewPictureBooks keeps them in draw order. A next turn animates the top page
 * and then moves it to the bottom; a previous turn raises the bottom page and animates it back
 * into view. _isFlippingBookAnimation rejects new turns until the animation-end callback clears
 * it. _turnPageAngle carries the rotation of the page most recently sent to the bottom, so that
 * rotation can be restored when the page is turned back. Closing uses either the game menu's page
 * turn or a large-view animation, depending on the background-mask flag.
 */
using calmefen;
using calmefen.Base;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;

public class StoryView_UGUI : MonoBehaviour
{
    public GameObject panelCatalogModel;
    public GameObject panelCatalogs;
    public Image imageBgMask;
    public DefaultButton_UGUI closeBt;
    public GameObject openingItem;

    private List<GameObject> _listviewPictureBooks = new List<GameObject>();
    private bool _isFlippingBookAnimation;
    private readonly int MAX_PICTURE_BOOK_EACH_PAGE = 3;
    /// <summary>
    /// Reset to 0 on rebuild. A next turn increments it and wraps to 0 past the last page; a
    /// previous turn decrements it and is refused at 0.
    /// </summary>
    private int _currentCatalogIndex;
    private bool _shouldShowBackgroudMask;
    private Vector3 _turnPageAngle = Vector3.zero;
    void OnUIOpen(BaseEventArg arg)
    {
        UIViewArgs.OpenStoryForWhereArg pamamter = arg as UIViewArgs.OpenStoryForWhereArg;
        // If the argument is not an OpenStoryForWhereArg, the mask flag keeps its previous value,
        // which is false on a new component.
        if(pamamter != null)
        {
            this._shouldShowBackgroudMask = pamamter.shouldShowBackgroudMask;
        }

        imageBgMask.gameObject.SetActive(_shouldShowBackgroudMask);
        RefreshView();
    }

    void OnUIResume(BaseEventArg arg)
    {
        RefreshView();
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickCloseButton();
    }

    void Start()
    {
        // The catalog page is only a template; UpdatePictureBookCatalogs activates each copy it
        // makes.
        panelCatalogModel.gameObject.SetActive(false);
    }

    #region											[Close_Button_Click]

    public void OnClickCloseButton()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        if (ModelInstance.Instance.audioService.GetCurrentMusicStreamID() == MusicStreamId.BeforeNotification)//背景音樂切換
        {
            ModelInstance.Instance.audioService.GoonPlayMusic();
        }
        else
        {
            ModelInstance.Instance.audioService.Crossfade(MusicStreamId.WorldMap);
        }

        // Without the mask, the view closes after the game menu's page-turn callback, and the
        // close button is locked for 1.4 seconds. With the mask, the lock is 0.3 seconds and the
        // large-view close animation plays.
        if (!this._shouldShowBackgroudMask)
        {
            closeBt.lockInputTime = 1.4f;
            UIManager.GetUIComponent<GameMenuView_UGUI>().PlayTurnPageAnimation(true, () =>
            {
                UIManager.CloseUI<StoryView_UGUI>();
            });
        }
        else
        {
            closeBt.lockInputTime = 0.3f;
            GlobalGameFunction.PlayLargeViewCloseAnimation(gameObject); 
        }

    }

    public void LargeViewClose()
    {
        // The opening item is hidden here and is activated again by the next rebuild.
        openingItem.SetActive(false);

        UIManager.CloseUI<StoryView_UGUI>();
    }

    #endregion

    #region 動畫

    public void RunAnimationTurnPrevPage()
    {
        // A previous turn needs at least two pages and a current index above 0.
        if (_listviewPictureBooks.Count <= 1)
        {
            return;
        }
        if (_currentCatalogIndex <= 0)
        {
            return;
        }

        // Element 0 is the bottom page. It is raised to the top and turned back into view; the
        // other pages keep their order.
        GameObject bottomPage = _listviewPictureBooks[0];
        Animator bottomPageAnimator = bottomPage.GetComponent<Animator>();
        Transform bottomPageContent = bottomPage.transform.Find("Content");

        if (_isFlippingBookAnimation)
        {
            return;
        }
        _isFlippingBookAnimation = true;
        _currentCatalogIndex--;

        _listviewPictureBooks[0].transform.SetAsLastSibling();
        // Restores the rotation saved when this page was last sent to the bottom, so the turn-back
        // animation starts from that angle.
        _listviewPictureBooks[0].transform.eulerAngles = _turnPageAngle;

        bottomPageAnimator.Play("turn_page_negative");
        UnityHelper.CallOnAnimationEnd(bottomPageAnimator, () =>
        {
            // Moving the page from the list's start to its end keeps list order the same as draw
            // order: index 0 at the bottom, last on top.
            _listviewPictureBooks.Remove(bottomPage);
            _listviewPictureBooks.Add(bottomPage);

            _isFlippingBookAnimation = false;

            bottomPageContent.gameObject.SetActive(true);
        });

    }

    public void RunAnimationTurnNextPage()
    {
        if (_listviewPictureBooks.Count <= 1)
        {
            return;
        }

        GameObject contentBook = _listviewPictureBooks[_listviewPictureBooks.Count - 1];
        Animator bookTmpAnimator = contentBook.GetComponent<Animator>();
        if (_isFlippingBookAnimation)
        {
            return;
        }
        _isFlippingBookAnimation = true;
        _currentCatalogIndex++;
        // With 3 pages the index goes 0, 1, 2 and then back to 0.
        if (_currentCatalogIndex > _listviewPictureBooks.Count - 1)
        {
            _currentCatalogIndex = 0;
        }
        bookTmpAnimator.Play("turn_page", 0, 0);
        UnityHelper.CallOnAnimationEnd(bookTmpAnimator, () =>
        {
            // The turned page goes under the stack, so the page below it comes on top.
            _listviewPictureBooks.Remove(contentBook);
            _listviewPictureBooks.Insert(0, contentBook);
            // Saves the rotation left by the turn animation, then lays the page flat under the
            // stack. The new top page is brought to the front and its content is shown.
            _turnPageAngle = _listviewPictureBooks[0].transform.eulerAngles;
            GameObject firstBook = _listviewPictureBooks[0];
            GameObject lastBook = _listviewPictureBooks[_listviewPictureBooks.Count - 1];
            firstBook.transform.eulerAngles = Vector3.zero;
            firstBook.transform.SetAsFirstSibling();
            lastBook.transform.SetAsLastSibling();
            lastBook.transform.Find("Content").gameObject.SetActive(true);
            _isFlippingBookAnimation = false;
        });
    }

    public void OnGestureDirectionCallBack(GestureInputController gesture)
    {
        // A left swipe turns to the next page and a right swipe turns to the previous one.
        if (gesture.currentGestureDirection == GestureInputController.Direction.Left)
        {
            RunAnimationTurnNextPage();
        }
        if (gesture.currentGestureDirection == GestureInputController.Direction.Right)
        {
            RunAnimationTurnPrevPage();
        }
    }

    private void RefreshView()
    {
        ModelInstance.Instance.audioService.StopMusic();
        UpdatePictureBookCatalogs();
    }

    private void UpdatePictureBookCatalogs()
    {
        // A refresh builds the pages anew; the opening item moves to a new page before the old ones go.
        foreach (GameObject page in _listviewPictureBooks)
        {
            Destroy(page);
        }
        _listviewPictureBooks.Clear();
        _currentCatalogIndex = 0;
        var listPic = PictureBookConfig.GetAllPictureBookInfo();
        int count = MAX_PICTURE_BOOK_EACH_PAGE;
        ListView contenTmp = null;
        StoryCatalogItemView_UGUI itemPrev = null;

        for (int i = 0; i < listPic.Count; i++)
        {
            PictureBookConfig.PictureBookInfo pic = listPic[i];
            if (HasUnlockedStoryInTheme(pic) == false) continue;

            // count starts at the page size, so the first unlocked theme opens a page. With 7
            // unlocked themes, pages open at the 1st, 4th and 7th and hold 3, 3 and 1. Each new
            // page is inserted at index 0 and as first sibling, so the first page built ends on
            // top.
            if (++count >= MAX_PICTURE_BOOK_EACH_PAGE)
            {
                count = 0;

                var itemTmp = GameObject.Instantiate(panelCatalogModel);
                itemTmp.name = "catalog_" + i;
                itemTmp.SetActive(true);
                itemTmp.ChangeParentLocalPosition(panelCatalogs);
                itemTmp.transform.SetAsFirstSibling();
                _listviewPictureBooks.Insert(0, itemTmp);
                contenTmp = itemTmp.GetComponentInChildren<ListView>();
            }

            var listviewItemModelCopy = contenTmp.GetItemModel();
            listviewItemModelCopy.gameObject.SetActive(true);
            contenTmp.AddItem(listviewItemModelCopy);

            if (pic.books.Count == 0)
            {
                Log.Info("StoryView_UGUI UpdatePictureBookCatalogs error: no picture book information id=" + pic.themeID);
                continue;
            }

            StoryCatalogItemView_UGUI catalogItem = listviewItemModelCopy.GetComponent<StoryCatalogItemView_UGUI>();
            // Each filled item is linked to the item filled before it, across page boundaries.
            catalogItem.UpdateItem(itemPrev, pic);
            itemPrev = catalogItem;
        }

        // With no unlocked theme there is no page, so no opening item either.
        if (_listviewPictureBooks.Count == 0)
        {
            return;
        }
        //头页
        openingItem.SetActive(true);
        GameObject firstParent = _listviewPictureBooks[0];
        contenTmp = firstParent.GetComponentInChildren<ListView>();
        // The opening item goes first into the page at index 0, which is the last page built.
        contenTmp.InsertItem(openingItem, 0);
    }

    /// <summary>
    /// A theme counts as unlocked when any of its books has its unlockLevelID in the user's unlock
    /// list; a theme with no books returns false.
    /// </summary>
    private bool HasUnlockedStoryInTheme(PictureBookConfig.PictureBookInfo info)
    {
        var user = ModelInstance.Instance.user;
        for (int i = 0; i < info.books.Count; ++i)
        {
            var subInfo = info.books[i];
            if (user.pictureBookUnlockList.Contains(subInfo.unlockLevelID))
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    public void PlayOPMovie()
    {
        // Opens the opening movie with isFirstOpen set to false.
        UIManager.OpenUI<ShowOpeningMovie_UGUI>(
            new UIEventArgs.OpeningMovieViewArg { isFirstOpen = false });
    }
}
