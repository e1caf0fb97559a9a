// Stand-in for the Soomla store SDK (Soomla.Store, billing): no market is reached; a purchase answers unpaid unless a test approved it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        public static Action<int> OnUnexpectedStoreError = delegate { };
        public static Action OnRestoreTransactionsStarted = delegate { };
        public static Action<bool> OnRestoreTransactionsFinished = delegate { };
    }

    public static class SoomlaStore
    {
        static bool approveNext;

        /// <summary>
        /// Only the goods are indexed, and no billing service is started; currencies, currency
        /// packs, categories and the version are never read.
        /// </summary>
        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.SetStoreAssets(storeAssets);
            Console.WriteLine("[Soomla] store initialized, " + storeAssets.GetGoods().Length + " goods");
        }

        public static void RestoreTransactions()
        {
            Console.WriteLine("[Soomla] restore transactions: nothing to restore");
            // Both events fire at once and in this order, with success true; no purchases are
            // restored.
            StoreEvents.OnRestoreTransactionsStarted();
            StoreEvents.OnRestoreTransactionsFinished(true);
        }

        /// <summary>Stub-only: the next Buy succeeds (OnItemPurchased) instead of answering unpaid.</summary>
        public static void ApproveNextPurchaseForTest()
        {
            approveNext = true;
        }

        internal static void Buy(PurchasableVirtualItem item, string payload)
        {
            bool paid = approveNext;
            approveNext = false;
            Console.WriteLine("[Soomla] purchase " + item.ItemId + ": " + (paid ? "paid (approved by test)" : "unpaid, cancelled"));
            if (paid) StoreEvents.OnItemPurchased(item, payload);
            else StoreEvents.OnMarketPurchaseCancelled(item);
        }
    }

    public static class StoreInfo
    {
        static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

        internal static void SetStoreAssets(IStoreAssets assets)
        {
            items.Clear();
            foreach (var g in assets.GetGoods()) items[g.ItemId] = g;
        }

        public static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item;
            if (!items.TryGetValue(itemId, out item)) throw new KeyNotFoundException("Virtual item not found: " + itemId);
            return item;
        }
    }

    public abstract class VirtualItem
    {
        public string ID { get; private set; }
        public string ItemId { get { return ID; } }

        protected VirtualItem(string name, string description, string itemId)
        {
            // The name and description are dropped; only the id is kept.
            ID = itemId;
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType { get; private set; }

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }

        public void Buy(string payload)
        {
            SoomlaStore.Buy(this, payload);
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public abstract class PurchaseType { }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem { get; private set; }

        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(productId, price);
        }
    }

    public class MarketItem
    {
        /// <summary>Set from the market in the SDK; the stand-in starts from the given price.</summary>
        public string MarketPriceAndCurrency;

        public MarketItem(string productId, double price)
        {
            // The productId is not used, and the price is always shown in dollars, whatever the
            // market's currency.
            MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }

    public class VirtualCurrency { }

    public class VirtualCurrencyPack { }

    public class VirtualCategory { }
}
