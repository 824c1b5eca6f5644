/*
 * Builds the coin shop list from the Coin entries of the shop config and handles buying them.
 * Start adds one CoinItem row per entry, and SetDate binds each row to the entry at the same index
 * with BuyClick as its callback. BuyClick looks the index up again and opens the not-enough view
 * when the user's currency is below the cost, or otherwise the shop's confirm view.
 */
using UnityEngine;
using calmefen;
using calmefen.Base;
using UnityEngine.UI;
using Alsanor.Hex4;
using System.Collections.Generic;
public class CoinListView : MonoBehaviour
{

    public calmefen.ListView ListView;
    public GameShopView_UGUI shopView;
    private IshopItem _itemInfo;  //指向购买物品的信息
    ShopType _shopType = ShopType.Coin;
    // Use this for initialization
    void Start()
    {
        List<IshopItem> _List = ModelInstance.Instance.shopConfig.GetShopList(_shopType);
        if (_List == null)
        {
            calmefen.Log.Error("金币列表为空........");
            return;
        }
        for (int i = 0; i < _List.Count; i++)
        {
            // ListView.Count is read before the add, so rows get indices 0, 1, 2 and so on,
            // matching list positions.
            ListView.AddItem(CreateItem(ListView.Count));
        }
    }
    void RefshItems(int index, GameObject item)
    {
        SetDate(item.GetComponent<CoinItem>(), index);
    }
    GameObject CreateItem(int index)
    {
        GameObject item = ListView.PopItemFromCacheOrCreateFromModel();
        CoinItem coinItem = item.GetComponent<CoinItem>();
        SetDate(coinItem, index);
        return item;
    }
    void SetDate(CoinItem item_, int indx_)
    {
        List<IshopItem> _List = ModelInstance.Instance.shopConfig.GetShopList(_shopType);
        IshopItem data = _List[indx_];
        Sprite sp = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + data.item_icon);
        string des = Localization.GetTextFormat(data.name, data.camount);
        string info = Localization.GetTextFormat(data.infor);
        item_.InitDate(indx_, BuyClick, sp, data.cost, des, info);
    }
    //购买
    private void BuyClick(int index_)
    {
        List<IshopItem> _List = ModelInstance.Instance.shopConfig.GetShopList(_shopType);
        if (_List.Count > index_)
        {
            _itemInfo = _List[index_];
            //选择支付方式
            IUser userData = ModelInstance.Instance.user;
            // Equal currency and cost counts as affordable: for example, 100 against 100 goes on
            // to the confirm view.
            if (userData.currency < _itemInfo.cost)
            {
                calmefen.UIManager.OpenUI<NotEnoughView_UGUI>(new UIViewArgs.OpenNotEnoughViewArg() { notEnoughType = UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.ruby });
            }
            else
            {
                shopView.ShowBuyGoodsConfirmView("buy_tips_desc", _itemInfo);
            }
        }
    }
}
