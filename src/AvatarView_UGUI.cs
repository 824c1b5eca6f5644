/*
 * Runs the avatar picker: a PageView of AvatarItemView_UGUI cells built from AvatarConfig, a
 * detail panel for the selected avatar, and page arrows. Opening or resuming rebuilds the pages,
 * jumps to the page holding the current avatar and selects it. Selecting an owned avatar loads its
 * animated prefab and makes it the current avatar. Hiding or closing compares the current avatar
 * with the one recorded at rebuild time and dispatches saveUser only when it changed. During the
 * open animation and for 0.5 seconds after it, a lock makes SetSelectAvatar ignore calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using UnityEngine.UI;

public class AvatarView_UGUI : MonoBehaviour {
    public PageView pageView;
    public Image imageSelectFlag;
    public Image imageLeftPageArrow;
    public Image imageRightPageArrow;
    public Image imageAvatarBg;
    public Text textSelectAvatarName;
    public Text textSelectAvatarDescription;
    public Text textNotGotAvatarDescription;

    public Animation animationNotGotAvatar;

    public GameObject panelHasGotAvatarAnimation;
    public GameObject panelHasGotAvatar;
    public GameObject panelNotGotAvatar;

    public GameObject topUI;
    public GameObject bottomUI;
    public GameObject leftUI;
    public GameObject rightUI;

    public GameObject closeBt;

    /// <summary>
    /// Current avatar ID recorded by RefreshAvatarPageView; OnQuitView compares against it to
    /// decide whether to save.
    /// </summary>
    private int _firstSelectedAvatarID;
    /// <summary>
    /// True from the start of the open animation until 0.5 seconds after it ends; SetSelectAvatar
    /// returns early while it is set.
    /// </summary>
    private bool _isOpeningUI;
    /// <summary>
    /// Resource path of the loaded avatar prefab, kept so the next selection can unload it; it is
    /// empty when nothing is loaded.
    /// </summary>
    private string _prevSelectedAvatarAssetbundlePath = string.Empty;

    void OnUIOpen(BaseEventArg arg)
    {
        RefreshView();
    }

    void OnUIHide(BaseEventArg arg)
    {
        OnQuitView();
    }

    void OnUIResume(BaseEventArg arg)
    {
        RefreshView();
    }

    void OnUIClose(BaseEventArg arg)
    {
        OnQuitView();
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }

    private void ForIPhoneX()
    {
        // Both values are int, so the division truncates: 2436 by 1125 gives 2 and resizes the top
        // and bottom areas, while 1920 by 1080 gives 1 and leaves them alone.
        if (Screen.height / Screen.width >= 2)
        {
            topUI.GetComponent<RectTransform>().localPosition = new Vector3(0, 1000, 0);
            topUI.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 479);
            bottomUI.GetComponent<RectTransform>().localPosition = new Vector3(0, -655, 0);
            bottomUI.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1030);
        }

        var screenHeight = Screen.height;
        var screenWidth = Screen.width;
        // This ratio is floating point; at or below 1.4 the side panels move to fixed positions.
        var heightToWidthRatio = (float)screenHeight / (float)screenWidth;
        if (heightToWidthRatio <= 1.4f)
        {
            leftUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(-635, 322);
            rightUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(635, 322);
        }
    }

    private void ForIpad()
    {
        var screenHeight = Screen.height;
        var screenWidth = Screen.width;
        var heightToWidthRatio = (1f * screenHeight) / screenWidth;
        if (heightToWidthRatio <= 1.4f)
        {
            closeBt.GetComponent<RectTransform>().anchoredPosition = new Vector3(660, 899, 0);
        }
    }

    private void RefreshView()
    {
        ForIPhoneX();
        ForIpad();
        imageSelectFlag.gameObject.SetActive(false);

        // The pages and the initial selection are built before _isOpeningUI is set, so that first
        // SetSelectAvatar call is not blocked by the lock below.
        RefreshAvatarPageView();
        RefreshPageArrow();

        _isOpeningUI = true;
        calmefen.UnityHelper.CallOnAnimationEnd(GetComponent<Animator>(), () =>
        {
            calmefen.InvokeS.Run(() =>
            {
                _isOpeningUI = false;
            },0.5f);
        });
    }

    private void OnQuitView()
    {
        var preAvatarID = ModelInstance.Instance.user.GetCurrentAvatar();
        // Dispatch(false) runs only when the current avatar differs from _firstSelectedAvatarID,
        // so opening and closing without a change saves nothing.
        if (_firstSelectedAvatarID != preAvatarID)
        {
            ModelInstance.Instance.saveUser.Dispatch(false);
        }
    }

    //刷新左右按钮
    private void RefreshPageArrow()
    {
        // This method only hides the arrows, and only when all avatars fit on one page.
        int countInPerPage = pageView.GetItemsCountInPerPage();

        List<IAvatar> avatars = AvatarConfig.Instance.GetAvatarList();
        if (avatars.Count <= countInPerPage)
        {
            imageLeftPageArrow.gameObject.SetActive(false);
            imageRightPageArrow.gameObject.SetActive(false);
        }
    }

    private void RefreshAvatarPageView()
    {
        List<int> gotAvatars = ModelInstance.Instance.user.GetAvatarList();
        List<IAvatar> avatars = AvatarConfig.Instance.GetAvatarList();
        int currentUseAvatarID = ModelInstance.Instance.user.GetCurrentAvatar();
        int firstSelectedAvatarIndex = -1;

        _firstSelectedAvatarID = currentUseAvatarID;
        
        //可循环可无限翻页的page，创建出初始化的页数的数据
        pageView.ClearItem();
        pageView.canvasUI = GameObject.FindGameObjectWithTag("UICanvas").GetComponent<Canvas>();

        for (int i=0; i<avatars.Count; i++)
        {
            var avatarGo = pageView.GetModelItem();
            var avatarInfo = avatars[i];
            avatarGo.GetComponent<AvatarItemView_UGUI>().RefreshItem(avatarInfo);
            pageView.AddItem(avatarGo);

            if (currentUseAvatarID == avatarInfo.id)
            {
                firstSelectedAvatarIndex = i;
            }
        }
        //一开始跳转到当前头像所在的正确的页数
        pageView.LocationWithPageIndex(GetCurrentUseAvatarPageIndex());
        // If the current avatar is not in the config list, nothing is selected and an error is
        // logged instead.
        if (firstSelectedAvatarIndex >= 0)
        {
            AvatarItemView_UGUI view = pageView.GetItem(firstSelectedAvatarIndex).GetComponent<AvatarItemView_UGUI>();
            SetSelectAvatar(view);
        }
        else
        {
            calmefen.Log.Error("AvatarView_UGUI RefreshAvatarPageView error: not found current avatar id=" + currentUseAvatarID);
        }
    }

    //根据配置获取当前avatar是第几个，除以一页显示多少个得到正确的页数
    private int GetCurrentUseAvatarPageIndex()
    {
        int currentUseAvatarID = ModelInstance.Instance.user.GetCurrentAvatar();
        List<IAvatar> avatars = AvatarConfig.Instance.GetAvatarList();
        int currentUseAvatarIndex = -1;
        int currentPageIndex = 0;

        for (int i=0; i<avatars.Count; i++)
        {
            var info = avatars[i];
            if (info.id == currentUseAvatarID)
            {
                currentUseAvatarIndex = i;
                break;
            }
        }

        // Integer division maps an index to its page: with 6 per page, index 7 gives page 1. An ID
        // not in the list leaves the index at -1, and -1 / 6 is 0 in C#, so the result is page 0.
        currentPageIndex = currentUseAvatarIndex / pageView.GetItemsCountInPerPage();
        
        return currentPageIndex;
    }

    public void OnClickClose()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton);

        Loom.QueueOnMainThreadForCloseButton(()=> {
            GlobalGameFunction.PlayLargeViewCloseAnimation(gameObject);
        });
    }

    public void OnClickLeftPageArrow()
    {
        pageView.TurnBehindPage();
    }

    public void OnClictRightPageArrow()
    {
        pageView.TurnFrontPage();
    }

    public void LargeViewClose()
    {
        UIManager.CloseUI<AvatarView_UGUI>();
    }

    //设置当前的选项，设置对应的文本和翻页框
    public void SetSelectAvatar(AvatarItemView_UGUI itemView)
    {
        // Clicks during the open lock are dropped entirely, and no panel or text changes.
        if (_isOpeningUI)
        {
            return;
        }

        int useAvatarID = ModelInstance.Instance.user.GetCurrentAvatar();
        bool gotAvatar = ModelInstance.Instance.user.HasGotAvatar(itemView.avatarInfo.id);

        panelHasGotAvatar.SetActive(gotAvatar);
        panelNotGotAvatar.SetActive(!gotAvatar);

        //移除旧的头像
        calmefen.UnityHelper.RemoveChildren(panelHasGotAvatarAnimation);

        // The previous avatar's children are removed and its prefab path unloaded before anything
        // new is loaded, even when the new choice is not owned.
        if(!string.IsNullOrEmpty(_prevSelectedAvatarAssetbundlePath))
        {
            this.UnloadAssetBundle(_prevSelectedAvatarAssetbundlePath, true);
            _prevSelectedAvatarAssetbundlePath = string.Empty;
        }

        if (gotAvatar)
        {
            // The select flag is reparented to the chosen cell and its left-top corner aligned to
            // the cell's left-top corner; for an unowned avatar the flag stays where it was.
            calmefen.UnityHelper.ChangeParentLocalPosition(imageSelectFlag.gameObject, itemView.gameObject);
            var offset = calmefen.UnityHelper.GetWorldPositionByPivot(itemView.gameObject, ListView.Pivot.LeftTop);
            calmefen.UnityHelper.SetWorldPositionByPivot(imageSelectFlag.gameObject, offset, ListView.Pivot.LeftTop);
            imageSelectFlag.gameObject.SetActive(true);

            _prevSelectedAvatarAssetbundlePath = "Lorvovia/Avatar/AvatarPrefable/" + itemView.avatarInfo.animtorName;
            var avatarGO = calmefen.ResourcesEx.LoadResourcesOrLocal<GameObject>(_prevSelectedAvatarAssetbundlePath);
            var instance = GameObject.Instantiate(avatarGO);

            imageAvatarBg.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/Avatar/AvatarBackground/" + itemView.avatarInfo.animationBg);
            calmefen.UnityHelper.ChangeParentLocalPosition(instance, panelHasGotAvatarAnimation);

            textSelectAvatarName.text = Localization.GetText(itemView.avatarInfo.name);
            textSelectAvatarDescription.text = Localization.GetText(itemView.avatarInfo.infor);

            ModelInstance.Instance.user.SetCurrentAvatar(itemView.avatarInfo.id);
        }
        else
        {
            // An unowned avatar only plays the animation and shows its lock text, and the current
            // avatar is unchanged.
            animationNotGotAvatar.Play();
			textNotGotAvatarDescription.text = Localization.GetText(itemView.avatarInfo.lockInfor);
        }
    }
}
