// Stand-in for Unity IAP (UnityEngine.Purchasing): not its code; written from what the game's scripts call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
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
        Unknown,
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public ProductDefinition(string id, ProductType type) : this(id, id, type)
        {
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

    /// <summary>A product as the store knows it; the receipt is set by a purchase.</summary>
    public class Product
    {
        internal Product(ProductDefinition aDefinition, ProductMetadata aMetadata)
        {
            definition = aDefinition;
            metadata = aMetadata;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; internal set; }
        /// <summary>
        /// True exactly when the product has metadata, which the billing service gives only to
        /// products a test listed with SetProduct; in Unity IAP the store sets this flag itself
        /// instead of deriving it from metadata.
        /// </summary>
        public bool availableToPurchase { get { return metadata != null; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        private readonly List<Product> mProducts;

        internal ProductCollection(List<Product> aProducts)
        {
            mProducts = aProducts;
        }

        public Product[] all { get { return mProducts.ToArray(); } }

        public Product WithID(string id)
        {
            return mProducts.FirstOrDefault(p => p.definition.id == id);
        }

        public Product WithStoreSpecificID(string id)
        {
            return mProducts.FirstOrDefault(p => p.definition.storeSpecificId == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product aProduct)
        {
            purchasedProduct = aProduct;
        }

        public Product purchasedProduct { get; private set; }
    }
}
