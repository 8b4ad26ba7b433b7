// Stand-in for Soomla Store's StoreInventory (Soomla.Store): buying catalogue items.
// This is a stand-in: nothing is paid. BuyItem answers that the purchase was cancelled, unless a
// test has called PayNextPurchase, which makes the next BuyItem report a market purchase.
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class StoreInventory
    {
        private static string nextPurchaseToken;

        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem pvi = SoomlaStore.FindItem(itemId);
            StoreEvents.RaiseMarketPurchaseStarted(pvi);

            string token = nextPurchaseToken;
            nextPurchaseToken = null;
            if (token == null)
            {
                StoreEvents.RaiseMarketPurchaseCancelled(pvi);
                return;
            }

            var extra = new Dictionary<string, string>();
            extra["purchaseToken"] = token;
            StoreEvents.RaiseMarketPurchase(pvi, string.Empty, extra);
        }

        // FOR TESTS ONLY (nothing in the game calls it): the next BuyItem reports the item as bought
        // on the market with this purchase token instead of cancelling.
        public static void PayNextPurchase(string purchaseToken)
        {
            nextPurchaseToken = purchaseToken ?? string.Empty;
        }
    }
}
