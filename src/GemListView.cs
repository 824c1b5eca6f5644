/*
 * Builds the gem shop list and rebuilds it after a successful purchase. initData clears the list
 * view, takes the Gem entries from the shop config and records the cost of the second entry as
 * oldPrice. It then removes the entry whose id is the first-buy constant and puts it back at the
 * front only when the user's isFirstBuy flag is set, before adding one GemItem row per entry.
 * SetDate and BuyClick both index this reordered _List, so row numbers match it. The shop-buy-end
 * event, subscribed while enabled, calls initData again on success.
 */
using UnityEngine;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;
using System.Collections.Generic;
using System.Linq;
public class GemListView : MonoBehaviour
{

    public calmefen.ListView ListView;
    ShopType _shopType = ShopType.Gem;
    private int oldPrice = 0;
    List<IshopItem> _List;

    private void OnEnable()
    {
        this.AddEvent<GameDataEventArgs.ShopBuyGoodsEndArg> (OnBuyGoodsEndCallBack);
    }

    private void OnDisable()
    {
        this.RemoveEvent<GameDataEventArgs.ShopBuyGoodsEndArg>();
    }
    // Use this for initialization
    void Start()
    {
        initData();
    }
    void initData()
    {

        // While the object is hidden in the hierarchy, the rebuild is skipped entirely.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        ListView.ClearItem();

        _List = ModelInstance.Instance.shopConfig.GetShopList(_shopType);
        if (_List == null)
        {
            calmefen.Log.Error("钻石列表为空........");
            return;
        }
        // Index 1 is read before the first-buy entry is moved, so the list needs at least two
        // entries.
        oldPrice = _List[1].cost;
        IshopItem tempItem = null;
        for (int i = 0; i < _List.Count; i++)
        {
            if(_List[i].id == GlobalConstants.FIRST_BUY_DIAMOND_SHOP_ITEM_ID)
            {
                tempItem = _List[i];
                _List.RemoveAt(i);
            }
        }
        //如果首充开启了,就插回第一个位置
        bool isFirstBuy = ModelInstance.Instance.user.isFirstBuy;
        if(isFirstBuy)
        {
            _List.Insert(0, tempItem);
        }

        for (int i = 0; i < _List.Count; i++)
        {
            ListView.AddItem(CreateItem(ListView.Count));
        }
    }
    void RefshItems(int index, GameObject item)
    {
        SetDate(item.GetComponent<GemItem>(), index);
    }
    GameObject CreateItem(int index)
    {
        GameObject item = ListView.PopItemFromCacheOrCreateFromModel();
        GemItem gemItem = item.GetComponent<GemItem>();
        SetDate(gemItem, index);
        return item;
    }
    void SetDate(GemItem item_, int indx_)
    {
        IshopItem data = _List[indx_];
        Sprite sp = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + data.item_icon);
        string des = Localization.GetTextFormat(data.name, data.camount);
        string info = Localization.GetTextFormat(data.infor);
        // Only the entry with id 6 is drawn in first-purchase mode, with oldPrice shown beside its
        // own cost.
        if (data.id == 6)
        {
            item_.InitDate(indx_, BuyClick, sp, data.cost, des, info, true, oldPrice);
        }
        else
        {
            item_.InitDate(indx_, BuyClick, sp, data.cost, des, info, false, 0);
        }
    }

    int GetItemIndex(int configID)
    {
        if (_List.Count >= 0)
        {
            for (int i = 0; i < _List.Count; i++)
            {
                IshopItem tempItem = _List[i];
                if (tempItem.id == configID)
                {
                    return i;
                }
            }
        }
        // An id not in the list yields 0, the same as the first row.
        return 0;
    }

    //购买
    private void BuyClick(int index_)
    {
        // The row index is looked up in the reordered _List the rows were drawn from.
        if (_List.Count > index_)
        {
            IshopItem _Item = _List[index_];
            // The entry is captured before queuing, so the confirm view gets the item the row
            // showed at tap time.
            Loom.QueueOnMainThreadForDefaultButton(() =>
            {
                calmefen.UIManager.GetUIComponent<GameShopView_UGUI>().ShowBuyGoodsConfirmView("buy_tips_desc", _Item);
            });
        }
        else
        {
            Log.Info("CoinListView==>BuyClick()==idex_ is Not Exsit");
        }
    }

    //内购回调 刷新界面
    public void OnBuyGoodsEndCallBack(object sender, calmefen.Base.BaseEventArg arg)
    {
        GameDataEventArgs.ShopBuyGoodsEndArg arg_ = arg as GameDataEventArgs.ShopBuyGoodsEndArg;
        if (arg_.succeeded)
        {
            initData();
        }
    }
}
