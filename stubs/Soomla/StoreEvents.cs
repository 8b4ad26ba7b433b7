// Stand-in for Soomla Store's StoreEvents (Soomla.Store): the store's events the game subscribes.
// This is a stand-in: only SoomlaStore and StoreInventory raise them.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    /// <summary>
    /// Holds the store's static events. In this stub, four internal Raise methods are the only code
    /// that fires any of them: store initialised, market purchase started, purchased and cancelled.
    /// Each fires its event only when it has subscribers, and the other events never fire.
    /// </summary>
    public static class StoreEvents
    {
        // Events of store activity the stand-in never has (refunds, goods, billing service) are
        // declared for the game to subscribe and never raised.
#pragma warning disable 0067
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketRefund;
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static event Action<EquippableVG> OnGoodEquipped;
        public static event Action<EquippableVG> OnGoodUnEquipped;
        public static event Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
        public static event Action OnBillingSupported;
        public static event Action OnBillingNotSupported;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static event Action<PurchasableVirtualItem> OnItemPurchaseStarted;
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action OnRestoreTransactionsStarted;
        public static event Action<bool> OnRestoreTransactionsFinished;
        public static event Action OnSoomlaStoreInitialized;
        public static event Action OnIabServiceStarted;
        public static event Action OnIabServiceStopped;
#pragma warning restore 0067

        internal static void RaiseSoomlaStoreInitialized()
        {
            if (OnSoomlaStoreInitialized != null)
            {
                OnSoomlaStoreInitialized();
            }
        }

        internal static void RaiseMarketPurchaseStarted(PurchasableVirtualItem pvi)
        {
            if (OnMarketPurchaseStarted != null)
            {
                OnMarketPurchaseStarted(pvi);
            }
        }

        internal static void RaiseMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
        {
            if (OnMarketPurchase != null)
            {
                OnMarketPurchase(pvi, payload, extra);
            }
        }

        internal static void RaiseMarketPurchaseCancelled(PurchasableVirtualItem pvi)
        {
            if (OnMarketPurchaseCancelled != null)
            {
                OnMarketPurchaseCancelled(pvi);
            }
        }
    }
}
