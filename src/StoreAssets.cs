using Soomla;
using Soomla.Store;
using UnityEngine;


/// <summary>
/// Catalogue handed to Soomla Store at init: no currencies, goods or categories, only the fifteen
/// market-bought currency packs listed in GetCurrencyPacks.
/// </summary>
public class StoreAssets : IStoreAssets {

    /// <summary>
    /// Soomla compares this number with the stored catalogue version, so it must be raised whenever
    /// a pack is added, removed or changed.
    /// </summary>
    public int GetVersion() {
        return 2;
    }

    public VirtualCurrency[] GetCurrencies() {
        return new VirtualCurrency[]{};
    }

    public VirtualGood[] GetGoods() {
        return new VirtualGood[]{};
    }

    /// <summary>
    /// Only packs returned here are registered with the store; a pack declared below but left out
    /// of this array cannot be bought.
    /// </summary>
    public VirtualCurrencyPack[] GetCurrencyPacks() {
        return new VirtualCurrencyPack[] {
            			CoinPack1,CoinPack2,CoinPack3,CoinPack4,CoinPack5,CoinPack6,
            			KeyPack1,KeyPack2,KeyPack3,KeyPack4,KeyPack5,KeyPack6,
            			PrimaryKey1,PrimaryKey2,PrimaryKey3
                       };
    }

    public VirtualCategory[] GetCategories() {
        return new VirtualCategory[]{}; 
    }

    /** Static Final Members **/
    public static VirtualCurrencyPack CoinPack1 = new VirtualCurrencyPack(
        "56000 silver Coins",                                           // name
        "A pack of 56000 silver coins",                         // description
        "CoinPack1",                                                 // item id
        56000,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("CoinPack1", 5000)
    );

    public static VirtualCurrencyPack CoinPack2 = new VirtualCurrencyPack(
        "26500 silver Coins",                                           // name
        "A pack of 26500 silver coins",                         // description
        "CoinPack2",                                                 // item id
        26500,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("CoinPack2", 2500)
    );

    public static VirtualCurrencyPack CoinPack3 = new VirtualCurrencyPack(
        "15000 silver Coins",                                           // name
        "A pack of 15000 silver coins",                         // description
        "CoinPack3",                                                 // item id
        15000,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("CoinPack3", 1500)
    );


    public static VirtualCurrencyPack CoinPack4 = new VirtualCurrencyPack(
        "125000 silver Coins",                                           // name
        "A pack of 125000 silver coins",                         // description
        "CoinPack4",                                                 // item id
        125000,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("CoinPack4", 10000)
    );

    public static VirtualCurrencyPack CoinPack5 = new VirtualCurrencyPack(
        "375000 silver Coins",                                           // name
        "A pack of 375000 silver coins",                         // description
        "CoinPack5",                                                 // item id
        375000,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("CoinPack5", 25000)
    );

    public static VirtualCurrencyPack CoinPack6 = new VirtualCurrencyPack(
        "1000000 silver Coins",                                           // name
        "A pack of 1000000 silver coins",                         // description
        "CoinPack6",                                                 // item id
        1000000,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("CoinPack6", 50000)
    );

    /// <summary>
    /// Gold packs share the same layout; KeyPack1 gives 250 gold coins for a price of 10000.
    /// </summary>
    public static VirtualCurrencyPack KeyPack1 = new VirtualCurrencyPack(
        "250 gold Coins",                                           // name
        "A pack of 250 gold coins",                         // description
        "KeyPack1",                                                 // item id
        250,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("KeyPack1", 10000)
    );

    public static VirtualCurrencyPack KeyPack2 = new VirtualCurrencyPack(
        "55 gold Coins",                                           // name
        "A pack of 55 gold coins",                         // description
        "KeyPack2",                                                 // item id
        55,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("KeyPack2", 2500)
    );

    public static VirtualCurrencyPack KeyPack3 = new VirtualCurrencyPack(
        "30 gold Coins",                                           // name
        "A pack of 30 gold coins",                         // description
        "KeyPack3",                                                 // item id
        30,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("KeyPack3", 1500)
    );

    public static VirtualCurrencyPack KeyPack4 = new VirtualCurrencyPack(
        "115 gold Coins",                                           // name
        "A pack of 115 gold coins",                         // description
        "KeyPack4",                                                 // item id
        115,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("KeyPack4", 5000)
    );

    public static VirtualCurrencyPack KeyPack5 = new VirtualCurrencyPack(
        "900 gold Coins",                                           // name
        "A pack of 900 gold coins",                         // description
        "KeyPack5",                                                 // item id
        900,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("KeyPack5", 30000)
    );

    /// <summary>
    /// The amount argument here is 250 while the name and description say 1650; whatever reads the
    /// amount will grant 250.
    /// </summary>
    public static VirtualCurrencyPack KeyPack6 = new VirtualCurrencyPack(
        "1650 gold Coins",                                           // name
        "A pack of 1650 gold coins",                         // description
        "KeyPack6",                                                 // item id
        250,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("KeyPack6", 50000)
    );

    /// <summary>
    /// The three PrimaryKey packs are identical to CoinPack1 except for their item ids, so each
    /// needs its own market product.
    /// </summary>
    public static VirtualCurrencyPack PrimaryKey1 = new VirtualCurrencyPack(
        "56000 silver Coins",                                           // name
        "A pack of 56000 silver coins",                         // description
        "PrimaryKey1",                                                 // item id
        56000,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("PrimaryKey1", 5000)
    );

    public static VirtualCurrencyPack PrimaryKey2 = new VirtualCurrencyPack(
        "56000 silver Coins",                                           // name
        "A pack of 56000 silver coins",                         // description
        "PrimaryKey2",                                                 // item id
        56000,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("PrimaryKey2", 5000)
    );

    public static VirtualCurrencyPack PrimaryKey3 = new VirtualCurrencyPack(
         "56000 silver Coins",                                           // name
        "A pack of 56000 silver coins",                         // description
        "PrimaryKey3",                                                 // item id
        56000,                                                          // number of currencies in the pack
        string.Empty,                                                  // the id of the currency associated with this pack
        new PurchaseWithMarket("PrimaryKey3", 5000)
    );


}
