/*
 * Shows one sale-shop item and handles buying it. RefreshItem hides every price panel and the
 * sold-out panel. It then shows sold-out when a limited item has no purchases left, or else the
 * price panel matching the cost type with before and after prices, and always fills the icon,
 * count text and remaining-count text. OnClickBuy subscribes to the shop-buy-end event before
 * opening the confirm view. The handler unsubscribes, and on success bumps the user's buy count
 * for this item id and refreshes the row.
 */
using UnityEngine;
using calmefen;
using UnityEngine.UI;
using calmefen.Base;
using Alsanor.Hex4;

public class SalesItem : MonoBehaviour
{
    [System.Serializable]
    public class PanelPriceItem
    {
        public GameObject panelTarget;
        public Text textPriceBefore;
        public Text textPriceAfter;
    }

    public PanelPriceItem panelDiamondCost;
    public PanelPriceItem panelCoinCost;
    public PanelPriceItem panelCashCost;
    public GameObject panelSoldout;
    public Image imageIcon;
    public Text textItemCount;
    public Text textRemainBuyTimes;

    public void OnClickBuy()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);
        Loom.QueueOnMainThreadForDefaultButton(() => {
            this.AddEvent<GameDataEventArgs.ShopBuyGoodsEndArg>(OnBuyGoodsEndCallBack);
            calmefen.UIManager.GetUIComponent<GameShopView_UGUI>().ShowBuyGoodsConfirmView("buy_tips_desc", _itemInfo);
        });
    }
    private IshopItem _itemInfo;
    public void RefreshItem(IshopItem itemInfo)
    {
        _itemInfo = itemInfo;
        // Hiding all panels first leaves at most one visible after the branches below.
        panelDiamondCost.panelTarget.SetActive(false);
        panelCoinCost.panelTarget.SetActive(false);
        panelCashCost.panelTarget.SetActive(false);
        panelSoldout.SetActive(false);
        int remainbuycount = GetRemainBuyCount(itemInfo);
        // A limit of zero or less means no cap, shown as an infinity sign; for example, a limit of
        // 3 with 1 bought leaves 2.
        bool unlimited = itemInfo.limit_buy_times <= 0;
        if (remainbuycount <= 0 && !unlimited)
        {
            panelSoldout.SetActive(true);
        }
        else
        {
            switch (itemInfo.cost_type)
            {
                case CostType.Gem:
                    panelDiamondCost.panelTarget.SetActive(true);
                    panelDiamondCost.textPriceBefore.text = itemInfo.cost_before.ToString();
                    panelDiamondCost.textPriceAfter.text = itemInfo.cost.ToString();
                    break;
                case CostType.Coin:
                    panelCoinCost.panelTarget.SetActive(true);
                    panelCoinCost.textPriceBefore.text = itemInfo.cost_before.ToString();
                    panelCoinCost.textPriceAfter.text = itemInfo.cost.ToString();
                    break;
                case CostType.RMB:
                    panelCashCost.panelTarget.SetActive(true);
                    panelCashCost.textPriceBefore.text = itemInfo.cost_before.ToString();
                    panelCashCost.textPriceAfter.text = itemInfo.cost.ToString();
                    break;
                default:
                    Log.Error("SalesItem RefreshItem error: unsupport cost type=" + itemInfo.cost_type);
                    break;
            }
        }
        imageIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + itemInfo.item_icon);
        textItemCount.text = Localization.GetTextFormat(itemInfo.name, itemInfo.camount);
        textRemainBuyTimes.text = Localization.GetTextFormat("shop_remain_buy_count", unlimited ? "∞" : remainbuycount.ToString());
    }
    public void OnBuyGoodsEndCallBack(object sender, calmefen.Base.BaseEventArg arg)
    {
        GameDataEventArgs.ShopBuyGoodsEndArg arg_ = arg as GameDataEventArgs.ShopBuyGoodsEndArg;
        // Unsubscribing here on any result means the next OnClickBuy subscribes afresh.
        this.RemoveEvent<GameDataEventArgs.ShopBuyGoodsEndArg>();
        if (arg_.succeeded)
        {
            // The count is kept per item id in the user's data, starting at 1 on the first
            // purchase.
            if (ModelInstance.Instance.user.saleShopItemBuyCount.ContainsKey(_itemInfo.id))
            {
                ModelInstance.Instance.user.saleShopItemBuyCount[_itemInfo.id]++;
            }
            else
            {
                ModelInstance.Instance.user.saleShopItemBuyCount[_itemInfo.id] = 1;
            }
            RefreshItem(_itemInfo);
        }
    }
    private int GetRemainBuyCount(IshopItem itemInfo)
    {
        int buycount = 0;
        ModelInstance.Instance.user.saleShopItemBuyCount.TryGetValue(itemInfo.id, out buycount);
        // The result is clamped at zero, so buying past the limit still reads as 0 left; an id
        // with no record counts as 0 bought.
        return System.Math.Max(itemInfo.limit_buy_times - buycount, 0);
    }

}
