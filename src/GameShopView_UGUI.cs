/*
 * Runs the shop screen, which has four tabs (0 sales, 1 gems, 2 coins, 3 hearts). OnUIInit caches
 * the user and settings models and subscribes handlers on this GameObject for currency, purchase
 * errors, energy and tab refresh. OnUIOpen and OnUIResume read the requested tab from the open
 * argument, and ShowHidList swaps the visible list, the Spine background and shelf prefabs, and
 * the "add" buttons. Coin and gem purchases go through a confirm popup and then a flying icon
 * before the ShopBuyGoodsStartArg event is raised, while real-money items raise it at once.
 * Closing runs a timed cloud animation chain before the UI closes and every event on the
 * GameObject is removed.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;
using Spine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using Stores;



/// <summary>
///  商店页面 脚本
/// </summary>
public class GameShopView_UGUI : MonoBehaviour
{
    /// <summary>
	/// 上部背景  spine挂节点 
	/// </summary>
	public GameObject spine_background_parent;
    /// <summary>
    /// 记录上一次上部背景   spine挂节点
    /// </summary>
    GameObject last_spine_background = null;
    /// <summary>
    /// 下部商店  树挂节点
    /// </summary>
    public GameObject spine_shop_parent;
    /// <summary>
	/// 记录上一次的下层商店   spine挂节点 
	/// </summary>
	GameObject last_spine_shop = null;

    public SkeletonGraphic spine_kikirara;

    /// <summary>
    /// 几大 商品列表
    /// </summary>
    public SalesListView salesList;
    public GemListView gemList;
    public CoinListView coinList;
    public HeartListView heartList;
    /// <summary>
    /// 上层显示的物资
    /// </summary>
    public Text coinNum;
    public Text gemNum;
    public Text heartNum;

    public GameObject coinAddBt;
    public GameObject rubyAddBt;
    public GameObject heartAddBt;

    public Text time;

    public GameObject _unlimitHeart;

    public GameObject content;
    public GameObject head;
    public GameObject kikilalaSpine;
    public GameObject closeButton;
    public GameObject tsfText;
    public GameObject zjfText;

    public GameObject gmBtn;

    public SkeletonGraphic cloudSpine;

    public GameObject panelFlyAnimation; //飞道具的父节点

    /// <summary>
    /// Set in OnUIInit. ShowInit and RefreshEnergy read members of these, so OnUIInit has to run
    /// before an open, resume or energy refresh reaches them.
    /// </summary>
    IUser _user = null;
    ISettings _setting = null;
    int _time = 0;
    int _initTime = 0;
    /// <summary>
    /// Tab index last passed to ShowHidList, or -1 before any tab is chosen. showTextLink reads it
    /// to decide whether the two legal-text links are shown.
    /// </summary>
    int _curIdx = -1;

    #region UI Event
    public void OnUIInit(BaseEventArg arg)
    {
        gmBtn.SetActive(false);

        // Asks for a product refresh only when the IAP service has no local product data yet.
        // Nothing here waits for the refresh to finish.
        if (Kikilala.IAPService.Instance.GetAllLocalProductData().Count <= 0)
        {
            Kikilala.IAPService.Instance.RefreshProducts();
        }

        // Content is hidden and then shown again after a 0.7 delay. At that moment the cloud Spine
        // is frozen, and it is unfrozen 0.4 later.
        content.SetActive(false);
        Loom.QueueOnMainThread(delegate
        {
            content.SetActive(true);
            cloudSpine.freeze = true;

            Loom.QueueOnMainThread(delegate
            {
                cloudSpine.freeze = false;
            }, 0.4f);

        }, 0.7f);


        _user = ModelInstance.Instance.user;
        _setting = ModelInstance.Instance.settings;
        // Every handler is registered against this gameObject, so RemoveAllEvent(gameObject) in
        // CloseBt, LargeViewClose and OnDestroy drops them all together.
        EventManagerExtensionsClass.AddEvent<GameDataEventArgs.CurrencyCoinEnergyArg>(gameObject, SetCurrencyNum);

        EventManagerExtensionsClass.AddEvent<GameDataEventArgs.ShopGoodsPurchaseInProgressArg>(this.gameObject, OnGemPurchaseInProgress);
        EventManagerExtensionsClass.AddEvent<GameDataEventArgs.ShopGoodsPurchaseFailArg>(this.gameObject, OnGemPurchaseFail);
        EventManagerExtensionsClass.AddEvent<GameDataEventArgs.ShopGoodsReceiptErrorArg>(this.gameObject, OnGemReceiptError);
        EventManagerExtensionsClass.AddEvent<GameDataEventArgs.ShopGoodsReceiptInvalidArg>(this.gameObject, OnGemReceiptInvalid);
        EventManagerExtensionsClass.AddEvent<GameDataEventArgs.ShopGoodsTransactionInvalidArg>(this.gameObject, OnGemTransactionInvalid);

        EventManagerExtensionsClass.AddEvent<GameDataEventArgs.RefreshEnergyArg>(this.gameObject, RefreshEnergy);

        EventManagerExtensionsClass.AddEvent<UIViewArgs.RefeshGameShopViewArg>(this.gameObject, RefeshShopViewCallBack);
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        // Another popup opening triggers the same animated close as the close button.
        CloseBt();
    }

    private void RefeshShopViewCallBack(object sender, BaseEventArg arg)
    {
        var args = arg as UIViewArgs.RefeshGameShopViewArg;
        // The shopType value is used as a tab index. Only 0 to 3 select a list; any other value
        // hides all four.
        ShowHidList((int)args.shopType);
    }

    public void OnGemGM()
    {
    }

    private void OnGemPurchaseInProgress(object sender, BaseEventArg arg)
    {
        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            content = calmefen.Base.Localization.GetTextFormat("purchase_in_progress")
        });
    }

    private void OnGemPurchaseFail(object sender, BaseEventArg arg)
    {
        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            content = calmefen.Base.Localization.GetTextFormat("purchase_fail")
        });
    }
    /// <summary>
    /// This handler and the two below all show the same "receipt_error" text, with the transaction
    /// ID as its format argument.
    /// </summary>
    private void OnGemReceiptError(object sender, BaseEventArg arg)
    {
        var eventArgs = arg as GameDataEventArgs.ShopGoodsReceiptErrorArg;

        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            content = calmefen.Base.Localization.GetTextFormat("receipt_error", eventArgs.transactionID)
        });
    }
    private void OnGemReceiptInvalid(object sender, BaseEventArg arg)
    {
        var eventArgs = arg as GameDataEventArgs.ShopGoodsReceiptInvalidArg;

        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            content = calmefen.Base.Localization.GetTextFormat("receipt_error", eventArgs.transactionID)
        });
    }
    private void OnGemTransactionInvalid(object sender, BaseEventArg arg)
    {
        var eventArgs = arg as GameDataEventArgs.ShopGoodsTransactionInvalidArg;

        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            content = calmefen.Base.Localization.GetTextFormat("receipt_error", eventArgs.transactionID)
        });
    }
    public void OnUIOpen(BaseEventArg arg)
    {
        ForIPhoneX();
        ShowInit(arg);
        // Seeds the heart timer. Remaining time is perEnergyRecoveryTime minus the time since
        // upperEnergyRecoveryTime, for example 300 - (1000 - 880) = 180. RefreshEnergy was
        // subscribed to this event type in OnUIInit.
        EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.RefreshEnergyArg()
        {
            time = ModelInstance.Instance.settings.perEnergyRecoveryTime - (GlobalUtility.GetCurDateTimeToStamp() - ModelInstance.Instance.user.upperEnergyRecoveryTime),
        });
    }
    public void OnUIHide(BaseEventArg arg)
    {

    }
    public void OnUIResume(BaseEventArg arg)
    {
        ShowInit(arg);
    }
    public void OnUIClose(BaseEventArg arg)
    {

    }
    #endregion /UI Event

    private void SetCurrencyNum(object sender, BaseEventArg arg)
    {
        // Only the coin and gem counters are written here. The heart counter is set by
        // RefreshEnergy.
        var user = ModelInstance.Instance.user;
        coinNum.text = user.coin.ToString();
        gemNum.text = user.currency.ToString();
    }

    /// <summary>
    /// Switches the visible tab and rebuilds its Spine decoration. It also runs on every open,
    /// resume and refresh event, so it must tolerate being called for the tab that is already
    /// shown.
    /// </summary>
    public void ShowHidList(int index_ = -1)
    {
        SetCurrencyNum(null, null);

        _curIdx = index_;
        salesList.gameObject.SetActive(index_ == 0);
        gemList.gameObject.SetActive(index_ == 1);
        coinList.gameObject.SetActive(index_ == 2);
        heartList.gameObject.SetActive(index_ == 3);

        showTextLink();

        //spine配置表
        string background = string.Empty;
        string spine_shop = string.Empty;
        string spine_shelf = string.Empty;
        // For each tab this picks the two prefab names and hides the add button for the currency
        // that tab sells. For example, tab 2 hides coinAddBt and shows the ruby and heart buttons.
        switch (index_)
        {
            case 0:
                background = "sale_shop";
                spine_shop = "sale_shop_background";
                spine_shelf = "sale_shop";
                this.rubyAddBt.SetActive(true);
                this.coinAddBt.SetActive(true);
                this.heartAddBt.SetActive(true);
                break;
            case 1:
                background = "ruby_shop";
                spine_shop = "ruby_shop_background";
                spine_shelf = "ruby_shop";
                this.rubyAddBt.SetActive(false);
                this.coinAddBt.SetActive(true);
                this.heartAddBt.SetActive(true);
                break;
            case 2:
                background = "coin_shop";
                spine_shop = "coin_shop_background";
                spine_shelf = "coin_shop";
                this.coinAddBt.SetActive(false);
                this.rubyAddBt.SetActive(true);
                this.heartAddBt.SetActive(true);
                break;
            case 3:
                background = "heart_shop";
                spine_shop = "heart_shop_background";
                spine_shelf = "heart_shop";
                this.heartAddBt.SetActive(false);
                this.coinAddBt.SetActive(true);
                this.rubyAddBt.SetActive(true);
                break;
            default: break;
        }

        // The previous instances are destroyed first, so only one background and one shelf exist
        // under their parents. Without this step, every tab switch would stack another copy.
        if (last_spine_background != null)
        {
            Destroy(last_spine_background);
            last_spine_background = null;
        }

        if (last_spine_shop != null)
        {
            Destroy(last_spine_shop);
            last_spine_shop = null;
        }

        string unityPath = "Kikirara/Shop/";

        // The "_background" prefab named by spine_shop goes under the background parent, and the
        // spine_shelf prefab goes under the shop parent.
        GameObject prefab = ResourcesEx.LoadResourcesOrLocal(unityPath + spine_shop) as GameObject;
        last_spine_background = UnityEngine.GameObject.Instantiate(prefab) as GameObject;
        last_spine_background.transform.SetParent(spine_background_parent.transform);
        // SetParent(parent) keeps the world transform by default, so the local position and scale
        // are reset to place the prefab exactly on its anchor.
        last_spine_background.transform.localPosition = Vector3.zero;
        last_spine_background.transform.localScale = Vector3.one;

        GameObject prefab2 = ResourcesEx.LoadResourcesOrLocal(unityPath + spine_shelf) as GameObject;
        last_spine_shop = UnityEngine.GameObject.Instantiate(prefab2) as GameObject;
        last_spine_shop.transform.SetParent(spine_shop_parent.transform);
        last_spine_shop.transform.localPosition = Vector3.zero;
        last_spine_shop.transform.localScale = Vector3.one;

        GlobalGameFunction.PlaySpineAnimationSafe(spine_kikirara, "shop_kikilala", true);
    }

    private void showTextLink() {
        SystemLanguage curLan = calmefen.Localization.GetCurrentLanguage();
        // The links appear only on the gem tab (1), and only when the current language is
        // Japanese. Every other case hides both.
        if ((_curIdx == 1) && (curLan == SystemLanguage.Japanese)) {
            tsfText.SetActive(true);
            zjfText.SetActive(true);
        }
        else {
            tsfText.SetActive(false);
            zjfText.SetActive(false);
        }
    }
    #region OnClick

    public void OpenSalesList()
    {
        ShowHidList(0);
    }
    public void OpenGemList()
    {
        // The page-turn sound plays for the gem, coin and heart tabs, but not for OpenSalesList.
        ModelInstance.Instance.audioService.Play(AudioId.PageTurning, 0.26f);
        ShowHidList(1);
    }
    public void OpenCoinList()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PageTurning, 0.26f);
        ShowHidList(2);
    }
    public void OpenHeartList()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PageTurning, 0.26f);
        ShowHidList(3);
    }

    public void ShowBuyGoodsConfirmView(string contentKey, IshopItem item)
    {
        // Becomes the second format argument of contentKey: an icon file name for gems or coins,
        // or a currency sign. For RMB it goes unused, because RMB skips the popup.
        string costType = string.Empty;
        switch (item.cost_type)
        {
            case CostType.Gem:
                costType = "RubyIcon.png";
                break;
            case CostType.Coin:
                costType = "CoinIcon.png";
                break;
            case CostType.RMB:
                costType = "¥";
                break;
            default:
                break;
        }

        if (item.cost_type == CostType.RMB)
        {
            // Real-money items start the purchase flow right away, with no popup and no flying
            // icon.
            EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.ShopBuyGoodsStartArg() { shopItemInfo = item });
        }
        else
        {
            UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
            {
                viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.BuyGoods,
                content = calmefen.Base.Localization.GetTextFormat(contentKey, item.cost, costType),
                propsIconName = item.item_icon,

                propsValue = calmefen.Base.Localization.GetTextFormat(item.name, item.camount),
                onClickConfirmOKCallBack = delegate
                () {
                    // The flight starts at the popup's confirm button, so the icon seems to leave
                    // from where the player tapped.
                    var popupButtonPosition = UIManager.GetUIComponent<PopupMessageView_UGUI>().GetComfirmButton().transform.position;
                    // The purchase event fires only after the item reaches its counter (at once
                    // for a type with no counter). The counters therefore show the old values
                    // until the flight ends and the purchase is handled.
                    UIManager.GetUIComponent<GameShopView_UGUI>().PlayGetPropsFlyAnimation(item.reward_type, delegate
                    {
                        EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.ShopBuyGoodsStartArg() { shopItemInfo = item });
                    }, popupButtonPosition);
                },
                onCloseViewCallBack = delegate
                {
                    // When the popup closes, a failed ShopBuyGoodsEndArg is sent, but only if
                    // something has registered for that event.
                    if (EventManager.HasEventID<GameDataEventArgs.ShopBuyGoodsEndArg>())
                    {
                        EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.ShopBuyGoodsEndArg()
                        {
                            succeeded = false,
                        });
                    }
                },
            });
        }
    }

    /// <summary>
    /// 因NGUI关闭按钮 就给一个UGUI关闭 页面
    /// </summary>
    public void CloseBt()
    {
        // This is a timed chain. The cloud animation starts; 0.7 later the content is hidden and
        // the cloud frozen; 0.4 later it is unfrozen; 0.7 later the UI closes and events are
        // removed. That is 1.8 in total, and the handlers stay live throughout.
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f);
        GlobalGameFunction.PlaySpineAnimationSafe(cloudSpine,"animation",false);

        Loom.QueueOnMainThread(delegate
        {
            content.SetActive(false);
            cloudSpine.freeze = true;
			Loom.QueueOnMainThread(delegate
			{
				cloudSpine.freeze = false;
				Loom.QueueOnMainThread(delegate
				{
					UIManager.CloseUI<GameShopView_UGUI>();
					EventManagerExtensionsClass.RemoveAllEvent(gameObject);
				}, 0.7f);
			}, 0.4f);
		}, 0.7f);
	}

    //新增的，用来强制离开，因为刚才那个关闭包含了 关闭的动画，这个不需要动画
    public void LargeViewClose()
    {
        // Runs the same teardown as the end of CloseBt, but at once, without the cloud animation
        // or the delays.
        UIManager.CloseUI<GameShopView_UGUI>();
        EventManagerExtensionsClass.RemoveAllEvent(gameObject);
    }

    /// <summary>
    /// Picks the sprite and target counter from the reward type. Coin goes to coinNum, Diamond to
    /// gemNum, and both Energy and AddEnergyLimit go to heartNum.
    /// </summary>
    public void PlayGetPropsFlyAnimation(RewardConfig.RewardType type, System.Action onFlyEndCallBack, Vector3 flyStartWorldPosition)
    {
        string path = string.Empty;
        Text flyEndTarget = null;
        switch (type)
        {
            case RewardConfig.RewardType.Coin:
                path = "coin_HD";
                flyEndTarget = this.coinNum;
                break;
            case RewardConfig.RewardType.Diamond:
                path = "ruby_HD";
                flyEndTarget = this.gemNum;
                break;
            case RewardConfig.RewardType.AddEnergyLimit:
            case RewardConfig.RewardType.Energy:
                path = "heart_HD";
                flyEndTarget = this.heartNum;
                break;
            default:
                Log.Error("PlayGetPropsFlyAnimation error: unsupport type=" + type);
                // No counter to fly to: the caller's callback runs at once, so the purchase goes on.
                if (onFlyEndCallBack != null)
                {
                    onFlyEndCallBack();
                }
                return;
        }
        // A temporary Image is parented beside panelFlyAnimation and placed at the world start
        // position before the flight event takes it over.
        GameObject newFlyItem = new GameObject("FlyItemTmp");
        var flyImage = newFlyItem.AddComponent<Image>();
        flyImage.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + path);
        UnityHelper.ChangeParentLocalPosition(newFlyItem, panelFlyAnimation.transform.parent.gameObject);
        newFlyItem.transform.position = flyStartWorldPosition;

        UIEventArgs.PlayItemFlyAnimation eventArg = new UIEventArgs.PlayItemFlyAnimation();
        eventArg.sourceTarget = newFlyItem;
        eventArg.destinationTarget = flyEndTarget.gameObject;
        eventArg.audioIDWhenFlyEnd = AudioId.GetShopProps;
        // On arrival, the caller's callback runs first and then the temporary object is destroyed.
        // In the buy flow, that callback is what raises the purchase event.
        eventArg.onFlyEndCallBack = delegate
        {
            if (onFlyEndCallBack != null)
            {
                onFlyEndCallBack();
            }
            Destroy(newFlyItem.gameObject);
        };

        //播放动画
        EventManagerExtensionsClass.InvokeEvent(this.panelFlyAnimation, eventArg);
    }
    #endregion /OnClick

    private void ShowInit(BaseEventArg arg)
    {
        // A date-change save event is raised before the tab is shown and the timestamps are taken.
        EventManagerExtensionsClass.InvokeEvent(this.gameObject, new GameDataEventArgs.DateChangeSaveArg());

        // This is a direct cast, so both OnUIOpen and OnUIResume must pass an OpenShopViewArg, or
        // an InvalidCastException is thrown.
        UIViewArgs.OpenShopViewArg args = (UIViewArgs.OpenShopViewArg)arg;

        ShowHidList((int)args._type);
        _time = GlobalUtility.GetCurDateTimeToStamp();
        _initTime = _user.unlimitEnergyTime;
    }

    private void ForIPhoneX() {
        // This is integer division, so a tall screen such as 2436/1125 gives 2 and gets the tall
        // layout, while 1920/1080 gives 1 and is left unchanged.
        if (Screen.height / Screen.width >= 2) {
            RectTransform origialRect = content.GetComponent<RectTransform>();
            origialRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1125);
            origialRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 2436);

            kikilalaSpine.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, 920.0f, 0.0f);
            closeButton.GetComponent<RectTransform>().localPosition = new Vector3(466.0f, 990.0f, 0.0f);
            head.GetComponent<RectTransform>().localPosition = new Vector3(0.0f,-1000.0f,0.0f);
            tsfText.GetComponent<calmefen.DockArea>().margin = new Vector3(-250.0f, 42.0f, 0.0f);
            zjfText.GetComponent<calmefen.DockArea>().margin = new Vector3(230.0f, 42.0f, 0.0f);
        }

        // This uses a float ratio, so 2048/1536 ≈ 1.33 stretches both Spine parents 1.2 times
        // horizontally and moves the close button. It cannot overlap the tall case above.
        if ((float)Screen.height / (float)Screen.width <= 1.4) {
            this.spine_background_parent.transform.localScale = new Vector3(1.2f, 1.0f, 1.0f);
            this.spine_shop_parent.transform.localScale = new Vector3(1.2f, 1.0f, 1.0f);
            closeButton.GetComponent<RectTransform>().localPosition = new Vector3(596.0f, 859.0f, 0.0f);
        }
    }

    private void RefreshEnergy(object sender, BaseEventArg arg)
    {
        var args = arg as GameDataEventArgs.RefreshEnergyArg;

        // Unlimited energy clears the heart count, shows the unlimited icon, and shows the
        // countdown from args.time.
        if (_user.unlimitEnergyTime > 0)
        {
            heartNum.text = string.Empty;
            _unlimitHeart.SetActive(true);
            time.text = GlobalUtility.GetShowTime(args.time);
        }
        else
        {
            _unlimitHeart.SetActive(false);
            // At or above maxEnergy, the count is shown with the "heart_full" text instead of a
            // countdown. Below it, the recovery countdown is shown.
            if (_user.energy >= _setting.maxEnergy)
            {
                heartNum.text = _user.energy.ToString();
                time.text = calmefen.Base.Localization.GetText("heart_full");
            }
            else
            {
                heartNum.text = _user.energy.ToString();
                time.text = GlobalUtility.GetShowTime(args.time);
            }
        }
    }

    public void JumpToTSF() {
        // Both links open an external page in the system browser through Application.OpenURL.
        // Their text objects are visible only under the showTextLink conditions.
        Application.OpenURL("http://legal-notice.example/cp_page.php?cp_site_id=19&auth=YOUR_TSF_AUTH_KEY");
    }

    public void JumpTOZJF() {
        Application.OpenURL("http://legal-notice.example/cp_page.php?cp_site_id=19&auth=YOUR_ZJF_AUTH_KEY");
    }
    private void OnDestroy()
    {
        // Removes the handlers again if the object is destroyed without going through CloseBt or
        // LargeViewClose.
        EventManagerExtensionsClass.RemoveAllEvent(this.gameObject);
    }
}
