// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that is not rebuilt here:
// it initializes at once and answers every purchase unpaid, through OnPurchaseFailed. Nothing in
// it can be switched to paid.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Products added to the builder are the only ones the store controller can find by id.
    /// Initialize calls OnInitialized before it returns, whereas Unity IAP answers only after the
    /// store replies. ConfigurationBuilder.Instance ignores the modules it is given.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public string transactionID { get; }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product(new ProductDefinition(id, type)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new StoreController(listener, builder.products), new Extensions());

        sealed class Extensions : IExtensionProvider { }

        sealed class StoreController : IStoreController
        {
            readonly IStoreListener listener;
            readonly ProductCollection products;
            public StoreController(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                var reason = product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
                Debug.Log($"Store: {productId} not paid ({reason})");
                // Unity IAP reports a purchase result later, but here OnPurchaseFailed runs before
                // InitiatePurchase returns, so ProcessPurchase is never reached.
                listener.OnPurchaseFailed(product, reason);
            }
        }
    }
}
