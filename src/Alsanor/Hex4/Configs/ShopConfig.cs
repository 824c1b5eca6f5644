using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The shop pages. The config names the page by its member name.
    /// </summary>
    public enum ShopType
    {
        Gem,
        Coin,
        Heart,
        SaleDiscount
    }

    /// <summary>
    /// One goods entry of the "shop_config" config.
    /// </summary>
    public interface IshopItem
    {
        int id { get; }
        string name { get; }
        string infor { get; }
        string item_icon { get; }
        int cost { get; }
        int cost_before { get; }
        CostType cost_type { get; }
        ShopType shop_type { get; }
        RewardConfig.RewardType reward_type { get; }
        int camount { get; }
        int limit_buy_times { get; }
        string google_play_product_id { get; }
    }

    /// <summary>
    /// The goods of the "shop_config" config, by shop page.
    /// </summary>
    public interface IshopConfig : IUpdateable
    {
        List<IshopItem> GetShopList(ShopType shopType);
    }

    public class ShopItem : IshopItem, IUpdateable
    {
        public int id { get; private set; }

        /// <summary>
        /// A localization key that takes camount as its argument.
        /// </summary>
        public string name { get; private set; }

        public string infor { get; private set; }

        public string item_icon { get; private set; }

        public int cost { get; private set; }

        /// <summary>
        /// The price shown struck through on a sale entry.
        /// </summary>
        public int cost_before { get; private set; }

        public CostType cost_type { get; private set; }

        public ShopType shop_type { get; private set; }

        public RewardConfig.RewardType reward_type { get; private set; }

        /// <summary>
        /// How many of the reward one purchase gives.
        /// </summary>
        public int camount { get; private set; }

        /// <summary>
        /// 0 or less means no limit.
        /// </summary>
        public int limit_buy_times { get; private set; }

        /// <summary>
        /// The store's product id of a real-money entry.
        /// </summary>
        public string google_play_product_id { get; private set; }

        public void Update(JSONNode data)
        {
            id = data.GetInt("id", 0);
            name = data.GetString("name", null);
            infor = data.GetString("infor", null);
            item_icon = data.GetString("item_icon", null);
            cost = data.GetInt("cost", 0);
            cost_before = data.GetInt("cost_before", 0);
            cost_type = Item.ParseName<CostType>(data.GetString("cost_type", null));
            shop_type = Item.ParseName<ShopType>(data.GetString("shop_type", null));
            reward_type = Item.ParseName<RewardConfig.RewardType>(data.GetString("reward_type", null));
            camount = data.GetInt("camount", 0);
            limit_buy_times = data.GetInt("limit_buy_times", 0);
            google_play_product_id = data.GetString("google_play_product_id", null);
        }
    }

    public class ShopConfig : IshopConfig
    {
        private readonly List<IshopItem> _shopItems = new List<IshopItem>();

        /// <summary>
        /// A new list, in config order, of the goods of one page; empty when the page has none.
        /// Callers may change it.
        /// </summary>
        public List<IshopItem> GetShopList(ShopType shopType)
        {
            var list = new List<IshopItem>();
            foreach (var item in _shopItems)
            {
                if (item.shop_type == shopType)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        public void Update(JSONNode data)
        {
            _shopItems.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var item = new ShopItem();
                item.Update(node);
                _shopItems.Add(item);
            }
        }
    }
}
