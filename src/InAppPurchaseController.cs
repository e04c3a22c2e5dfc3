using System;
using System.Collections.Generic;
using BelmeZa;
using com.garrarel.conman.shop.type;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The in-app purchase store listener of the shop module. Initialize registers with the store every
/// SKU of the in-app shops (full-price SKUs too, for the sale banners); Initialized or
/// InitializationFailed tells how it went. Each purchase, completed or failed, is handed to
/// PurchaseProcessCompleted, whose answer says whether the store may consider it delivered.
/// </summary>
public class InAppPurchaseController : MonoBehaviour, IStoreListener
{
    public enum EPurchaseStatusCode : byte
    {
        Success,
        UserCancelled,
        Failed,
    }

    public event Action Initialized;
    public event Action<InitializationFailureReason> InitializationFailed;

    /// <summary>
    /// Called with each purchased or failed product. Without a handler a purchase stays pending.
    /// </summary>
    public Func<Product, EPurchaseStatusCode, PurchaseProcessingResult> PurchaseProcessCompleted { get; set; }

    private IStoreController mStoreController;

    public bool IsInitialized
    {
        get { return mStoreController != null; }
    }

    public void Initialize()
    {
        if (IsInitialized)
            return;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        List<InAppShop> shopList = TemplateManager.Instance.GetTemplateList<InAppShop>();
        for (int i = 0; i < shopList.Count; i++)
        {
            if (shopList[i].shopItemList == null)
                continue;

            for (int j = 0; j < shopList[i].shopItemList.Count; j++)
            {
                var item = shopList[i].shopItemList[j];
                if (!string.IsNullOrEmpty(item.inAppSku))
                    builder.AddProduct(item.inAppSku, ProductType.Consumable);
                if (!string.IsNullOrEmpty(item.fullPriceInAppSku))
                    builder.AddProduct(item.fullPriceInAppSku, ProductType.Consumable);
            }
        }

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Starts buying the product; the answer comes through PurchaseProcessCompleted. Before the store
    /// is initialized nothing can be bought and the request is only logged.
    /// </summary>
    public void Purchase(string aProductId)
    {
        if (!IsInitialized)
        {
            Debug.LogError("InAppPurchaseController::Purchase - the store is not initialized, cannot buy " + aProductId);
            return;
        }

        mStoreController.InitiatePurchase(aProductId);
    }

    public bool IsProductAvailable(string aProductId)
    {
        Product product = GetProduct(aProductId);
        return product != null && product.availableToPurchase;
    }

    /// <summary>
    /// The store's price of the product, or null when the store does not sell it.
    /// </summary>
    public ProductMetadata GetInAppPurchasePrice(string aProductId)
    {
        Product product = GetProduct(aProductId);
        return product == null || !product.availableToPurchase ? null : product.metadata;
    }

    private Product GetProduct(string aProductId)
    {
        if (!IsInitialized || string.IsNullOrEmpty(aProductId))
            return null;
        return mStoreController.products.WithID(aProductId);
    }

    // --------------- IStoreListener ---------------

    public void OnInitialized(IStoreController aController, IExtensionProvider aExtensions)
    {
        mStoreController = aController;
        if (Initialized != null)
            Initialized();
    }

    public void OnInitializeFailed(InitializationFailureReason aError)
    {
        if (InitializationFailed != null)
            InitializationFailed(aError);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs aEventArgs)
    {
        return RaisePurchaseProcessCompleted(aEventArgs.purchasedProduct, EPurchaseStatusCode.Success);
    }

    public void OnPurchaseFailed(Product aProduct, PurchaseFailureReason aReason)
    {
        if (aProduct == null)
        {
            Debug.LogError("InAppPurchaseController::OnPurchaseFailed - unknown product (" + aReason + ")");
            return;
        }

        RaisePurchaseProcessCompleted(aProduct, aReason == PurchaseFailureReason.UserCancelled
                                                    ? EPurchaseStatusCode.UserCancelled
                                                    : EPurchaseStatusCode.Failed);
    }

    private PurchaseProcessingResult RaisePurchaseProcessCompleted(Product aProduct, EPurchaseStatusCode aStatusCode)
    {
        if (PurchaseProcessCompleted == null)
            return PurchaseProcessingResult.Pending;
        return PurchaseProcessCompleted(aProduct, aStatusCode);
    }
}
