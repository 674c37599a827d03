// Replacement for Unity IAP (UnityEngine.Purchasing): a plain store that lists the configured products and never takes payment, written from the scripts' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class MacAppStore { public const string Name = "MacAppStore"; }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }

    public interface IStoreConfiguration { }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }

    // Store-specific ids of one product: Add(id, storeName), as in a collection initializer.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public bool availableToPurchase { get; internal set; }
        public bool hasReceipt => receipt != null;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        internal Product(ProductDefinition definition, bool available) { this.definition = definition; availableToPurchase = available; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    // The module picks the store the product ids are looked up for (Google Play here).
    public class StandardPurchasingModule
    {
        internal string storeName = GooglePlay.Name;
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        sealed class GooglePlayConfig : IGooglePlayConfiguration { public string publicKey; public void SetPublicKey(string key) => publicKey = key; }

        internal readonly StandardPurchasingModule module;
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        readonly List<IStoreConfiguration> configs = new List<IStoreConfiguration> { new GooglePlayConfig() };

        ConfigurationBuilder(StandardPurchasingModule module) { this.module = module; }
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder(module);

        // A product id added again replaces the earlier definition.
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            var specific = storeIDs.FirstOrDefault(p => p.Key == module.storeName).Value ?? id;
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, specific, type));
            return this;
        }

        /// <summary>
        /// Only the Google Play configuration exists here, so asking for any other store's
        /// configuration throws from First. Unity IAP also supplies configurations for its other
        /// stores.
        /// </summary>
        public T Configure<T>() where T : IStoreConfiguration => configs.OfType<T>().First();
    }

    public static class UnityPurchasing
    {
        // Answers at once: OnInitialized with a controller over the configured products, or OnInitializeFailed when there are none.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Host.storeLog.Add("initialize " + string.Join(",", builder.products.Select(p => p.id)));
            if (builder.products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
            var store = new Store(listener, builder.products.Select(d => new Product(d, true)).ToArray());
            Host.stores[listener] = store;
            listener.OnInitialized(store, store);
        }
    }

    sealed class Store : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;
        public ProductCollection products { get; }
        internal Store(IStoreListener listener, Product[] all) { this.listener = listener; products = new ProductCollection(all); }

        public void InitiatePurchase(string productId) =>
            InitiatePurchase(products.WithID(productId) ?? new Product(new ProductDefinition(productId, productId, ProductType.Consumable), false));

        // Fails with PaymentDeclined unless the host let this product's next purchase through.
        public void InitiatePurchase(Product product)
        {
            var id = product.definition.id;
            if (!product.availableToPurchase) { Host.storeLog.Add("purchase " + id + " unavailable"); listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
            if (!Host.storePasses.Remove(id)) { Host.storeLog.Add("purchase " + id + " declined"); listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
            product.transactionID = Guid.NewGuid().ToString("N");
            // The "Store" field here holds the product's store-specific id, and there is no
            // "Payload". Unity IAP's receipt names the store in "Store" and carries the store's
            // own receipt in "Payload".
            product.receipt = "{\"Store\":\"" + product.definition.storeSpecificId + "\",\"TransactionID\":\"" + product.transactionID + "\"}";
            var result = listener.ProcessPurchase(new PurchaseEventArgs(product));
            Host.storeLog.Add("purchase " + id + " paid, " + (result == PurchaseProcessingResult.Complete ? "complete" : "pending"));
        }
    }
}
