// Stand-in for the Soomla Store billing plug-in (the original cannot be had here): every purchase is cancelled; only a test itself sets SoomlaStore.TestPaysNextPurchase to make the next one pay.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Soomla.Store
{
    /// <summary>
    /// Only currencies and currency packs are asked for here, while Soomla's IStoreAssets also
    /// declares a version, goods and categories.
    /// </summary>
    public interface IStoreAssets
    {
        VirtualCurrency[] GetCurrencies();
        VirtualCurrencyPack[] GetCurrencyPacks();
    }

    public class VirtualItem
    {
        public readonly string Name;
        public readonly string Description;
        public readonly string ItemId;

        public VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId)
        {
        }
    }

    public class PurchasableVirtualItem : VirtualItem
    {
        public readonly PurchaseType PurchaseType;

        public PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public readonly int CurrencyAmount;
        public readonly string CurrencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }
    }

    public abstract class PurchaseType
    {
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public readonly MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(productId, price);
        }
    }

    public class MarketItem
    {
        public readonly string ProductId;
        public readonly double Price;

        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }

        public string MarketPriceAndCurrency
        {
            // This is always a dollar sign and the constructor's price to two decimals, so 4.99
            // gives "$4.99". In Soomla this text comes from the store's own product details.
            get { return "$" + Price.ToString("0.00", CultureInfo.InvariantCulture); }
        }
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
    }

    public static class StoreInfo
    {
        private static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

        internal static void SetStoreAssets(IStoreAssets assets)
        {
            items.Clear();
            foreach (VirtualCurrency currency in assets.GetCurrencies())
            {
                items[currency.ItemId] = currency;
            }
            foreach (VirtualCurrencyPack pack in assets.GetCurrencyPacks())
            {
                if (!items.ContainsKey(pack.CurrencyItemId))
                {
                    throw new ArgumentException("currency pack " + pack.ItemId + " names an unknown currency " + pack.CurrencyItemId);
                }
                items[pack.ItemId] = pack;
            }
        }

        public static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item;
            return itemId != null && items.TryGetValue(itemId, out item) ? item : null;
        }
    }

    public static class SoomlaStore
    {
        public static bool TestPaysNextPurchase;

        public static bool Initialized { get; private set; }

        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.SetStoreAssets(storeAssets);
            Initialized = true;
        }
    }

    public static class StoreInventory
    {
        private static int receipts;

        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem pvi = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
            PurchaseWithMarket market = pvi == null ? null : pvi.PurchaseType as PurchaseWithMarket;
            if (!SoomlaStore.Initialized || market == null)
            {
                throw new ArgumentException("no market item " + itemId + " in the store");
            }
            // The outcome is raised through StoreEvents before BuyItem returns. Soomla instead
            // starts the platform's billing flow and reports success or cancellation later, from
            // that flow.
            if (!SoomlaStore.TestPaysNextPurchase)
            {
                StoreEvents.OnMarketPurchaseCancelled(pvi);
                return;
            }
            SoomlaStore.TestPaysNextPurchase = false;
            receipts++;
            Dictionary<string, string> extra = new Dictionary<string, string>();
            extra.Add("receipt", "test-receipt-" + market.MarketItem.ProductId + "-" + receipts.ToString(CultureInfo.InvariantCulture));
            StoreEvents.OnMarketPurchase(pvi, "", extra);
        }
    }
}
