using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public partial interface IUser
    {
        /// <summary>
        /// Gems and coins received so far, bought and free (the purchase history shows them).
        /// </summary>
        int currencyBuy { get; }
        int currencyFree { get; }
        int coinBuy { get; }
        int coinFree { get; }

        /// <summary>
        /// Changes the gems by num; gems received count as bought or free.
        /// </summary>
        void HandleCurrency(int num, bool isBuy, string reason);

        /// <summary>
        /// Changes the coins by the sum of the bought, free and other parts; received ones are counted.
        /// </summary>
        void HandleCoin(int buy, int free, int other, string reason);

        int unlimitEnergyTime { get; set; }
        int upperEnergyRecoveryTime { get; set; }

        /// <summary>
        /// True until the first-purchase gem deal is bought.
        /// </summary>
        bool isFirstBuy { get; set; }

        /// <summary>
        /// Sale item id to how often it was bought.
        /// </summary>
        Dictionary<int, int> saleShopItemBuyCount { get; }

        int GetItemNum(int itemID);
        void AddItemNum(int itemID, int num);
        void SubItemNum(int itemID, int num);
    }

    public partial class User
    {
        public int currencyBuy { get; set; }
        public int currencyFree { get; set; }
        public int coinBuy { get; set; }
        public int coinFree { get; set; }
        public int unlimitEnergyTime { get; set; }
        public int upperEnergyRecoveryTime { get; set; }
        public bool isFirstBuy { get; set; } = true;
        public Dictionary<int, int> saleShopItemBuyCount { get; set; } = new Dictionary<int, int>();

        /// <summary>
        /// Item id to how many the player holds.
        /// </summary>
        public Dictionary<int, int> itemNums { get; set; } = new Dictionary<int, int>();

        public void HandleCurrency(int num, bool isBuy, string reason)
        {
            currency += num;
            if (num > 0) {
                if (isBuy) {
                    currencyBuy += num;
                } else {
                    currencyFree += num;
                }
            }
        }

        public void HandleCoin(int buy, int free, int other, string reason)
        {
            coin += buy + free + other;
            coinBuy += System.Math.Max(buy, 0);
            coinFree += System.Math.Max(free, 0) + System.Math.Max(other, 0);
        }

        public int GetItemNum(int itemID)
        {
            int num;
            itemNums.TryGetValue(itemID, out num);
            return num;
        }

        public void AddItemNum(int itemID, int num)
        {
            itemNums[itemID] = GetItemNum(itemID) + num;
        }

        public void SubItemNum(int itemID, int num)
        {
            itemNums[itemID] = GetItemNum(itemID) - num;
        }
    }
}
