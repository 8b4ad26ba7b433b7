// Stand-in for Soomla Store's SoomlaStore (Soomla.Store): store initialisation.
// This is a stand-in: Initialize keeps the catalogue, no billing service is started.
namespace Soomla.Store
{
    public static class SoomlaStore
    {
        // The catalogue handed to the last Initialize.
        internal static IStoreAssets Assets { get; private set; }

        public static bool Initialize(IStoreAssets storeAssets)
        {
            Assets = storeAssets;
            StoreEvents.RaiseSoomlaStoreInitialized();
            return true;
        }

        // The catalogue's currency pack with this id, or null.
        internal static PurchasableVirtualItem FindItem(string itemId)
        {
            foreach (VirtualCurrencyPack pack in Assets.GetCurrencyPacks())
            {
                if (pack.ItemId == itemId)
                {
                    return pack;
                }
            }
            return null;
        }
    }
}
