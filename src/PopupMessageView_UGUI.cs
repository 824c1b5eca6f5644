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

    public void OnClickConfirm()
    {
        Action callBack = arg.onClickConfirmOKCallBack;
        UIManager.CloseUI<PopupMessageView_UGUI>();
        callBack?.Invoke();
    }

    public void OnClickClose()
    {
        Action callBack = arg.onCloseViewCallBack;
        UIManager.CloseUI<PopupMessageView_UGUI>();
        callBack?.Invoke();
    }
}
