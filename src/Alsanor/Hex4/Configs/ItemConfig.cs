using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// What a price is paid in. The config names it by its member name.
    /// </summary>
    public enum CostType
    {
        Coin,
        Gem,
        Star,
        RMB
    }

    /// <summary>
    /// When a prop is used: before the level starts or during it. The config names it by its
    /// member name.
    /// </summary>
    public enum PropType
    {
        PreStart,
        GameInner
    }

    /// <summary>
    /// One prop (item) of the "item_config" config.
    /// </summary>
    public interface IItem
    {
        int id { get; }
        string itemName { get; }
        string item_icon { get; }
        string item_des_key { get; }
        int price { get; }
        int amount { get; }
        CostType costtype { get; }
        PropType propType { get; }
        float discountRate { get; }
        ItemConstants.ITEM_EFFECT_ID effect_id { get; }
        int param_1 { get; }
        string param_2 { get; }
        string param_3 { get; }
    }

    /// <summary>
    /// The props of the "item_config" config, by id.
    /// </summary>
    public interface IItemConfig : IUpdateable
    {
        IItem GetItemByID(int id);
        List<int> GetAllItemID();
    }

    public class Item : IItem, IUpdateable
    {
        public int id { get; private set; }

        public string itemName { get; private set; }

        public string item_icon { get; private set; }

        public string item_des_key { get; private set; }

        public int price { get; private set; }

        public int amount { get; private set; }

        public CostType costtype { get; private set; }

        public PropType propType { get; private set; }

        /// <summary>
        /// The share of the full price that is paid; 1 means no discount, and a missing key reads
        /// as 1.
        /// </summary>
        public float discountRate { get; private set; }

        public ItemConstants.ITEM_EFFECT_ID effect_id { get; private set; }

        public int param_1 { get; private set; }

        public string param_2 { get; private set; }

        public string param_3 { get; private set; }

        public void Update(JSONNode data)
        {
            id = data.GetInt("id", 0);
            itemName = data.GetString("item_name", null);
            item_icon = data.GetString("item_icon", null);
            item_des_key = data.GetString("item_des", null);
            price = data.GetInt("price", 0);
            amount = data.GetInt("amount", 0);
            costtype = ParseName<CostType>(data.GetString("costtype", null));
            propType = ParseName<PropType>(data.GetString("prop_type", null));
            discountRate = data.GetFloat("discount_rate", 1f);
            effect_id = ParseName<ItemConstants.ITEM_EFFECT_ID>(data.GetString("effect_id", null));
            param_1 = data.GetInt("param_1", 0);
            param_2 = data.GetString("param_2", string.Empty);
            param_3 = data.GetString("param_3", string.Empty);
        }

        /// <summary>
        /// Reads an enum value by its member name; a missing or unknown name gives the enum's
        /// first member.
        /// </summary>
        internal static T ParseName<T>(string name) where T : struct
        {
            T value;
            if (!string.IsNullOrEmpty(name) && Enum.TryParse(name, out value))
            {
                return value;
            }
            return default(T);
        }
    }

    public class ItemConfig : IItemConfig
    {
        private readonly List<IItem> _items = new List<IItem>();
        private readonly Dictionary<int, IItem> _itemsByID = new Dictionary<int, IItem>();

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public IItem GetItemByID(int id)
        {
            IItem item = null;
            _itemsByID.TryGetValue(id, out item);
            return item;
        }

        /// <summary>
        /// A new list of every prop id, in config order.
        /// </summary>
        public List<int> GetAllItemID()
        {
            var ids = new List<int>();
            foreach (var item in _items)
            {
                ids.Add(item.id);
            }
            return ids;
        }

        /// <summary>
        /// Replaces the props with those of "content"; a later entry with the same id replaces an
        /// earlier one.
        /// </summary>
        public void Update(JSONNode data)
        {
            _items.Clear();
            _itemsByID.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var item = new Item();
                item.Update(node);
                IItem old;
                if (_itemsByID.TryGetValue(item.id, out old))
                {
                    _items.Remove(old);
                }
                _items.Add(item);
                _itemsByID[item.id] = item;
            }
        }
    }
}
