namespace UIViewArgs
{
    /// <summary>
    /// Opens the shop on a tab; the value is the tab's index.
    /// </summary>
    public class OpenShopViewArg : calmefen.Base.BaseEventArg
    {
        public enum OpenType
        {
            SalSales,
            Gem,
            Coin,
            Heart
        }

        public OpenType _type;
        public bool _isInLevel;
    }

    /// <summary>
    /// Switches the open shop to a tab; the value is the tab's index.
    /// </summary>
    public class RefeshGameShopViewArg : calmefen.Base.BaseEventArg
    {
        public enum ShopType
        {
            sale,
            ruby,
            coin,
            heart
        }

        public ShopType shopType;
    }

    /// <summary>
    /// What ran short.
    /// </summary>
    public class OpenNotEnoughViewArg : calmefen.Base.BaseEventArg
    {
        public enum NotEnoughType
        {
            coin,
            ruby,
            heart
        }

        public NotEnoughType notEnoughType;
    }
}
