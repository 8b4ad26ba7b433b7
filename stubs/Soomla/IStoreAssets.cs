// Stand-in for Soomla Store's IStoreAssets (Soomla.Store): the catalogue the game hands the store.
// This is a stand-in: billing is not rebuilt.
namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualCurrencyPack[] GetCurrencyPacks();
    }
}
