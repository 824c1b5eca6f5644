/*
 * Fills the sale-shop list each time the object is enabled, but only while the sale-shop activity
 * is open. It clears the list view and adds one SalesItem row per SaleDiscount entry, adding the
 * component to rows that lack it.
 */
using UnityEngine;
using calmefen;
using Alsanor.Hex4;

public class SalesListView : MonoBehaviour
{
    public calmefen.ListView listView;

    private void OnEnable()
    {
        RefreshItems();
    }
    private void RefreshItems()
    {
        // When the activity is closed, rows from an earlier fill are left in place.
        if (!ModelInstance.Instance.acitivtyConfigService.IsOpenedActivity(ActivityType.SaleShop))
        {
            return;
        }
        listView.ClearItem(false);
        var itemlist = ModelInstance.Instance.shopConfig.GetShopList(ShopType.SaleDiscount);
        if (itemlist.IsNullOrEmpty())
        {
            calmefen.Log.Error("促销商店活动配置为空，请检查shop_config中是否配置了shop_type为" + ShopType.SaleDiscount + "的商店类型数据");
            return;
        }
        for (int i = 0; i < itemlist.Count; i++)
        {
            var obj = listView.PopItemFromCacheOrCreateFromModel();
            listView.AddItem(obj);
            var item = obj.GetComponent<SalesItem>();
            if (null == item)
            {
                item = obj.AddComponent<SalesItem>();
            }
            item.RefreshItem(itemlist[i]);
        }
    }

}
