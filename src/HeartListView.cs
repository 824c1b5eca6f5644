/*
 * Builds the heart shop list and routes each tap by reward type. Start copies the Heart entries of
 * the shop config into _List once and adds one HeartItem row per entry. SetDate gives ordinary
 * entries a gem price, ad entries a watch-ad label plus an AdBtnController on the row's buy
 * button, and friend entries a request-heart label. BuyClick then opens the friend view, the
 * not-enough view, or the shop's confirm or energy-full popup.
 */
using UnityEngine;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using System.Collections.Generic;
using System.Linq;

public class HeartListView : MonoBehaviour
{
    public calmefen.ListView ListView;
    private List<IshopItem> _List = new List<IshopItem>() ; 

    private IshopItem _itemInfo;  //指向购买物品的信息
    ShopType _shopType = ShopType.Heart;
    public GameShopView_UGUI shopView;
    // Use this for initialization
    void Start()
    {

        _List.AddRange(ModelInstance.Instance.shopConfig.GetShopList(ShopType.Heart)) ;
        if (_List.IsNullOrEmpty())
        {
            calmefen.Log.Error("体力配置为空........");
            return;
        }
        for (int i = 0; i < _List.Count; i++)
        {
            ListView.AddItem(CreateItem(ListView.Count));
        }
    }
    void RefshItems(int index, GameObject item)
    {
        SetDate(item.GetComponent<HeartItem>(), index);
    }
    GameObject CreateItem(int index)
    {
        GameObject item = ListView.PopItemFromCacheOrCreateFromModel();
        HeartItem heartItem = item.GetComponent<HeartItem>();
        SetDate(heartItem, index);
        return item;
    }
    void SetDate(HeartItem item_, int indx_)
    {
        IshopItem data = _List[indx_];
        Sprite sp = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + data.item_icon);
        string des = Localization.GetTextFormat(data.name, data.camount);
        string info = Localization.GetTextFormat(data.infor);
    
        // Any reward type other than friend and ad hearts is treated as a gem purchase and shows
        // the gem icon.
        if(data.reward_type != RewardConfig.RewardType.FriendHeart && data.reward_type != RewardConfig.RewardType.ADHeart)
        {
            item_.InitDate(indx_, BuyClick, sp, data.cost.ToString(), des, info, true);
        }
        else if(data.reward_type == RewardConfig.RewardType.ADHeart)
        {
            string tipstxt = Localization.GetTextFormat("ad_watch_in_shop");
            item_.InitDate(indx_, BuyClick, sp, tipstxt, des, info, false);

            //做广告按钮的特殊化处理
            AdBtnController adBtnController = new AdBtnController(item_.buyBtn, AdBtnController.AD_ID_TYPE.SHOP_HEART);
            // Ad rows get a controller, so their taps reach it in HeartItem.BuyGoods and not this
            // BuyClick.
            item_.setAdBtnController(adBtnController);
        }
        else
        {
            string tipstxt = Localization.GetTextFormat("request_heart_button");
            item_.InitDate(indx_, BuyClick, sp, tipstxt, des, info, false);
        }
    }
    //购买
    private void BuyClick(int index)
    {
        // Branches are tried in order. Friend hearts come first, then ad hearts, which only log
        // here. A gem check comes before the energy checks, so a user short of gems sees the
        // not-enough view even at full energy.
        if (_List.Count > index)
        {
            _itemInfo = _List[index];

            //选择支付方式
            IUser userData = ModelInstance.Instance.user;
            ISettings settingsData = ModelInstance.Instance.settings;
            //获取更多体力
            if (_itemInfo.reward_type == RewardConfig.RewardType.FriendHeart)
            {
                calmefen.UIManager.OpenUI<FriendView_UGUI>();
            }
            else if (_itemInfo.reward_type == RewardConfig.RewardType.ADHeart)
            {
                //播放广告
                Debug.Log("播放看广告领体力");
            }
            else if (userData.currency < _itemInfo.cost)
            {
                //钻石不足
                calmefen.UIManager.OpenUI<NotEnoughView_UGUI>(new UIViewArgs.OpenNotEnoughViewArg() { notEnoughType = UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.ruby });
            }

            else if (_itemInfo.reward_type == RewardConfig.RewardType.AddEnergyLimit)
            {
                // Energy-limit items are confirmed without the full-energy check that ordinary
                // heart packs get.
                shopView.ShowBuyGoodsConfirmView("shop_buyinfiniteheart_popup", _itemInfo);
            }
            else if (userData.energy < settingsData.maxEnergy)
            {
                shopView.ShowBuyGoodsConfirmView("buy_tips_desc", _itemInfo);
            }
            else
            {
                //满体力了, 要换提示
                calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg() { viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.EnergyFull, content = "heart_max_tips" });
            }
             
        }
    }
}
