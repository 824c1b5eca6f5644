/*
 * Displays the world map's top bar of coins, gems and energy, and sends its buttons to the shop
 * view with the matching open type. OnUIInit must run first. It shows the sale button only while
 * the sale-shop activity is open, moves the button on screens that are not tall, caches the user
 * and settings models, and subscribes to currency, energy and social-account events. Opening,
 * resuming and a resolved account conflict all rerun InitDate, which raises a save event and
 * redraws coins and gems. The energy text and recovery timer change only when a RefreshEnergyArg
 * arrives, and closing removes every event on the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;

/// <summary>
/// 主地图界面顶部物品展示
/// </summary>
public class MapScreenTopView_UGUI : MonoBehaviour
{
    /// <summary>
    /// 金币
    /// </summary>
    public Text coinTx;
    /// <summary>
    /// 珠宝宝石
    /// </summary>
    public Text jwelTx;
    /// <summary>
    /// 体力
    /// </summary>
    public Text powerTx;
    /// <summary>
    /// 恢复时间
    /// </summary>
    public Text timeTx;

    /// <summary>
    /// 是否用无限大心
    /// </summary>
    public GameObject _unlimitHeart;

    /// <summary>
    /// 日常特惠
    /// </summary>
    public GameObject saleButton;
    /// <summary>
    /// All four shop buttons reuse one argument object. Each button sets _type just before opening
    /// the shop, so the argument carries the type of the last click.
    /// </summary>
    private UIViewArgs.OpenShopViewArg _ShopView;
    IUser _user;
    ISettings _setting;
    int _time = 0;
    int _initTime = 0;
    public void OnUIInit(calmefen.Base.BaseEventArg arg)
    {

        saleButton.SetActive(ModelInstance.Instance.acitivtyConfigService.IsOpenedActivity(ActivityType.SaleShop));

        ForIPhoneX();

        _user = ModelInstance.Instance.user;
        _setting = ModelInstance.Instance.settings;

        _ShopView = new UIViewArgs.OpenShopViewArg();

        // The handlers are attached to this object, and RemoveAllEvent in OnDestroy clears them
        // when the UI closes.
        gameObject.AddEvent<GameDataEventArgs.CurrencyCoinEnergyArg>(RefshInform, false);
        gameObject.AddEvent<GameDataEventArgs.RefreshEnergyArg>(RefreshEnergy, false);
        gameObject.AddEvent<GameDataEventArgs.SocialIDResolvedConflictArg>(OnBindSocialAccountOK, false);
    }

    //绑定社交账号成功，刷新界面
    void OnBindSocialAccountOK(object sender, calmefen.Base.BaseEventArg arg)
    {
        InitDate();
    }

    public void OnUIOpen(calmefen.Base.BaseEventArg arg)
    {
        InitDate();
    }

    public void OnUIHide(calmefen.Base.BaseEventArg arg)
    {
    }

    public void OnUIResume(calmefen.Base.BaseEventArg arg)
    {
        ModelInstance.Instance.audioService.Crossfade(MusicStreamId.WorldMap);
        InitDate();
    }

    public void OnUIClose(calmefen.Base.BaseEventArg arg)
    {
        // OnDestroy is called directly here to drop the event subscriptions; Unity also calls it
        // when the object is destroyed.
        OnDestroy();
    }

    /// <summary>
    /// 增加金币
    /// </summary>
    public void BuyCoin()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);
        _ShopView._type = UIViewArgs.OpenShopViewArg.OpenType.Coin;
        calmefen.UIManager.OpenUI<GameShopView_UGUI>(_ShopView);

    }

    /// <summary>
    /// 增加宝石
    /// </summary>
    public void BuyJewl()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);
        _ShopView._type = UIViewArgs.OpenShopViewArg.OpenType.Gem;
        calmefen.UIManager.OpenUI<GameShopView_UGUI>(_ShopView);

    }

    /// <summary>
    /// 增加体力
    /// </summary>
    public void BuyPower()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);
        _ShopView._type = UIViewArgs.OpenShopViewArg.OpenType.Heart;
        calmefen.UIManager.OpenUI<GameShopView_UGUI>(_ShopView);
    }

    /// <summary>
    /// 点击特惠按钮，时间商店
    /// </summary>
    public void OnClickSaleButton()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);
        _ShopView._type = UIViewArgs.OpenShopViewArg.OpenType.SalSales;
        calmefen.UIManager.OpenUI<GameShopView_UGUI>(_ShopView);
    }

    void RefshInform(object sender, calmefen.Base.BaseEventArg arg)
    {
        RefshDate();
    }

    void InitDate()
    {
        // The save event is raised before the redraw, so every open, resume or resolved account
        // conflict triggers it.
        this.InvokeEvent(new GameDataEventArgs.DateChangeSaveArg());
        RefshDate();
        _time = GlobalUtility.GetCurDateTimeToStamp();
        _initTime = _user.unlimitEnergyTime;
    }

    void RefshDate()
    {
        _initTime = _user.unlimitEnergyTime;
        coinTx.text = _user.coin.ToString();
        jwelTx.text = _user.currency.ToString();
    }

    void RefreshEnergy(object sender, calmefen.Base.BaseEventArg arg)
    {
        GameDataEventArgs.RefreshEnergyArg refreshEnergyArg = arg as GameDataEventArgs.RefreshEnergyArg;

        if (refreshEnergyArg == null)
        {
            return;
        }

        // Unlimited energy takes precedence. The count is blanked, the heart icon is shown and the
        // timer shows the event's time, without checking for a full bar.
        if (_user.unlimitEnergyTime > 0)//如果有无限体力，则显示无限体力
        {
            powerTx.text = string.Empty;
            _unlimitHeart.SetActive(true);

            timeTx.text = GlobalUtility.GetShowTime(refreshEnergyArg.time);
            return;
        }
        else
        {
            _unlimitHeart.SetActive(false);
        }

        // When energy is at or above maxEnergy, the timer shows the localized full text instead of
        // a countdown; otherwise it shows the event's remaining time.
        if (_user.energy >= _setting.maxEnergy)//体力已满
        {
            timeTx.text = calmefen.Base.Localization.GetText("heart_full");
        }
        else
        {
            timeTx.text = GlobalUtility.GetShowTime(refreshEnergyArg.time);
        }
        powerTx.text = _user.energy.ToString();
    }

    void ForIPhoneX()
    {
        // Height over width: a 1080x1920 portrait screen gives about 1.78 and keeps the button's
        // layout position, while 768x1024 gives about 1.33. That is at most 1.4, so the sale
        // button moves to (600, -168).
        var screenRatio = 1.0f * Screen.height / Screen.width;
        if (screenRatio <= 1.4f)
        {
            saleButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(600.0f, -168f, 0.0f);
        }
    }

    void OnDestroy()
    {
        gameObject.RemoveAllEvent();
    }

    void Update()
    {
    }

    /// <summary>
    /// 获取心的坐标
    /// </summary>
    /// <returns>The heart position.</returns>
    public Vector3 GetHeartPosition()
    {
        // Gives the world-space position of the heart object's transform, not its anchored UI
        // position.
        return heart.transform.position;
    }

    //体力图标
    public GameObject heart;
}
