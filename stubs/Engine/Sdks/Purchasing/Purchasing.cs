// Stand-in for Unity IAP: initialisation succeeds on a later frame with the configured products, unpaid; a purchase fails unless a test set it paid through Player.
using System;
using System.Collections.Generic;
using Sdks.StandIn;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IAppleConfiguration : IStoreConfiguration
    {
        string appReceipt { get; }
        void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
            {
                instance = new StandardPurchasingModule();
            }
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        private readonly List<KeyValuePair<string, KeyValuePair<ProductType, IDs>>> added =
            new List<KeyValuePair<string, KeyValuePair<ProductType, IDs>>>();

        /// <summary>
        /// The modules are ignored; BuildProducts picks the store from Application.platform
        /// instead.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        /// <summary>A product added twice under one id keeps the last definition.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            added.RemoveAll(p => p.Key == id);
            added.Add(new KeyValuePair<string, KeyValuePair<ProductType, IDs>>(id, new KeyValuePair<ProductType, IDs>(type, storeIDs)));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            IStoreConfiguration config = new StandInAppleConfiguration();
            return config is T found ? found : default(T);
        }

        /// <summary>The store-specific id is the one for this platform's store, else the general id.</summary>
        internal Product[] BuildProducts()
        {
            bool apple = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer;
            string store = apple ? AppleAppStore.Name : GooglePlay.Name;
            var products = new Product[added.Count];
            for (int i = 0; i < added.Count; i++)
            {
                string id = added[i].Key;
                IDs ids = added[i].Value.Value;
                string storeId = ids != null ? ids.ForStore(store) : null;
                products[i] = new Product(new ProductDefinition(id, storeId ?? id, added[i].Value.Key));
            }
            return products;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>OnInitialized comes on a later frame, with the builder's products as they are now.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = builder.BuildProducts();
            SdkFrames.Post(() =>
            {
                // This always succeeds, even with no products, whereas real Unity IAP calls
                // OnInitializeFailed with NoProductsAvailable when none of them can be bought.
                var controller = new StandInStoreController(listener, new ProductCollection(products));
                listener.OnInitialized(controller, new StandInExtensionProvider());
            });
        }
    }

    internal sealed class StandInStoreController : IStoreController
    {
        private readonly IStoreListener listener;
        private readonly ProductCollection collection;

        public StandInStoreController(IStoreListener listener, ProductCollection collection)
        {
            this.listener = listener;
            this.collection = collection;
        }

        public ProductCollection products
        {
            get { return collection; }
        }

        /// <summary>
        /// On a later frame: ProcessPurchase with the receipt a test set for this product, else
        /// OnPurchaseFailed (PurchasingUnavailable; ProductUnavailable for a product not configured).
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            SdkFrames.Post(() =>
            {
                if (product == null || Array.IndexOf(collection.all, product) < 0)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                string receipt = PurchasingStandIn.PaidReceipt(product.definition);
                if (receipt == null)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                    return;
                }
                product.receipt = receipt;
                product.transactionID = PurchasingStandIn.NextTransaction();
                // The returned result is ignored. Real Unity IAP keeps a Pending purchase and
                // gives it to ProcessPurchase again on a later initialisation until
                // ConfirmPendingPurchase; here it is neither kept nor sent again.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
        }
    }

    internal sealed class StandInExtensionProvider : IExtensionProvider
    {
        private readonly IStoreExtension apple = new StandInAppleExtensions();

        public T GetExtension<T>() where T : IStoreExtension
        {
            return apple is T found ? found : default(T);
        }
    }

    /// <summary>Restoring finds nothing to restore: the callback gets true on a later frame.</summary>
    internal sealed class StandInAppleExtensions : IAppleExtensions
    {
        public void RestoreTransactions(Action<bool> callback)
        {
            // No ProcessPurchase call comes first, even for products a test set paid, whereas real
            // restoring sends each restored purchase to ProcessPurchase.
            SdkFrames.Post(() => callback(true));
        }
    }

    /// <summary>No app receipt (unpaid); promotional purchases never come.</summary>
    internal sealed class StandInAppleConfiguration : IAppleConfiguration
    {
        public string appReceipt
        {
            get { return ""; }
        }

        public void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback)
        {
        }
    }

    /// <summary>Paid state that only a test sets, through Player.SetStorePaid.</summary>
    internal static class PurchasingStandIn
    {
        private static readonly Dictionary<string, string> paid = new Dictionary<string, string>();
        private static int transactions;

        static PurchasingStandIn()
        {
            Player.ResetHooks += Reset;
        }

        public static void SetPaid(string productId, string receipt)
        {
            paid[productId] = receipt;
        }

        public static void Reset()
        {
            paid.Clear();
        }

        public static string PaidReceipt(ProductDefinition definition)
        {
            string receipt;
            if (paid.TryGetValue(definition.id, out receipt) || paid.TryGetValue(definition.storeSpecificId, out receipt))
            {
                return receipt;
            }
            return null;
        }

        public static string NextTransaction()
        {
            transactions++;
            return "standin-transaction-" + transactions;
        }
    }
}
