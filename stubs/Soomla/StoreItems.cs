// Stand-in for Soomla Store's catalogue item classes (Soomla.Store): PurchasableVirtualItem,
// VirtualCurrencyPack, VirtualCurrency, VirtualGood, EquippableVG, UpgradeVG, VirtualCategory,
// PurchaseType and PurchaseWithMarket. This is a stand-in: the items only hold the catalogue.
namespace Soomla.Store
{
    public abstract class PurchaseType
    {
    }

    // Bought on the market (Google Play / Cafe Bazaar) for real money.
    public class PurchaseWithMarket : PurchaseType
    {
        public string ProductId;
        public double Price;

        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    public abstract class PurchasableVirtualItem
    {
        public string Name;
        public string Description;
        public string ItemId;
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
            PurchaseType = purchaseType;
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount,
            string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }
    }

    public class VirtualCurrency
    {
    }

    public abstract class VirtualGood
    {
    }

    public class EquippableVG : VirtualGood
    {
    }

    public class UpgradeVG : VirtualGood
    {
    }

    public class VirtualCategory
    {
    }
}
