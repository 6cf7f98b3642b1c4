// Stand-in for Unity Purchasing (UnityEngine.Purchasing): a store that initializes with the products added and, reaching no real store, answers every purchase unpaid unless a test lets the next one pay.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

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

    /// <summary>
    /// The stores' own extensions; the code only keeps it.
    /// </summary>
    public interface IExtensionProvider
    {
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; }

        // One store only: its id is the product's own.
        public string storeSpecificId { get { return id; } }
    }

    public class ProductMetadata
    {
        // With no store to ask, every product costs the same token price.
        public string localizedPriceString { get { return "$0.01"; } }
    }

    public class Product
    {
        internal Product(string id)
        {
            definition = new ProductDefinition(id);
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> m_products = new Dictionary<string, Product>();

        internal void Add(Product product)
        {
            m_products[product.definition.id] = product;
        }

        internal int Count { get { return m_products.Count; } }

        /// <summary>
        /// The product with this id, or null.
        /// </summary>
        public Product WithID(string id)
        {
            Product product;
            m_products.TryGetValue(id, out product);
            return product;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection Products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new Product(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Set only by tests: the next purchase pays (ProcessPurchase runs) instead of being declined.
        /// It clears itself once used.
        /// </summary>
        public static bool NextPurchasePays;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener.OnInitialized(new StoreController(listener, builder.Products), new ExtensionProvider());
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener m_listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                m_listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (NextPurchasePays)
                {
                    NextPurchasePays = false;
                    m_listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }

        private class ExtensionProvider : IExtensionProvider
        {
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    // Nothing from receipt validation is used: this only gives ShopMgr's `using` a namespace to name.
    internal static class SecurityNamespace
    {
    }
}
