/*
 * Shows a "not enough coin, ruby or heart" prompt and offers to send the player to the shop.
 * OnUIOpen passes the OpenNotEnoughViewArg to ShowInit, which stores it, fills in the localized
 * texts and shows the matching icon. If the game HUD is open, ShowInit also raises a pause event,
 * and OnUIClose raises the matching resume event. ClickOKBt reads the stored argument. It either
 * refreshes a shop that is already open or opens the shop on the right tab, then plays the close
 * animation. SmallViewClose is what removes the view through UIManager.
 */
using UnityEngine;
using calmefen.Base;
using calmefen;
using Alsanor.Hex4;
using Alsanor.Hex4.Models;
using Alsanor.Hex4.Contexts;
using DG.Tweening;
using UnityEngine.UI;
using UIViewArgs;
using GeneralExtensions;
using GamingEventArgs;

public class NotEnoughView_UGUI : MonoBehaviour
{
    public RichText richTextContent;
    public Text title;
    public Text get;
    public Text cancel;

    public GameObject coin_icon;
    public GameObject ruby_icon;
    public GameObject heart_icon;

    private OpenNotEnoughViewArg notEnoughArg;
    private bool _isInLevel = false;


    public void OnUIInit(BaseEventArg arg)
    {

    }

    /// <summary>
    /// A popup request is handled by closing this prompt, through the same path as the close
    /// button.
    /// </summary>
    public void WillUIPopup(BaseEventArg arg)
    {
        ClickCloseBt();
    }

    private void ShowInit(OpenNotEnoughViewArg arg)
    {
        // The argument is kept so ClickOKBt can decide later which shop tab to show. A view opened
        // without an OpenNotEnoughViewArg leaves this null.
        notEnoughArg = arg;
        ModelInstance.Instance.audioService.Play(AudioId.OperationFailed, 0.26f, true);
        get.text = calmefen.Base.Localization.GetText("TipsGet", string.Empty);
        cancel.text = calmefen.Base.Localization.GetText("TipsCancel", string.Empty);

        // All three icons are hidden first, so only the icon for the current type is visible, even
        // when the view is reused. An unknown type shows no icon and leaves richTextContent
        // unchanged.
        coin_icon.SetActive(false);
        ruby_icon.SetActive(false);
        heart_icon.SetActive(false);

        title.text = calmefen.Base.Localization.GetText("title_tips", string.Empty);
        switch (arg.notEnoughType)
        {
            case OpenNotEnoughViewArg.NotEnoughType.coin:
                richTextContent.text = calmefen.Base.Localization.GetText("not_enough_coin", string.Empty);                
                coin_icon.SetActive(true);
                break;
            case OpenNotEnoughViewArg.NotEnoughType.ruby:
                richTextContent.text = calmefen.Base.Localization.GetText("not_enough_ruby", string.Empty);
                ruby_icon.SetActive(true);
                break;
            case OpenNotEnoughViewArg.NotEnoughType.heart:
                richTextContent.text = calmefen.Base.Localization.GetText("not_enough_heart", string.Empty);
                heart_icon.SetActive(true);
                break;
            default:
                break;

        }

        // The game is paused only while the in-level HUD exists. OnUIClose checks the same
        // condition before resuming, so the pause and resume events stay paired.
        GameHudView_UGUI view = UIManager.GetUIComponent<GameHudView_UGUI>();
        if (view != null)
        {
            this.InvokeEvent(new GamePauseArg());
        }
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        // The as cast gives null for any other argument type. ShowInit then fails when it reads
        // notEnoughType.
        ShowInit(arg as OpenNotEnoughViewArg);

    }

    public void OnUIHide(BaseEventArg arg)
    {

    }

    public void OnUIResume(BaseEventArg arg)
    {

    }

    public void OnUIClose(BaseEventArg arg)
    {
        GameHudView_UGUI view = UIManager.GetUIComponent<GameHudView_UGUI>();
        if (view != null)
        {
            this.InvokeEvent(new GamePauseResumeGoOnArg());
        }
    }

    public void ClickCloseBt()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        // Only the animation starts here. The view itself is removed later through SmallViewClose.
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        });

    }

    public void SmallViewClose()
    {
        UIManager.CloseUI<NotEnoughView_UGUI>();
    }

    public void ClickOKBt()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            OpenShopViewArg param = new OpenShopViewArg();            
            param._isInLevel = _isInLevel;
            // Each of the three branches works the same way. If the shop view is already open, it
            // is not opened again. Instead a refresh event for the matching tab is queued with a
            // 0.5 delay argument. Otherwise the shop opens on the Coin, Gem or Heart tab.
            if (notEnoughArg.notEnoughType == OpenNotEnoughViewArg.NotEnoughType.coin)
            {
                if (UIManager.GetUIComponent<GameShopView_UGUI>() != null)
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        this.InvokeEvent(new RefeshGameShopViewArg() { shopType = RefeshGameShopViewArg.ShopType.coin });
                    },0.5f);
                }
                else
                {
                    param._type = OpenShopViewArg.OpenType.Coin;
                    UIManager.OpenUI<GameShopView_UGUI>(param);
                }
            }
            else if (notEnoughArg.notEnoughType == OpenNotEnoughViewArg.NotEnoughType.ruby)
            {
                if (UIManager.GetUIComponent<GameShopView_UGUI>() != null)
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        this.InvokeEvent(new RefeshGameShopViewArg() { shopType = RefeshGameShopViewArg.ShopType.ruby });
                    }, 0.5f);
                }
                else
                {
                    param._type = OpenShopViewArg.OpenType.Gem;
                    UIManager.OpenUI<GameShopView_UGUI>(param);
                }
            }
            else if (notEnoughArg.notEnoughType == OpenNotEnoughViewArg.NotEnoughType.heart)
            {
                if (UIManager.GetUIComponent<GameShopView_UGUI>() != null)
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        this.InvokeEvent(new RefeshGameShopViewArg() { shopType = RefeshGameShopViewArg.ShopType.heart });
                    }, 0.5f);
                }
                else
                {
                    param._type = OpenShopViewArg.OpenType.Heart;
                    UIManager.OpenUI<GameShopView_UGUI>(param);
                }
            }

            // The prompt starts closing whichever branch ran, including when the type matched none
            // of them.
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        });
        
    }

    private void OnDestroy()
    {
        // This drops every event handler attached to this GameObject, so none outlives the
        // destroyed view.
        this.gameObject.RemoveAllEvent();
    }

}
