// Stand-in for Unity IAP (UnityEngine.Purchasing), the app store: it knows the products it was
// configured with and answers every purchase as unpaid (OnPurchaseFailed, PaymentDeclined).
// Also the empty namespaces the game imports: UnityEngine.Networking and UnityEngine.Video.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public bool availableToPurchase { get { return true; } }
        /// <summary>
        /// No receipt is ever given, since no purchase completes here; Unity fills these in after a
        /// purchase.
        /// </summary>
        public string receipt { get { return null; } }
        public string transactionID { get { return null; } }
        public bool hasReceipt { get { return false; } }
    }

    public class ProductCollection
    {
        private readonly List<Product> mProducts = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition d in definitions) mProducts.Add(new Product(d));
        }

        public Product[] all { get { return mProducts.ToArray(); } }

        public Product WithID(string id) { return mProducts.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> mProducts = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            mProducts.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener hears OnInitialized at once, before Initialize returns, and never
            // OnInitializeFailed; Unity answers later, once the store has replied.
            listener.OnInitialized(new UnpaidStore(listener, new ProductCollection(builder.mProducts)), new NoExtensions());
        }

        private class NoExtensions : IExtensionProvider { }

        private class UnpaidStore : IStoreController
        {
            private readonly IStoreListener mListener;

            public UnpaidStore(IStoreListener listener, ProductCollection products)
            {
                mListener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            /// <summary>
            /// Every purchase fails as PaymentDeclined without ProcessPurchase being called, where
            /// Unity would go to the store and call ProcessPurchase on success.
            /// </summary>
            public void InitiatePurchase(Product product) { mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); }

            public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId)); }

            public void ConfirmPendingPurchase(Product product) { }
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>No network behind it; present because the game imports the namespace.</summary>
    public class UnityWebRequest : IDisposable
    {
        public UnityWebRequest(string url) { this.url = url; }
        public string url { get; }
        public void Dispose() { }
    }
}

namespace UnityEngine.Video
{
    /// <summary>Plays nothing; present because the game imports the namespace.</summary>
    public class VideoPlayer : Behaviour { }
}
