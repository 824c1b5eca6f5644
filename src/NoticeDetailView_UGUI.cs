/*
 * Shows one notice in detail. It reads the notice by ID from pitayaService.allNotices and shows
 * either its picture or its text. It also offers a "don't show today" toggle and a confirm or jump
 * button. RefreshData runs on both open and resume and keeps the notice, the autoPopUp flag and
 * the close callback in fields. LargeViewClose uses those fields to chain through
 * matchNoticePopUp: it hides this view and reopens it with the next notice ID. Only after the last
 * one does it close for real. OnPopUpMask writes the toggle state into user.noticePopUpMask and
 * asks for the user data to be saved.
 */
using calmefen;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using calmefen.Base;
using Alsanor.Hex4;
using Alsanor.Hex4.Models;
using Alsanor.Hex4.Game;
using UIViewArgs;

public class NoticeDetailView_UGUI : MonoBehaviour
{
    public Toggle popUpMask;
    public RectTransform toggleText;
    public RectTransform toggleBg;
    public GameObject confirmBtn;
    public GameObject confirmAndLinkBtn;
    public Text noticeItemTitle;
    public ScrollRect scrollView;
    public Image noticeItemImage;
    public Text noticeItemText;

    private Notice _noticeData;
    private bool autoPopUp;
    private Action onCloseAction;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    public void OnUIInit(BaseEventArg arg)
    {

    }

    public void OnUIOpen(BaseEventArg arg)
    {
        RefreshData(arg);
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }

    /// <summary>
    /// The argument must be an OpenNoticePopUpViewArg, or the cast gives null and the next line
    /// fails. If the ID is not in allNotices, the method logs and returns early. The fields from
    /// the previous notice then stay on screen.
    /// </summary>
    private void RefreshData(BaseEventArg arg)
    {
        var param = (arg as OpenNoticePopUpViewArg);
        autoPopUp = param.autoPopUp;
        onCloseAction = param.onCloseAction;
        if (ModelInstance.Instance.pitayaService.allNotices.TryGetValue(param.currentNoticeID, out _noticeData) == false)
        {
            Debug.LogError("allNotices data error");
            return;
        }
        noticeItemTitle.text = calmefen.Base.Localization.GetTextFormat(_noticeData.title);
        // The image is hidden and the text cleared first, so a reused view never shows the last
        // notice's content next to the new one.
        noticeItemImage.gameObject.SetActive(false);
        noticeItemText.text = string.Empty;
        if (!string.IsNullOrEmpty(_noticeData.picture))
        {
            // The picture loads asynchronously. The callback checks whether this view or its image
            // has been destroyed in the meantime, because the view may close before loading
            // finishes.
            ModelInstance.Instance.pitayaService.loadTextureFile("", _noticeData.picture, (sp) =>
            {
                if (this != null && noticeItemImage != null)
                {
                    noticeItemImage.gameObject.SetActive(true);
                    noticeItemImage.sprite = sp;
                    noticeItemImage.SetNativeSize();

                    // The scroll content is sized to the image's native size so the whole picture
                    // can be scrolled.
                    scrollView.content.sizeDelta = noticeItemImage.rectTransform.sizeDelta;
                }
                
            }, false);
        }
        else
        {
            noticeItemText.text = calmefen.Base.Localization.GetTextFormat(_noticeData.content);
            scrollView.content.sizeDelta = noticeItemText.rectTransform.sizeDelta;
        }        

        if (_noticeData.dailyclose == (int)Notice.DaiLyCloseType.Can_Daily_Close)
        {
            popUpMask.gameObject.SetActive(true);
            popUpMask.isOn = ModelInstance.Instance.user.noticePopUpMask.ContainsKey(_noticeData.ID);
            // The toggle background is placed to the right of the label's centre. For example, a
            // label with a preferred width of 200 gives x = 200/2 + 40 = 140.
            toggleBg.localPosition = new Vector3(toggleText.GetComponent<Text>().preferredWidth / 2 + 40, 0);
        }
        else
        {
            popUpMask.gameObject.SetActive(false);
        }

        // Exactly one of the two buttons is visible. Notices that cannot jump get the plain
        // confirm button, and all others get the confirm-and-link button.
        confirmBtn.SetActive(_noticeData.jump_type == (int)Notice.JumpType.Cant_Jump);
        confirmAndLinkBtn.SetActive(!(_noticeData.jump_type == (int)Notice.JumpType.Cant_Jump));
    }

    public void OnUIHide(BaseEventArg arg)
    {

    }


    public void OnUIResume(BaseEventArg arg)
    {
        // Resuming rebuilds the view from the resume argument. That argument must also be an
        // OpenNoticePopUpViewArg with a valid notice ID.
        RefreshData(arg);
    }

    public void OnUIClose(BaseEventArg arg)
    {
        if (onCloseAction != null)
        {
            onCloseAction();
        }
    }

    //关闭提醒toggle
    public void OnPopUpMask()
    {
        // The stored value is today's date with the time set to midnight, taken from
        // GlobalUtility.TimeNow rather than the device clock.
        var date = new System.DateTime(GlobalUtility.TimeNow.Year, GlobalUtility.TimeNow.Month, GlobalUtility.TimeNow.Day);

        // The two checks bring the dictionary in line with the toggle: off removes the entry and
        // on adds it. An unchanged state does nothing, which avoids adding a duplicate key.
        if (!popUpMask.isOn && ModelInstance.Instance.user.noticePopUpMask.ContainsKey(_noticeData.ID))
        {
            ModelInstance.Instance.user.noticePopUpMask.Remove(_noticeData.ID);
        }

        if (popUpMask.isOn && !ModelInstance.Instance.user.noticePopUpMask.ContainsKey(_noticeData.ID))
        {
            ModelInstance.Instance.user.noticePopUpMask.Add(_noticeData.ID, date);
        }

        // A save is requested on every toggle change, even when the dictionary did not change.
        ModelInstance.Instance.saveUser.Dispatch(true);
    }

    //自己有跳转link的情况
    public void OnClickJumpToOthers()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            switch (_noticeData.jump_type)
            {
                case (int)Notice.JumpType.Jump_To_Web:
                    //跳转外部link
                    Application.OpenURL(_noticeData.jump_site);
                    break;
                case (int)Notice.JumpType.Jump_To_View:
                    //跳转内部
                    UIManager.CloseUI<NoticeDetailView_UGUI>();
                    if(UIManager.GetUIComponent<NoticeView_UGUI>()!=null)
                    {
                        UIManager.CloseUI<NoticeView_UGUI>();
                    }
                    UIJump.Jump(_noticeData.jump_site);
                    break;
                default:
                    break;
            }
        });
    }

    public void OnClickClose()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlayLargeViewCloseAnimation(this.gameObject);
        });

    }

    public void LargeViewClose()
    {
        //关闭列表界面 按列表顺序自动找下一个弹出，最后一个关闭直接结束
        if (autoPopUp == true)
        {
            var matchList = ModelInstance.Instance.pitayaService.matchNoticePopUp;
            int index = matchList.IndexOf(_noticeData.ID);
            // For example, with matchNoticePopUp [5, 8, 12] and the current ID 8, the index is 1
            // and ID 12 opens next. With the current ID 12 the index is 2, nothing follows, and
            // the view closes. An ID missing from the list gives -1 and also closes the view.
            if (index >= 0 && index + 1 < matchList.Count)
            {
                UIManager.HideUI<NoticeDetailView_UGUI>();
                Loom.QueueOnMainThread(() =>{
                    // The next notice reopens after a 0.2 delay argument and carries over
                    // autoPopUp and the same onCloseAction, so the callback stays tied to the end
                    // of the chain.
                    UIManager.OpenUI<NoticeDetailView_UGUI>(new OpenNoticePopUpViewArg() { currentNoticeID = matchList[index + 1], autoPopUp = autoPopUp, onCloseAction = onCloseAction } );
                },0.2f);
                return;
            }
        }
        UIManager.CloseUI<NoticeDetailView_UGUI>();
    }

    void OnDestroy()
    {
        this.gameObject.RemoveAllEvent();
    }


}
