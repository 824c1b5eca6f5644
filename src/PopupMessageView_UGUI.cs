using System;
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;

/// <summary>
/// A message popup: shows its text, answers OK with the confirm callback and closing with the close callback.
/// </summary>
public class PopupMessageView_UGUI : MonoBehaviour
{
    public Text textContent;
    public Button buttonConfirm;
    public Button buttonClose;

    private UIViewArgs.OpenPopupMessageViewArg arg;

    public void OnUIInit(BaseEventArg arg)
    {
        buttonConfirm.onClick.AddListener(OnClickConfirm);
        buttonClose.onClick.AddListener(OnClickClose);
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        this.arg = arg as UIViewArgs.OpenPopupMessageViewArg ?? new UIViewArgs.OpenPopupMessageViewArg();
        textContent.text = Localization.GetText(this.arg.content);
        buttonClose.gameObject.SetActive(this.arg.viewType != UIViewArgs.OpenPopupMessageViewArg.ViewType.Common);
    }

    public Button GetComfirmButton()
    {
        return buttonConfirm;
    }

    /// <summary>
    /// The confirm callback runs while the popup is still open (the shop reads its confirm button); then the popup
    /// closes, unless the callback showed another message in it.
    /// </summary>
    public void OnClickConfirm()
    {
        var shown = arg;
        shown.onClickConfirmOKCallBack?.Invoke();
        if (arg == shown) {
            UIManager.CloseUI<PopupMessageView_UGUI>();
        }
    }

    public void OnClickClose()
    {
        Action callBack = arg.onCloseViewCallBack;
        UIManager.CloseUI<PopupMessageView_UGUI>();
        callBack?.Invoke();
    }
}
