using Alsanor.Hex4;

namespace GameDataEventArgs
{
    /// <summary>
    /// A shop purchase is asked for: real money goes to the store, other goods are bought at once.
    /// </summary>
    public class ShopBuyGoodsStartArg : calmefen.Base.BaseEventArg
    {
        public IshopItem shopItemInfo;
    }

    /// <summary>
    /// The goods are to be paid and handed over (the store delivered, or no store was needed).
    /// </summary>
    public class ShopBuyGoodsArg : calmefen.Base.BaseEventArg
    {
        public IshopItem shopItemInfo;
    }

    public class ShopBuyGoodsEndArg : calmefen.Base.BaseEventArg
    {
        public bool succeeded;
    }

    // What the store answers.
    public class ShopGoodsPurchaseInProgressArg : calmefen.Base.BaseEventArg
    {
    }

    public class ShopGoodsPurchaseFailArg : calmefen.Base.BaseEventArg
    {
    }

    public class ShopGoodsReceiptErrorArg : calmefen.Base.BaseEventArg
    {
        public string transactionID;
    }

    public class ShopGoodsReceiptInvalidArg : calmefen.Base.BaseEventArg
    {
        public string transactionID;
    }

    public class ShopGoodsTransactionInvalidArg : calmefen.Base.BaseEventArg
    {
        public string transactionID;
    }
}
