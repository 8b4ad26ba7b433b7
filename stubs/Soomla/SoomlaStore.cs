// Stand-in for Soomla Store's SoomlaStore (Soomla.Store): store initialisation.
// This is a stand-in: Initialize keeps the catalogue, no billing service is started.
using System;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        // The catalogue handed to the last Initialize.
        internal static IStoreAssets Assets { get; private set; }

        public static bool Initialize(IStoreAssets storeAssets)
        {
            if (storeAssets == null)
            {
                throw new ArgumentNullException("storeAssets");
            }
            Assets = storeAssets;
            StoreEvents.RaiseSoomlaStoreInitialized();
            return true;
        }

        // The catalogue item with this id, or null.
        internal static PurchasableVirtualItem FindItem(string itemId)
        {
            if (Assets == null)
            {
                return null;
            }
            foreach (VirtualCurrencyPack pack in Assets.GetCurrencyPacks() ?? new VirtualCurrencyPack[0])
            {
                if (pack != null && pack.ItemId == itemId)
                {
                    return pack;
                }
            }
            foreach (VirtualGood good in Assets.GetGoods() ?? new VirtualGood[0])
            {
                if (good != null && good.ItemId == itemId)
                {
                    return good;
                }
            }
            return null;
        }
    }
}
