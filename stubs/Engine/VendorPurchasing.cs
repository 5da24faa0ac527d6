// Stand-in for Unity's in-app purchasing SDK and the store behind it (UnityEngine.Purchasing).
// Initialize answers at once with the products given; a product id found in the store's own small
// catalog gets its price and can be bought, any other id is unavailable. Every purchase is answered
// unpaid (OnPurchaseFailed with PaymentDeclined); only a test's own UnityPurchasing.AnswerPaid(true)
// makes the store answer paid. Initialize and purchases are recorded in Vendors.Calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        public decimal localizedPrice;
        public string isoCurrencyCode;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        internal bool availableToPurchase;
    }

    public class ProductCollection
    {
        public Product[] all;
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored here, unlike Unity, which builds the configuration from
        /// it.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The ProductType argument is dropped and the definition keeps only the id, while
            // Unity's ProductDefinition also records the type.
            definitions.Add(new ProductDefinition { id = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // The store's catalog: product id -> price in Turkish lira.
        static readonly Dictionary<string, decimal> catalog = new Dictionary<string, decimal>
        {
            { "noads", 9.99m },
            { "hint10", 4.99m },
            { "hint35", 12.99m },
            { "hint100", 29.99m },
            { "bundle1", 14.99m },
            { "bundle2", 24.99m },
            { "bundle3", 49.99m },
            { "advantage", 19.99m },
        };
        const string Currency = "TRY";
        static bool answerPaid;

        /// <summary>Test use only: true makes the store answer the next purchases paid.</summary>
        public static void AnswerPaid(bool paid) { answerPaid = paid; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Vendors.Record("UnityPurchasing.Initialize", null,
                new Dictionary<string, object> { { "products", string.Join(",", builder.definitions.Select(d => d.id)) } });
            var products = builder.definitions.Select(d => new Product
            {
                definition = d,
                availableToPurchase = catalog.ContainsKey(d.id),
                metadata = new ProductMetadata
                {
                    localizedPrice = catalog.TryGetValue(d.id, out decimal price) ? price : 0m,
                    isoCurrencyCode = catalog.ContainsKey(d.id) ? Currency : string.Empty,
                },
            }).ToArray();
            if (!products.Any(p => p.availableToPurchase))
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new Store(listener, new ProductCollection { all = products });
            listener.OnInitialized(store, store);
        }

        internal static void Reset() { answerPaid = false; }

        sealed class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                Vendors.Record("UnityPurchasing.InitiatePurchase", product.definition.id,
                    new Dictionary<string, object> { { "paid", answerPaid && product.availableToPurchase } });
                if (!product.availableToPurchase)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                }
                else if (!answerPaid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                else
                {
                    // The returned PurchaseProcessingResult is ignored, so answering Pending
                    // changes nothing here, while Unity keeps a pending purchase open until it is
                    // confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            }
        }
    }
}
