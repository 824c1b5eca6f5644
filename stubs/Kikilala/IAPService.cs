// Stand-in for the billing service (Kikilala): no store exists here; nothing is ever paid.
namespace Kikilala
{
    public partial class IAPService
    {
        public static readonly IAPService Instance = new IAPService();

        public bool productsInitialized { get; private set; }

        public void InitProducts()
        {
            productsInitialized = true;
        }
    }
}
