/*
 * Shows a sign-out notice dialog. Init always shows the googlePlay image and hides the gameCenter
 * one, whatever the platform. Both the close path and the button path play a sound and then go
 * through the same deferred small-view close animation. SmallViewClose is the step that actually
 * asks UIManager to remove the view.
 */
using UnityEngine;
using calmefen.Base;
using calmefen;
using Alsanor.Hex4;
using Alsanor.Hex4.Models;
using Alsanor.Hex4.Contexts;
using DG.Tweening;
using UnityEngine.UI;
using GeneralExtensions;

public class Logout_UGUI : MonoBehaviour
{
    public Text content_txt;
    public Text btn_txt;
    public Image googlePlay;
    public Image gameCenter;
    // Use this for initialization
    public void OnUIInit(BaseEventArg arg)
    {
        googlePlay.gameObject.SetActive(true);
        gameCenter.gameObject.SetActive(false);
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnCloseView();
    }

    public void OnCloseView()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        CloseUI();
    }

    public void CloseUI()
    {
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        });
    }
    public void SmallViewClose()
    {
        UIManager.CloseUI<Logout_UGUI>();
    }

    /// <summary>
    /// Apart from the sound it plays, this does the same as OnCloseView and just closes the dialog.
    /// </summary>
    public void OnClickBtn()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        CloseUI();
    }

}
