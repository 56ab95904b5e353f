/*
 * Starts Soomla with the store catalogue on the first purchase, then buys by item id and forwards
 * each market receipt to PlayerManager.
 */
using System.Collections.Generic;
using Soomla.Store;

public class IAPStore
{
    public static void BuyStoreItem(string itemId)
    {
        if (!SoomlaStore.Initialized)
        {
            SoomlaStore.Initialize(new BuyGameAssests());
            StoreEvents.OnMarketPurchase += onMarketPurchase;
        }
        StoreInventory.BuyItem(itemId);
    }

    private static void onMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
    {
        PlayerManager.Instance.iTunesPurchased(extra["receipt"]);
    }
}
