// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that is not rebuilt: Initialize
// answers OnInitialized on the next frame with the builder's products, every one unpaid (no receipt).
// Only a test's own call, through the internal receipts set, may give a product a receipt.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, UserCancelled, PaymentDeclined, Unknown }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class PurchaseEventArgs { }

    public class Product
    {
        internal string id;

        public bool hasReceipt => UnityPurchasing.receipts.Contains(id);
    }

    public class ProductCollection
    {
        internal List<Product> all;

        public Product WithID(string id) => all.Find(p => p.id == id);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The product type is ignored in this stub, while Unity IAP keeps it in the product's
        /// definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { id = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        internal static HashSet<string> receipts = new HashSet<string>();

        class Store : IStoreController, IExtensionProvider
        {
            public ProductCollection products { get; set; }
        }

        /// <summary>
        /// This stub never calls OnInitializeFailed, which Unity IAP calls when the store can't be
        /// set up.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Engine.nextFrame.Add(() =>
            {
                var store = new Store { products = new ProductCollection { all = builder.products } };
                Debug.Log("Store: " + builder.products.Count + " product(s), " + builder.products.FindAll(p => p.hasReceipt).Count + " paid");
                listener.OnInitialized(store, store);
            });
        }
    }
}
