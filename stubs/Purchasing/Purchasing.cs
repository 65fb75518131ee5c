// Unity IAP stand-in (UnityEngine.Purchasing): a store that lists the products and answers every purchase unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlatformStandIn;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum AndroidStore
    {
        NotSpecified,
        GooglePlay,
        AmazonAppStore,
        SamsungApps
    }

    public enum AppStore
    {
        NotSpecified,
        GooglePlay,
        AmazonAppStore,
        SamsungApps,
        AppleAppStore,
        fake
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    /// <summary>Test hook: only a test's own call makes the store answer paid.</summary>
    public static class StoreStandIn
    {
        public static bool AnswerPaidForTests;
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) : this(id, id, type)
        {
        }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // Every product gets this fixed metadata here, unlike Unity IAP, which fills it from
            // the store's answer: a price of 0.99 EUR shown as €0.99, its id as the title and an
            // empty description. availableToPurchase is likewise always true here.
            metadata = new ProductMetadata("€0.99", definition.id, string.Empty, "EUR", 0.99m);
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        readonly Product[] _products;

        internal ProductCollection(IEnumerable<Product> products)
        {
            _products = products.ToArray();
        }

        public Product[] all { get { return _products; } }

        public HashSet<Product> set { get { return new HashSet<Product>(_products); } }

        public Product WithID(string id)
        {
            return _products.FirstOrDefault(p => p.definition.id == id);
        }

        public Product WithStoreSpecificID(string id)
        {
            return _products.FirstOrDefault(p => p.definition.storeSpecificId == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            // Each call builds a new module here, where Unity IAP hands back one shared instance.
            // appStore holds only the value passed to the overload below and stays NotSpecified
            // after this call, while Unity IAP reports the store it resolved for the platform.
            return new StandardPurchasingModule();
        }

        public static StandardPurchasingModule Instance(AppStore androidStore)
        {
            return new StandardPurchasingModule { appStore = androidStore };
        }

        public AppStore appStore { get; private set; }

        public AndroidStore androidStore { get; set; }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> _ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
                _ids[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class ConfigurationBuilder
    {
        ConfigurationBuilder()
        {
            products = new HashSet<ProductDefinition>();
        }

        public HashSet<ProductDefinition> products { get; private set; }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // Both module arguments are ignored in this stub, while Unity IAP builds the builder's
            // store from them.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Here only the ID listed for GooglePlay becomes storeSpecificId, on any platform, and
            // the IDs for other stores are dropped. Unity IAP picks the ID listed for the store it
            // is configured for.
            string storeId = id;
            if (storeIDs != null)
                foreach (var pair in storeIDs)
                    if (pair.Key == GooglePlay.Name)
                        storeId = pair.Value;
            products.RemoveWhere(p => p.id == id);
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Calls OnInitialized on a later frame with the products added to the builder (or
        /// OnInitializeFailed(NoProductsAvailable) when there are none).
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.Select(d => new Product(d)).ToList();
            FrameRunner.Later(() =>
            {
                if (products.Count == 0)
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else
                {
                    var store = new LocalStore(listener, products);
                    listener.OnInitialized(store, store);
                }
            });
        }
    }

    /// <summary>
    /// The store: every purchase fails on a later frame with PaymentDeclined, unless a test set
    /// StoreStandIn.AnswerPaidForTests; then ProcessPurchase gets the product with a receipt. Restore
    /// finds nothing to restore.
    /// </summary>
    sealed class LocalStore : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions, IAppleExtensions
    {
        readonly IStoreListener _listener;
        readonly HashSet<Product> _pending = new HashSet<Product>();

        public LocalStore(IStoreListener listener, IEnumerable<Product> products)
        {
            _listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            if (product == null)
            {
                FrameRunner.Later(() => _listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            InitiatePurchase(product);
        }

        public void InitiatePurchase(Product product)
        {
            FrameRunner.Later(() =>
            {
                if (product == null || !products.all.Contains(product))
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                else if (_pending.Contains(product))
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                else if (!StoreStandIn.AnswerPaidForTests)
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                else
                {
                    product.transactionID = Guid.NewGuid().ToString("N");
                    // The Payload here is a fixed word, where Unity IAP puts the store's own
                    // receipt, so no store-signed data is present to verify.
                    product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"test\"}";
                    if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                        _pending.Add(product);
                }
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            _pending.Remove(product);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            FrameRunner.Later(() => callback(true));
        }
    }
}
