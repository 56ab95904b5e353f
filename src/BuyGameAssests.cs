/*
 * Describes the in-app store catalogue to Soomla: one virtual currency and five market-bought
 * packs that credit it. IAPStore passes an instance to SoomlaStore.Initialize, which reads the
 * catalogue through GetCurrencies and GetCurrencyPacks. Both methods return the same static
 * objects on every call.
 */
using Soomla.Store;

public class BuyGameAssests : IStoreAssets
{
    /// <summary>
    /// Each pack's currency id must equal this id so that a purchase credits these coins.
    /// </summary>
    public const string TRIBUTE_COIN_ITEM_ID = "tribute_coin";

    public static VirtualCurrency TRIBUTE_COIN = new VirtualCurrency("Tribute Coins", "", TRIBUTE_COIN_ITEM_ID);

    /// <summary>
    /// The arguments are display name, empty description, item id, coin amount, currency id and a
    /// market purchase with its price. The item id and the market product id are the same string,
    /// so StoreInventory.BuyItem is called with the market product id.
    /// </summary>
    public static VirtualCurrencyPack TENTRIBUTE_PACK = new VirtualCurrencyPack("10 Tribute Coins", "", "com.galrevel.elysium.elysiumtributecoins10", 10, TRIBUTE_COIN_ITEM_ID, new PurchaseWithMarket("com.galrevel.elysium.elysiumtributecoins10", 0.99));
    public static VirtualCurrencyPack HUNDREDTRIBUTE_PACK = new VirtualCurrencyPack("100 Tribute Coins", "", "com.galrevel.elysium.elysiumtributecoins100", 100, TRIBUTE_COIN_ITEM_ID, new PurchaseWithMarket("com.galrevel.elysium.elysiumtributecoins100", 7.99));
    public static VirtualCurrencyPack TWOFIFTYTRIBUTE_PACK = new VirtualCurrencyPack("250 Tribute Coins", "", "com.galrevel.elysium.elysiumtributecoins250", 250, TRIBUTE_COIN_ITEM_ID, new PurchaseWithMarket("com.galrevel.elysium.elysiumtributecoins250", 17.99));
    public static VirtualCurrencyPack FIVEHUNDTRIBUTE_PACK = new VirtualCurrencyPack("500 Tribute Coins", "", "com.galrevel.elysium.elysiumtributecoins500", 500, TRIBUTE_COIN_ITEM_ID, new PurchaseWithMarket("com.galrevel.elysium.elysiumtributecoins500", 34.99));
    public static VirtualCurrencyPack THOUSANDTRIBUTE_PACK = new VirtualCurrencyPack("1000 Tribute Coins", "", "com.galrevel.elysium.elysiumtributecoins1000", 1000, TRIBUTE_COIN_ITEM_ID, new PurchaseWithMarket("com.galrevel.elysium.elysiumtributecoins1000", 69.99));

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { TRIBUTE_COIN };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return new VirtualCurrencyPack[] { TENTRIBUTE_PACK, HUNDREDTRIBUTE_PACK, TWOFIFTYTRIBUTE_PACK, FIVEHUNDTRIBUTE_PACK, THOUSANDTRIBUTE_PACK };
    }
}
