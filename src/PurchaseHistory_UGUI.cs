/*
 * Shows how much ruby and coin the user bought and how much they received for free. The four
 * counts are read from ModelInstance.Instance.user once at init, so they are not updated while the
 * dialog stays open. The OK and close buttons differ only in the sound they play, and both go
 * through the deferred close animation. SmallViewClose is what removes the view through UIManager.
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

public class PurchaseHistory_UGUI : MonoBehaviour
{
    public Text title_txt;
    public Text ruby_buy_txt;
    public Text ruby_free_txt;
    public Text ruby_buy_count;
    public Text ruby_free_count;
    public Text coin_buy_txt;
    public Text coin_free_txt;
    public Text coin_buy_count;
    public Text coin_free_count;
    // Use this for initialization
    public void OnUIInit(BaseEventArg arg)
    {
        // Ruby counts come from the currency fields, while coin counts come from the coin fields.
        // Only the number texts are set here; the label texts are not changed.
        ruby_buy_count.text = ModelInstance.Instance.user.currencyBuy.ToString();
        ruby_free_count.text = ModelInstance.Instance.user.currencyFree.ToString();

        coin_buy_count.text = ModelInstance.Instance.user.coinBuy.ToString();
        coin_free_count.text = ModelInstance.Instance.user.coinFree.ToString();
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnCloseView();
    }

    public void OnOkClick()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        CloseUI();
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
        UIManager.CloseUI<PurchaseHistory_UGUI>();
    }
}
