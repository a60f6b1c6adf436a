// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: it initializes with the
// products the game adds, and answers every purchase unpaid through OnPurchaseFailed, a frame
// later. Only a test's own call to LetNextPurchaseThrough makes the next purchase reach
// ProcessPurchase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class IDs : IEnumerable
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) ids[store] = id;
        }
        internal string For(string store) => ids.TryGetValue(store, out string id) ? id : null;
        public IEnumerator GetEnumerator() => ids.GetEnumerator();
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The store-specific id is always the GooglePlay entry, or the product id if there is
        /// none, whatever the platform, while Unity IAP takes the entry for the store actually in
        /// use, such as AppleAppStore on iOS.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.all.Add(new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = storeIDs?.For(GooglePlay.Name) ?? id },
                availableToPurchase = true,
            });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool letNextThrough;

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product) => Host.Later(() =>
            {
                if (letNextThrough)
                {
                    letNextThrough = false;
                    Host.Log($"purchase {product.definition.id}: paid");
                    // The result ProcessPurchase returns is ignored, so Pending changes nothing
                    // here, while Unity IAP keeps a pending purchase open and delivers it again
                    // until it is confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
                else
                {
                    Host.Log($"purchase {product.definition.id}: unpaid");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            });

            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            /// <summary>
            /// Restoring always reports false and restores nothing, while Unity IAP on the App
            /// Store replays past purchases through ProcessPurchase and reports true on success.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => Host.Later(() => callback(false));
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => Host.Later(() =>
        {
            var store = new Store { listener = listener, products = builder.products };
            Host.Log("store ready: " + string.Join(", ", builder.products.all.Select(p => p.definition.id)));
            listener.OnInitialized(store, store);
        });

        // For a test only: the next purchase is answered as paid.
        public static void LetNextPurchaseThrough() => letNextThrough = true;

        internal static void Reset() => letNextThrough = false;
    }
}
