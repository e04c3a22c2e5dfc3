// Stand-in for Unity IAP (UnityEngine.Purchasing): not its code; written from what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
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
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_Instance;
        }
    }

    public class ConfigurationBuilder
    {
        private ConfigurationBuilder()
        {
            products = new List<ProductDefinition>();
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public List<ProductDefinition> products { get; private set; }

        /// <summary>A product added twice is kept once.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (products.All(p => p.id != id))
                products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers at once, through the listener (see BillingService).</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null) throw new ArgumentNullException("listener");
            if (builder == null) throw new ArgumentNullException("builder");
            BillingService.Initialize(listener, builder);
        }
    }

    /// <summary>
    /// The stand-in's billing service (not part of Unity IAP). It is closed until a test opens it:
    /// initializing then fails with PurchasingUnavailable. Once open, it sells the products a test
    /// listed with SetProduct (initializing fails with NoProductsAvailable if the game asks for none
    /// of them). A purchase waits until the test calls Pay (the game's listener gets the product with
    /// a receipt) or Cancel (the purchase fails as cancelled by the user); nothing is ever paid
    /// otherwise.
    /// </summary>
    public static class BillingService
    {
        private static readonly Dictionary<string, ProductMetadata> s_Catalog = new Dictionary<string, ProductMetadata>();
        private static StoreController s_Controller;
        private static int s_NextTransaction;

        public static bool IsOpen { get; private set; }

        /// <summary>Products the listener has not confirmed yet (ProcessPurchase answered Pending).</summary>
        public static List<Product> UnconfirmedPurchases { get; private set; }

        /// <summary>The product id of the purchase waiting for Pay or Cancel, or null.</summary>
        public static string WaitingPurchase { get; private set; }

        static BillingService()
        {
            UnconfirmedPurchases = new List<Product>();
        }

        /// <summary>Closes the service and forgets its products, purchases and listener.</summary>
        public static void Reset()
        {
            IsOpen = false;
            s_Catalog.Clear();
            s_Controller = null;
            WaitingPurchase = null;
            UnconfirmedPurchases.Clear();
        }

        public static void Open()
        {
            IsOpen = true;
        }

        public static void SetProduct(string aProductId, decimal aPrice, string aIsoCurrencyCode)
        {
            string priceString = aPrice.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " " + aIsoCurrencyCode;
            s_Catalog[aProductId] = new ProductMetadata(priceString, aProductId, aProductId, aIsoCurrencyCode, aPrice);
        }

        internal static void Initialize(IStoreListener aListener, ConfigurationBuilder aBuilder)
        {
            if (!IsOpen)
            {
                aListener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }

            var products = aBuilder.products
                .Select(d => new Product(d, s_Catalog.ContainsKey(d.storeSpecificId) ? s_Catalog[d.storeSpecificId] : null))
                .ToList();
            if (!products.Any(p => p.availableToPurchase))
            {
                aListener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            s_Controller = new StoreController(aListener, new ProductCollection(products));
            aListener.OnInitialized(s_Controller, new ExtensionProvider());
        }

        /// <summary>Pays for the waiting purchase; false when none waits.</summary>
        public static bool Pay()
        {
            if (WaitingPurchase == null || s_Controller == null) return false;
            Product product = s_Controller.products.WithID(WaitingPurchase);
            WaitingPurchase = null;

            string transactionId = "stand-in-" + (++s_NextTransaction);
            string payload = "{\"json\":\"{\\\"orderId\\\":\\\"" + transactionId + "\\\",\\\"productId\\\":\\\"" + product.definition.storeSpecificId + "\\\"}\",\"signature\":\"\"}";
            product.transactionID = transactionId;
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + transactionId + "\",\"Payload\":" + System.Text.Json.JsonSerializer.Serialize(payload) + "}";

            if (s_Controller.Listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                UnconfirmedPurchases.Add(product);
            return true;
        }

        /// <summary>The user cancels the waiting purchase; false when none waits.</summary>
        public static bool Cancel()
        {
            if (WaitingPurchase == null || s_Controller == null) return false;
            Product product = s_Controller.products.WithID(WaitingPurchase);
            WaitingPurchase = null;
            s_Controller.Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
            return true;
        }

        private class ExtensionProvider : IExtensionProvider
        {
        }

        private class StoreController : IStoreController
        {
            public readonly IStoreListener Listener;

            public StoreController(IStoreListener aListener, ProductCollection aProducts)
            {
                Listener = aListener;
                products = aProducts;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                InitiatePurchase(products.WithID(productId));
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase)
                {
                    Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (WaitingPurchase != null)
                {
                    Listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                    return;
                }
                WaitingPurchase = product.definition.id;
            }

            public void ConfirmPendingPurchase(Product product)
            {
                UnconfirmedPurchases.Remove(product);
            }
        }
    }
}
