// Stand-in for the billing service's store calls (Kikilala; some files name it Prineza): no store exists here, so
// no product data comes and a purchase answers unpaid (the failure event, nothing delivered), unless a test sets paid.
using System;
using System.Collections.Generic;
using Alsanor.Hex4;

namespace Kikilala
{
    public partial class IAPService
    {
        /// <summary>
        /// Set only by a test's own call: the store then answers paid and hands the goods over.
        /// </summary>
        public static bool paid;

        private readonly List<string> _localProducts = new List<string>();

        public List<string> GetAllLocalProductData()
        {
            return _localProducts;
        }

        public void RefreshProducts()
        {
        }

        public void PurchaseProduct(string productId)
        {
            if (paid) {
                foreach (ShopType type in Enum.GetValues(typeof(ShopType))) {
                    foreach (var item in ModelInstance.Instance.shopConfig.GetShopList(type)) {
                        if (item.google_play_product_id == productId) {
                            this.InvokeEvent(new GameDataEventArgs.ShopBuyGoodsArg { shopItemInfo = item });
                            return;
                        }
                    }
                }
            }
            this.InvokeEvent(new GameDataEventArgs.ShopGoodsPurchaseFailArg());
        }
    }
}

// The same service's other namespace; files only import it.
namespace Prineza { }
// The store plugin's namespace; files only import it.
namespace Stores { }
