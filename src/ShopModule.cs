/*
 * Runs the game's shops. It loads shop templates, lists the enabled items in each shop, and
 * carries out two kinds of purchase: soft or hard currency purchases, which finish at once, and
 * store in-app purchases, which go through a network ping and the InAppPurchaseController before
 * returning in OnPurchaseProcessCompleted. Every purchase keeps its item, bundle, price and
 * currency in shared fields that the later steps read, so only one transaction can be in progress
 * at a time. Both paths grant the enabled bundle items, save the state, log analytics and finish
 * in RaiseTransactionProcessed. Shop visits are measured from OpenShop to OnShopClosed.
 */
using Allalor.ConMan.Tutorial;
using BelmeZa;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Assertions;
using com.garrarel.conman.shop.configuration;

public class ShopModule : ConfigurableModule<ShopModule, ShopConfiguration>
{
    [HideInInspector]
    public int ShopInventoryMultiplier = 1;
    /// <summary>
    /// Status passed to TransactionProcessed. CancelledByUser comes only from the store path,
    /// InsufficientFund only from OnInsufficientFundClosed, and NoNetworkAvailable only from
    /// OnNetworkAnswer.
    /// </summary>
    public enum ETransactionStatusCode : byte
    {
        Success,
        InsufficientFund,
        CancelledByUser,
        NoNetworkAvailable,
        UnknownError,
    }

    /// <summary>
    /// Holds sale windows in the shop items' order field order. IsWithinConBagSaleRange reads only
    /// index 0 and drops it once it has expired.
    /// </summary>
    private readonly List<ConBagSaleInformation> mInComingConBagSales = new List<ConBagSaleInformation>(4);
    private struct ConBagSaleInformation
    {
        /// <summary>
        /// Both timestamps come from TimeModule.ToTimestamp and are compared against
        /// TimeModule.ServerTimestamp.
        /// </summary>
        public double StartTimestamp;
        public double EndTimestamp;
    }

    // --------------- EVENTS ---------------

    public event Action<bool> TransactionProcessing;
    /// <summary>
    /// Raised once when a transaction ends, after mTransactionProcessing has been cleared.
    /// </summary>
    public event Action<ETransactionStatusCode> TransactionProcessed;

    // --------------- PROPERTIES ---------------

    public com.garrarel.conman.shop.configuration.ShopConfiguration Configuration { get; private set; }
    public ConsoleLog Log { get; private set; }
    /// <summary>
    /// Set to true only by the controller's Initialized callback. Nothing in this class sets it
    /// back to false.
    /// </summary>
    public bool IsInAppPurchasesAvailable { get; private set; }

    /// <summary>
    /// Both lists are reloaded on every template update and searched by referenceId.
    /// </summary>
    List<com.garrarel.conman.shop.type.Shop> mShopList;
    List<com.garrarel.conman.shop.type.InAppShop> mInAppShopList;

    // --------------- VARIABLES ---------------

    private EShop mCurrentShop;
    private bool mTransactionProcessing = false;
    private com.garrarel.conman.shop.type.item.AbstractShopItem mItem;
    private com.garrarel.conman.shop.bundle.ShopBundle mBundle;
    /// <summary>
    /// Null for in-app purchases. RaiseTransactionProcessed and LogTransactionAnalytic use this
    /// null to skip the hard currency spend logic.
    /// </summary>
    private Currency mPlayerCurrency;
    /// <summary>
    /// Price after the modifier. It is 0 for in-app purchases, where the store charges the player.
    /// </summary>
    private int mPrice;
    /// <summary>
    /// Has the form "PurchaseBundle" plus the bundle referenceId. It is sent with the hard currency
    /// spend tracking.
    /// </summary>
    private string mTransactionContext;
    private InAppPurchaseController mInAppPurchaseController;
    private ShopItemModifierController mShopItemModifierController;
    
    /// <summary>
    /// Balances taken at the start of ExecuteTransaction and reported in the shopItemTransaction
    /// event.
    /// </summary>
    private int mSoftCurrencyBefore;
    private int mHardCurrencyBefore;
    /// <summary>
    /// Whole seconds of session play time when the shop opened. SendShopClosedAnalyticsEvent
    /// subtracts this value to get the visit length.
    /// </summary>
    private int mShopVisitStart;
    private int mAmountOfCompletedTransaction;
    private int mAmountOfCancelledTransaction;

    // --------------- METHODS ---------------

    protected override void Destroy()
	{
	}
	
	protected override void OnModuleReady()
	{
        // Log must be set before OnSaveStateLoaded, which logs missing components through it.
        Log = Logger.GetConsoleLog(ELogCategory.Shop);
        mCurrentShop = EShop.None;
	}
	
	/// <summary>
	/// Rebuilds the shop data on each template update. StoreIncomingConBagSales reads Configuration
	/// and mShopList, so it must run after both are loaded.
	/// </summary>
	protected override void OnTemplateFilesUpdated()
	{
        mShopList = TemplateManager.Instance.GetTemplateList<com.garrarel.conman.shop.type.Shop>();
        mInAppShopList = TemplateManager.Instance.GetTemplateList<com.garrarel.conman.shop.type.InAppShop>();
		
		// Uses the override's data only when IsConfigurationOverride is set. Otherwise the first
		// ShopConfiguration template is used.
		Configuration = IsConfigurationOverride ? m_ConfigurationOverride.Data
                                                : TemplateManager.Instance.GetFirstTemplate<com.garrarel.conman.shop.configuration.ShopConfiguration>();

        if (m_ConfigurationOverride != null) 
            ShopInventoryMultiplier = m_ConfigurationOverride.ShopInventoryMultiplier;

        // OnSaveStateLoaded removes itself on its first call, so the controllers are wired once
        // for each subscription made here.
        SaveModule.Instance.SaveStateLoaded += OnSaveStateLoaded;
        StoreIncomingConBagSales();
	}

	private void OnSaveStateLoaded(GenericSaveState aSaveState)
	{
        SaveModule.Instance.SaveStateLoaded -= OnSaveStateLoaded;

        mInAppPurchaseController = GetComponent<InAppPurchaseController>();
        if (mInAppPurchaseController != null)
        {
            mInAppPurchaseController.Initialized += OnInAppPurchasesInitialized;
            mInAppPurchaseController.InitializationFailed += OnInAppPurchasesInitializationFailed;
            // Assigned with = rather than +=, so this class is the only handler and supplies the
            // PurchaseProcessingResult that the controller returns to the store.
            mInAppPurchaseController.PurchaseProcessCompleted = OnPurchaseProcessCompleted;

            // Initialize is called only after Initialized and InitializationFailed have handlers,
            // so neither outcome is missed.
            mInAppPurchaseController.Initialize();
        }
        else Log.Log("'InAppPurchaseController' component is missing. In-App Purchases won't be available.", ELogLevel.Error);

        // This controller is optional. Without it the price modifier is 1 and the hard currency
        // shop id is 2.
        mShopItemModifierController = GetComponent<ShopItemModifierController>();
        if (mShopItemModifierController == null)
            Log.Log("'ShopItemModifierController' component is missing. Modification to shop item price will be unavailable.", ELogLevel.Error);
    }
	
	protected override void OnSaveStateUnloaded()
	{
	}


    public void PurchaseIAP(string aProductId)
    {
        // Goes straight to the store without RequestInAppTransaction or the network check. The
        // completion callback then resolves the bundle through AssignBundleFromProductId.
        mInAppPurchaseController.Purchase(aProductId);
    }

    public void SetCurrentShopType(EShop aShopType)
    {
        mCurrentShop = aShopType;
        // Recording the shop type also increments that shop's visit counter.
        UpdateShopVisitAnalytic(aShopType);
    }

    public void OpenShop(int aShop)
    {
        // Every open pauses the convention, and OnShopClosed resumes it once for each close.
        ConventionModule.Instance.PauseConvention();

        StartCoroutine(OpenShopCoroutine(aShop));
    }

    /// <summary>
    /// The coroutine ends at once with yield break, so all of its body runs during the
    /// StartCoroutine call.
    /// </summary>
    private IEnumerator OpenShopCoroutine(int aShop)
    {
        mShopVisitStart = (int) TimeModule.Instance.SessionPlayTime;
        mAmountOfCompletedTransaction = 0;
        mAmountOfCancelledTransaction = 0;
        // Removing the handler before adding it keeps a single subscription when shops are opened
        // on top of each other.
        ShopUtil.ShopClosed -= OnShopClosed;
        ShopUtil.ShopClosed += OnShopClosed;

        ShopUtil.OpenShop(aShop);
        yield break;
    }

    public void OpenShop(EShop aShop)
    {
        OpenShop((int) aShop);
    }

    /// <summary>
    /// Every close bundles up the UI asset, sends the close event and resumes the convention. Only
    /// when no shop is left open does it unsubscribe and clear mCurrentShop.
    /// </summary>
    private void OnShopClosed()
    {
        ResourcesLoader.Instance.CloseBundle(ResourceModule.Instance.Ui.GetShopUIAssetBundleName());
        SendShopClosedAnalyticsEvent();
        ConventionModule.Instance.ResumeConvention();

        if (ShopUtil.HasOpenShop)
            return;

        ShopUtil.ShopClosed -= OnShopClosed;
        mCurrentShop = EShop.None;
    }

    public com.garrarel.conman.shop.type.Shop GetShop(int aShop)
    {
        // The enum value is mapped to a template referenceId first. List.Find returns null when no
        // template has that id.
        int shopReferenceId = GetShopIdByType((EShop) aShop);
        return mShopList.Find(shop => shop.referenceId == shopReferenceId);
    }

    public com.garrarel.conman.shop.type.Shop GetShop(EShop aShop)
    {
        return GetShop((int) aShop);
    }

    public com.garrarel.conman.shop.type.InAppShop GetInAppShop(int aShop)
    {
        // A missing controller, reported by the assertion throwing, makes this return null.
        try
        {
            Assert.IsNotNull(mInAppPurchaseController);
        }
        catch (AssertionException)
        {
            return null;
        }

        int shopReferenceId = GetShopIdByType((EShop) aShop);
        return mInAppShopList.Find(inAppShop => inAppShop.referenceId == shopReferenceId);
    }

    public com.garrarel.conman.shop.type.InAppShop GetInAppShop(EShop aShop)
    {
        return GetInAppShop((int) aShop);
    }

    /// <summary>
    /// Callers get null from GetShop when no template matches, and this method then throws on
    /// shop.shopItemList.
    /// </summary>
    public List<com.garrarel.conman.shop.type.item.ShopItem> GetShopItemList(int aShop)
    {
        com.garrarel.conman.shop.type.Shop shop = GetShop(aShop);

        var result = new List<com.garrarel.conman.shop.type.item.ShopItem>();
        var itemList = shop.shopItemList.FindAll(item => item.enabled);

        // The list is repeated and then sorted by order. Items A (order 1) and B (order 2) with a
        // multiplier of 2 give A, A, B, B. List.Sort is not stable, so items with equal order may
        // swap places.
        for (int i = 0; i < ShopInventoryMultiplier; i++)
            result.AddRange(itemList);

        result.Sort((x, y) => x.order.CompareTo(y.order));
        return result;
    }

    public List<com.garrarel.conman.shop.type.item.ShopItem> GetShopItemList(EShop aShop)
    {
        return GetShopItemList((int) aShop);
    }

    public List<com.garrarel.conman.shop.type.item.InAppShopItem> GetInAppShopItemList(int aShop)
    {
        try
        {
            Assert.IsNotNull(mInAppPurchaseController);
        }
        catch (AssertionException)
        {
            return null;
        }

        com.garrarel.conman.shop.type.InAppShop shop = GetInAppShop(aShop);

        var result = new List<com.garrarel.conman.shop.type.item.InAppShopItem>();
        // An unknown in-app shop gives an empty list instead of throwing.
        var itemList = shop == null ? new List<com.garrarel.conman.shop.type.item.InAppShopItem>()
                                    : shop.shopItemList.FindAll(item => item.enabled);
        // Items whose SKU the store does not report as available are removed before the list is
        // repeated.
        itemList = itemList.FindAll(x => mInAppPurchaseController.IsProductAvailable(x.inAppSku));

        for (int i = 0; i < ShopInventoryMultiplier; i++)
            result.AddRange(itemList);

        result.Sort((x, y) => x.order.CompareTo(y.order));
        return result;
    }

    public List<com.garrarel.conman.shop.type.item.InAppShopItem> GetInAppShopItemList(EShop aShop)
    {
        return GetInAppShopItemList((int)aShop);
    }

    public bool AssignBundleFromProductId(string aProductId)
    {
        // A bundle already stored, for example by RequestInAppTransaction, is used as it is and no
        // lookup is done.
        if (mBundle != null)
            return true;

        // Find matching template in 'hard currency' shop list
        /**
            Keep both searches (hard currency and special offer shop), as the bundle could come from 
            either in case of a special offer. It might be specified later on that those special offer
            shop item bundle comes from 'special offer', but it is not the case as of now.

            Also in case of a special offer, keep in mind that 'SpecialOffer' IS actualy for your 
            purchase and doesn't behave like other shops. For maintenability sake, hence the validation
            method call on the first line.
         **/
        if (FindSkuInShop((EShop) GetHardCurrencyShopId(), aProductId))
            return true;

        // Searched only when the hard currency shop has no matching SKU.
        if (FindSkuInShop(EShop.SpecialOffer, aProductId))
            return true;

        return false;
    }

    /// <summary>
    /// On the first SKU match, this sets both mItem and mBundle, which the completion path then
    /// reads.
    /// </summary>
    private bool FindSkuInShop(EShop shop, string aProductId)
    {
        var shopItems = GetInAppShopItemList(shop);
        for (int i = 0; i < shopItems.Count; i++)
        {
            if (shopItems[i].inAppSku == aProductId)
            {
                mItem = shopItems[i];
                mBundle = TemplateManager.Instance.GetTemplate<com.garrarel.conman.shop.bundle.ShopBundle>(mItem.bundle);
                return true;
            }
        }

        return false;
    }

    public void CancelTransaction(com.garrarel.conman.shop.type.item.AbstractShopItem aItem)
    {
        // Only counts the cancellation for the shopClosed event. It does not change any
        // transaction field.
        mAmountOfCancelledTransaction++;
    }

    /// <summary>
    /// Handles currency purchases, which complete immediately. It returns false and raises only
    /// TransactionProcessing(false) when funds are short. TransactionProcessed is not raised on
    /// that path here.
    /// </summary>
    public bool RequestTransaction(com.garrarel.conman.shop.type.item.ShopItem aItem, float aPriceModifier = 1, com.garrarel.conman.shop.bundle.ShopBundle shopBundle = null)
    {
        if (shopBundle == null)
            shopBundle = TemplateManager.Instance.GetTemplate<com.garrarel.conman.shop.bundle.ShopBundle>(aItem.bundle);

        mTransactionProcessing = true;
        mItem = aItem;
        mBundle = shopBundle;
        mPrice = NCalcUtil.Evaluate(aItem.priceFormula, 0);
        // A formula result of 150 with a modifier of 0.75 gives 112.5. Mathf.RoundToInt rounds
        // halves to the even number, so the price is 112.
        mPrice = ApplyPriceModifier(mPrice, aPriceModifier);
        mPlayerCurrency = InventoryModule.Instance.GetCurrency((ECurrencyType) aItem.currencyType);
        mTransactionContext = "PurchaseBundle" + mBundle.referenceId;

        // Having exactly the price is enough.
        bool playerHaveEnough = mPlayerCurrency.Quantity >= mPrice;
        RaiseTransactionProcessing(playerHaveEnough);

        if (playerHaveEnough)
            ExecuteTransaction();

        return playerHaveEnough;
    }

    private int ApplyPriceModifier(int aPrice, float aModifier)
    {
        var result = Mathf.RoundToInt(aPrice * aModifier);
        return result;
    }

    /// <summary>
    /// Always returns true, because the real outcome arrives later through TransactionProcessed.
    /// mPrice and mPlayerCurrency are cleared so the hard currency analytics do not count this
    /// purchase.
    /// </summary>
    public bool RequestInAppTransaction(com.garrarel.conman.shop.type.item.InAppShopItem aItem)
    {
        mPrice = 0;
        mPlayerCurrency = null;
        mTransactionProcessing = true;
        mItem = aItem;
        mBundle = TemplateManager.Instance.GetTemplate<com.garrarel.conman.shop.bundle.ShopBundle>(aItem.bundle);
        RaiseTransactionProcessing(true);

        // OnNetworkAnswer receives the ping result and either starts the store purchase or ends
        // the transaction.
        NetworkChecker.Instance.Ping(OnNetworkAnswer);

        return true;
    }

    private void OnNetworkAnswer(bool aIsNetworkAvailable)
    {
        // A closed store takes no purchase: it is answered as a purchase the store failed.
        if (aIsNetworkAvailable && mInAppPurchaseController.IsInitialized)
        {
            // mItem holds the InAppShopItem stored by RequestInAppTransaction.
            var item = (com.garrarel.conman.shop.type.item.InAppShopItem)mItem;
            mInAppPurchaseController.Purchase(item.inAppSku);
        }
        else
        {
            RaiseTransactionProcessed(aIsNetworkAvailable ? ETransactionStatusCode.UnknownError : ETransactionStatusCode.NoNetworkAvailable);
        }
    }

    /// <summary>
    /// Chooses the path by the item's runtime type. The in-app path ignores aPriceModifier and
    /// shopBundle.
    /// </summary>
    public bool RequestTransaction(com.garrarel.conman.shop.type.item.AbstractShopItem aItem, float aPriceModifier = 1, com.garrarel.conman.shop.bundle.ShopBundle shopBundle = null)
    {
        if (aItem is com.garrarel.conman.shop.type.item.InAppShopItem)
            return RequestInAppTransaction((com.garrarel.conman.shop.type.item.InAppShopItem)aItem);
        else
            return RequestTransaction((com.garrarel.conman.shop.type.item.ShopItem)aItem, aPriceModifier, shopBundle);
    }

    /// <summary>
    /// Unsubscribes itself so that a single InsufficientFund result is raised for each
    /// subscription.
    /// </summary>
    private void OnInsufficientFundClosed()
    {
        ShopUtil.InsufficientFundClosed -= OnInsufficientFundClosed;
        RaiseTransactionProcessed(ETransactionStatusCode.InsufficientFund);
    }

    private void ExecuteTransaction()
    {
        // The balances are read before the subtraction so the analytics event shows what the
        // player had before paying.
        mSoftCurrencyBefore = InventoryModule.Instance.GetCurrency(ECurrencyType.Soft).Quantity;
        mHardCurrencyBefore = InventoryModule.Instance.GetCurrency(ECurrencyType.Hard).Quantity;

        if (!(mItem is com.garrarel.conman.shop.type.item.InAppShopItem))
        {
            // The currency is taken before any reward is granted.
            mPlayerCurrency.Substract(mPrice);

            if(mPlayerCurrency.CurrencyType == ECurrencyType.Soft)
            {
                var bundle = TemplateManager.Instance.GetTemplate<com.garrarel.conman.shop.bundle.ShopBundle>(mItem.bundle);
                FacebookModule.Instance.TrackSoftCurrencySpent(mPrice, "PurchaseBundle" + bundle.referenceId);
            }
        }
 
        // ForAll is given the enabled filter and the grant action, so disabled bundle items give
        // nothing.
        mBundle.itemList.ForAll(bundle => bundle.enabled, (bundle) =>
        {
            RewardData data = new RewardData
            {
                Type = (ERewardType) bundle.type,
                Quantity = NCalcUtil.Evaluate(bundle.quantityFormula, 0),
                SpecificId = bundle.specificId,
                CustomizationId = bundle.customizationId
            };

            RewardModule.Instance.GiveReward(data, true);

            // Golden ConBags Analytics
            try
            {
                if (data.Type == ERewardType.GoldenConBag)
                {
                    var conBag = RewardModule.Instance.GetConBagById(data.SpecificId);

                    BaseAnalyticEvent analyticsEvent = new BaseAnalyticEvent();
                    switch (conBag.type)
                    {
                        case (byte)com.garrarel.conman.rewardconbagtype.ERewardConBagType.HC_TYPE_COLLECTABLES:
                            analyticsEvent.Name = "hcConBagsCollectables";
                            break;
                        case (byte)com.garrarel.conman.rewardconbagtype.ERewardConBagType.HC_TYPE_DECORATION:
                            analyticsEvent.Name = "hcConBagsDeco";
                            break;
                        case (byte)com.garrarel.conman.rewardconbagtype.ERewardConBagType.HC_TYPE_SUPERFAN_BUTTON:
                            analyticsEvent.Name = "hcConBagSuperFanButtons";
                            break;
                        case (byte)com.garrarel.conman.rewardconbagtype.ERewardConBagType.HC_TYPE_THEME_BOOTH :
                            analyticsEvent.Name = "hcConBagThemeBooth";
                            break;
                    }
                    AnalyticsManager.Instance.LogEvent(analyticsEvent);
                }
            }
            catch(Exception e)
            {
                Debug.LogError("ShopModule::ExecuteTransaction >> Analytics Error: " + e.Message);
            }
        });
        
        mAmountOfCompletedTransaction++;
        SendItemTransactionAnalyticsEvent();
        // The state is saved before TransactionProcessed, so listeners run after the purchase has
        // been persisted.
        SaveModule.Instance.SaveCurrentState(true);
        RaiseTransactionProcessed(ETransactionStatusCode.Success);
    }

    // --------------- HELPER ---------------

    private void RaiseTransactionProcessing(bool aProceeding)
    {
        if (TransactionProcessing != null)
            TransactionProcessing(aProceeding);
    }

    /// <summary>
    /// On Success, hard currency spend is mPrice only on the currency path with a Hard currency: a
    /// 50 hard currency item gives 50. Soft currency and in-app purchases give 0. The flag is
    /// cleared before listeners run, so a listener can start another transaction.
    /// </summary>
    private void RaiseTransactionProcessed(ETransactionStatusCode aError)
    {
        // Log transaction analytic
        if (aError == ETransactionStatusCode.Success)
        {
            int hardCurrencySpent = 0;
            if (mPlayerCurrency != null && mPlayerCurrency.CurrencyType == ECurrencyType.Hard)
                hardCurrencySpent = mPrice;

            LogTransactionAnalytic(hardCurrencySpent);
        }
        
        mTransactionProcessing = false;

        if (TransactionProcessed != null)
            TransactionProcessed(aError);
    }

    /// <summary>
    /// Handles in-app success analytics. Each enabled hard currency item in the bundle adds its
    /// quantity to the saved total and logs one pack event. After that, one transaction event with
    /// the receipt and one purchase tracking call are made.
    /// </summary>
    private void LogTransactionAnalytic(Product aProduct)
    {
        // Log Hard Currency Analytic
        foreach (var shopBundle in GetShopBundleItemByRewardType(mBundle, ERewardType.HardCurrency))
        {
            AnalyticsManager.Instance.SavedData.HardCurrencyBought += NCalcUtil.Evaluate(shopBundle.quantityFormula, 0);

            IapPackCurrencyHardAnalyticEvent indSatIapAnalyticEvent = new IapPackCurrencyHardAnalyticEvent();
            indSatIapAnalyticEvent.PackID = aProduct.definition.id;
            indSatIapAnalyticEvent.BattleRatio = AnalyticsManager.Instance.GetBattleRatio();
            AnalyticsManager.Instance.LogEvent(indSatIapAnalyticEvent);
        }

        // Log IAP Analytic
        TransactionAnalyticEvent transactionAnalyticEvent = new TransactionAnalyticEvent();
        // The product id is appended to whatever TransactionName the event starts with.
        transactionAnalyticEvent.TransactionName += aProduct.definition.id;
        transactionAnalyticEvent.Product = aProduct;
        transactionAnalyticEvent.Bundle = mBundle;
        // A receipt that fails to parse, such as one with a missing key or a wrong cast, is only
        // logged, and the event is still sent without receipt fields.
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AddAndroidReceipt(transactionAnalyticEvent, aProduct);
            }
            else
            {
                AddAppleReceipt(transactionAnalyticEvent, aProduct);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Parsing failed: " + ex.Message);
        }
        AnalyticsManager.Instance.LogEvent(transactionAnalyticEvent);

        FacebookModule.Instance.TrackPurchase((float)aProduct.metadata.localizedPrice, aProduct.metadata.isoCurrencyCode);
    }

    /// <summary>
    /// Reads the Payload entry of the Unity IAP receipt JSON as the receipt. The signature is left
    /// empty.
    /// </summary>
    private static void AddAppleReceipt(TransactionAnalyticEvent aAnalyticEvent, Product aProduct)
    {
        var receiptDictionary = (Dictionary<string, object>)EveryplayMiniJSON.Json.Deserialize(aProduct.receipt);
        if (receiptDictionary == null)
            return;

        var payload = (string)receiptDictionary["Payload"];

        aAnalyticEvent.TransactionId = aProduct.transactionID;
        aAnalyticEvent.TransactionReceipt = payload;
        aAnalyticEvent.TransactionReceiptSignature = string.Empty;
    }

    /// <summary>
    /// On Android the Payload is itself JSON holding "json" and "signature". Those two values are
    /// used as the receipt and signature, and the transaction id is left empty.
    /// </summary>
    private static void AddAndroidReceipt(TransactionAnalyticEvent aAnalyticEvent, Product aProduct)
    {
        var receiptDictionary = (Dictionary<string, object>)EveryplayMiniJSON.Json.Deserialize(aProduct.receipt);
        if (receiptDictionary == null)
            return;

        var payload = (string)receiptDictionary["Payload"];
        var googleReceiptDictionary = (Dictionary<string, object>)EveryplayMiniJSON.Json.Deserialize(payload);

        var json = (string)googleReceiptDictionary["json"];
        var signature = (string)googleReceiptDictionary["signature"];

        aAnalyticEvent.TransactionId = string.Empty;
        aAnalyticEvent.TransactionReceipt = json;
        aAnalyticEvent.TransactionReceiptSignature = signature;
    }

    private static List<com.garrarel.conman.shop.bundle.ShopBundleItem> GetShopBundleItemByRewardType(com.garrarel.conman.shop.bundle.ShopBundle aBundle, ERewardType aRewardType)
    {
        // The reward type is compared by byte value, and only enabled items are returned.
        return aBundle.itemList.FindAll(bundle => bundle.enabled && (byte)bundle.type == (byte)aRewardType);
    }

    /// <summary>
    /// Runs only for currency-path successes through RaiseTransactionProcessed. The checks return
    /// early, so the first-purchase and soft currency steps happen only for Hard currency spends.
    /// </summary>
    private void LogTransactionAnalytic(int aHardCurrencySpentTotal)
    {
        if (aHardCurrencySpentTotal > 0)
            FacebookModule.Instance.TrackHardCurrencySpent(aHardCurrencySpentTotal, mTransactionContext);

        if (mPlayerCurrency == null || mPlayerCurrency.CurrencyType != ECurrencyType.Hard)
            return;

        // The first hard currency purchase is logged once, and only after the last FTUE tutorial
        // is complete. The saved flag stops it from being logged again.
        if (!AnalyticsManager.Instance.SavedData.FirstHCPuchaseLogged && TutorialModule.Instance.IsTutorialCompleted(TutorialModule.LAST_FTUE_TUTORIAL_ID))
        {
            FirstHcPurchaseAnalyticEvent analyticEvent = new FirstHcPurchaseAnalyticEvent();
            analyticEvent.Purchase = mBundle.Name;
            analyticEvent.BattleRatio = AnalyticsManager.Instance.GetBattleRatio();
            AnalyticsManager.Instance.LogEvent(analyticEvent);
            AnalyticsManager.Instance.SavedData.FirstHCPuchaseLogged = true;
        }

        if (mCurrentShop != EShop.SoftCurrency)
            return;

        foreach (var shopBundle in GetShopBundleItemByRewardType(mBundle, ERewardType.SoftCurrency))
        {
            AnalyticsManager.Instance.SavedData.SoftCurrencyBought += NCalcUtil.Evaluate(shopBundle.quantityFormula, 0);

            HcPackCurrencySoftAnalyticEvent hcToSoftAnalyticEvent = new HcPackCurrencySoftAnalyticEvent();
            hcToSoftAnalyticEvent.Item1 = mBundle.Name;
            hcToSoftAnalyticEvent.Quantity = NCalcUtil.Evaluate(shopBundle.quantityFormula, 0);
            hcToSoftAnalyticEvent.BattleRatio = AnalyticsManager.Instance.GetBattleRatio();
            AnalyticsManager.Instance.LogEvent(hcToSoftAnalyticEvent);
        }
    }

    /// <summary>
    /// Increments the matching saved visit counter and logs an event on the first and second visits
    /// only. A third visit gives 3 and logs nothing. Shop types without a case keep 0 and log
    /// nothing.
    /// </summary>
    private static void UpdateShopVisitAnalytic(EShop aShopType)
    {
        if (aShopType == EShop.None)
            return;

        int analyticsEventToLog = 0;
        switch (aShopType)
        {
            case EShop.ConBag:
                AnalyticsManager.Instance.SavedData.ShopConBagVisits++;
                analyticsEventToLog = AnalyticsManager.Instance.SavedData.ShopConBagVisits;
                break;

            case EShop.HardCurrency:
                AnalyticsManager.Instance.SavedData.ShopHardCurrencyVisits++;
                analyticsEventToLog = AnalyticsManager.Instance.SavedData.ShopHardCurrencyVisits;
                break;

            case EShop.SoftCurrency:
                AnalyticsManager.Instance.SavedData.ShopSoftCurrencyVisits++;
                analyticsEventToLog = AnalyticsManager.Instance.SavedData.ShopSoftCurrencyVisits;
                break;

            case EShop.SpecialOffer:
                AnalyticsManager.Instance.SavedData.ShopSpecialOfferVisits++;
                analyticsEventToLog = AnalyticsManager.Instance.SavedData.ShopSpecialOfferVisits;
                break;
        }

        if (analyticsEventToLog == 1)
        {
            ShopFirstVisitAnalyticEvent shopAnalyticEvent = new ShopFirstVisitAnalyticEvent();
            shopAnalyticEvent.ShopType = aShopType;
            AnalyticsManager.Instance.LogEvent(shopAnalyticEvent);
        }

        if (analyticsEventToLog == 2)
        {
            ShopSecondVisitAnalyticEvent shopAnalyticEvent = new ShopSecondVisitAnalyticEvent();
            shopAnalyticEvent.ShopType = aShopType;
            AnalyticsManager.Instance.LogEvent(shopAnalyticEvent);
        }
    }

    /// <summary>
    /// Only Success and UserCancelled produce an event. Every other status returns without logging.
    /// </summary>
    private static void SendItemTransactionAnalyticsEvent(InAppPurchaseController.EPurchaseStatusCode aPurchaseStatus)
    {
        BaseAnalyticEvent analyticsEvent;

        switch (aPurchaseStatus)
        {
            case InAppPurchaseController.EPurchaseStatusCode.Success:
                analyticsEvent = new TransactionStartedCompletedAnalyticEvent();
                break;

            case InAppPurchaseController.EPurchaseStatusCode.UserCancelled:
                analyticsEvent = new TransactionStartedCancelledAnalyticEvent();
                break;

            default:
                return;
        }

        AnalyticsManager.Instance.LogEvent(analyticsEvent);
    }

    private void SendItemTransactionAnalyticsEvent()
    {
        // The balances come from the snapshot in ExecuteTransaction. They are not read again here.
        var dataMap = new Dictionary<string, object>()
        {
            { EAnalyticEventParameter.bundleId, mItem.bundle },
            { EAnalyticEventParameter.softCurrency, mSoftCurrencyBefore },
            { EAnalyticEventParameter.hardCurrency, mHardCurrencyBefore }
        };

        SendAnalyticsEvent("shopItemTransaction", dataMap);
    }

    private void SendShopClosedAnalyticsEvent()
    {
        var dataMap = new Dictionary<string, object>()
        {
            { EAnalyticEventParameter.shopVisitTime, (int) (TimeModule.Instance.SessionPlayTime - mShopVisitStart) },
            { EAnalyticEventParameter.amountOfCompletedTransaction, mAmountOfCompletedTransaction },
            { EAnalyticEventParameter.amountOfCancelledTransaction, mAmountOfCancelledTransaction },
            { EAnalyticEventParameter.softCurrency, InventoryModule.Instance.GetCurrency(ECurrencyType.Soft).Quantity },
            { EAnalyticEventParameter.hardCurrency, InventoryModule.Instance.GetCurrency(ECurrencyType.Hard).Quantity }
        };

        SendAnalyticsEvent("shopClosed", dataMap);
    }

    /// <summary>
    /// Adds three common keys to the caller's dictionary. If a key is already present,
    /// Dictionary.Add throws, so callers must not include these keys.
    /// </summary>
    private static void SendAnalyticsEvent(string aEvent, Dictionary<string, object> aDataMap)
    {
        aDataMap.Add(EAnalyticEventParameter.conventionLevel, InventoryModule.Instance.UserLevel);
        aDataMap.Add(EAnalyticEventParameter.totalPlayTime, (int) TimeModule.Instance.TotalPlayTime);
        aDataMap.Add(EAnalyticEventParameter.sessionPlayTime, (int) TimeModule.Instance.SessionPlayTime);

        ShopModuleAnalyticEvent analyticsEvent = new ShopModuleAnalyticEvent
        {
            Name = aEvent,
            ShopData = aDataMap
        };

        AnalyticsManager.Instance.LogEvent(analyticsEvent);
    }

    public ProductMetadata GetInAppPurchasePrice(string aProductId)
    {
        return mInAppPurchaseController.GetInAppPurchasePrice(aProductId);
    }

    private void OnInAppPurchasesInitialized()
    {
        IsInAppPurchasesAvailable = true;
    }

    private void OnInAppPurchasesInitializationFailed(InitializationFailureReason aFailureReason)
    {
        Log.Log("Failed initializing IAPs: " + aFailureReason, ELogLevel.Error);
    }

    /// <summary>
    /// Returning Pending tells Unity IAP the purchase is not finished, so the store delivers it
    /// again later. Returning Complete closes it. An unknown product or an unknown status gives
    /// Pending, and a user cancel gives Complete.
    /// </summary>
    private PurchaseProcessingResult OnPurchaseProcessCompleted(Product aProduct, InAppPurchaseController.EPurchaseStatusCode aStatusCode)
    {
        mTransactionProcessing = false;

        // The product is matched by its store-specific id against each item's inAppSku.
        if (!AssignBundleFromProductId(aProduct.definition.storeSpecificId))
        {
            Debug.LogError("ShopModule::OnPurchaseProcessComplete - ERROR - Cannot get bundle from productId -> " + aProduct.definition.storeSpecificId);
            RaiseTransactionProcessed(ETransactionStatusCode.UnknownError);
            return PurchaseProcessingResult.Pending;
        }

        switch (aStatusCode)
        {
            case InAppPurchaseController.EPurchaseStatusCode.Success:
                mAmountOfCompletedTransaction++;

                mBundle.itemList.ForAll(bundle => bundle.enabled, (bundle) =>
                {
                    RewardData data = new RewardData
                    {
                        Type = (ERewardType) bundle.type,
                        Quantity = NCalcUtil.Evaluate(bundle.quantityFormula, 0),
                        SpecificId = bundle.specificId,
                        CustomizationId = bundle.customizationId
                    };

                    // Unlike ExecuteTransaction, this passes false to GiveReward.
                    RewardModule.Instance.GiveReward(data, false);
                });

                LogTransactionAnalytic(aProduct);
                SendItemTransactionAnalyticsEvent();
                SendItemTransactionAnalyticsEvent(InAppPurchaseController.EPurchaseStatusCode.Success);

                // Called before the save so that this save is the one that gets backed up.
                SaveModule.Instance.ForceBackupNextSave();

                SaveModule.Instance.SaveCurrentState(true);
                RaiseTransactionProcessed(ETransactionStatusCode.Success);

                return PurchaseProcessingResult.Complete;

            case InAppPurchaseController.EPurchaseStatusCode.UserCancelled:
                SendItemTransactionAnalyticsEvent(InAppPurchaseController.EPurchaseStatusCode.UserCancelled);
                RaiseTransactionProcessed(ETransactionStatusCode.CancelledByUser);
                return PurchaseProcessingResult.Complete;
                
            default:
                RaiseTransactionProcessed(ETransactionStatusCode.UnknownError);
                return PurchaseProcessingResult.Pending;
        }
    }
    
    // Incoming sales

    private void StoreIncomingConBagSales()
    {
        var shopConBagTypes = GetConBagShopForCurrentPlatform();
        var conBagShop = GetShop(shopConBagTypes);
        var conBagShopItems = conBagShop.shopItemList;
        conBagShopItems.Sort((x, y) => x.order.CompareTo(y.order));
        var countConBagShopItems = conBagShopItems.Count;
        for (int i = 0; i < countConBagShopItems; i++)
        {
            var shopItem = conBagShopItems[i];
            if (string.IsNullOrEmpty(shopItem.availabilityStart) || string.IsNullOrEmpty(shopItem.availabilityEnd))
                continue;
            var saleInformations = new ConBagSaleInformation
            {
                StartTimestamp = TimeModule.Instance.ToTimestamp(shopItem.availabilityStart),
                EndTimestamp = TimeModule.Instance.ToTimestamp(shopItem.availabilityEnd)
            };
            mInComingConBagSales.Add(saleInformations);
        }
    }

    /// <summary>
    /// Reading the property has a side effect. A window starting at 100 and ending at 200 gives
    /// true at 150, false at exactly 100 because the comparison is strict, and at 250 it removes
    /// that window and returns false. Only one expired window is removed per read.
    /// </summary>
    public bool IsWithinConBagSaleRange
    {
        get
        {
            if (mInComingConBagSales.Count == 0)
                return false;
            var saleInformations = mInComingConBagSales[0];
            var now = TimeModule.Instance.ServerTimestamp;

            if (now > saleInformations.EndTimestamp)
            {
                mInComingConBagSales.RemoveAt(0);
                return false;
            }

            return now > saleInformations.StartTimestamp;
        }
    }

    /// <summary>
    /// Three shop types come from Configuration and two use fixed ids. Any other type uses its enum
    /// byte value.
    /// </summary>
    private int GetShopIdByType(EShop aShop)
    {
        switch (aShop)
        {
            case EShop.SoftCurrency:
                return GetSoftCurrencyShopForCurrentPlatform();
            case EShop.HardCurrency:
                return GetHardCurrencyShopForCurrentPlatform();
            case EShop.ConBag:
                return GetConBagShopForCurrentPlatform();
            case EShop.SpecialOffer:
                return 1001;
            case EShop.Collectibles:
                return 1002;
            default:
                return (byte)aShop;
        }
    }

    private int GetSoftCurrencyShopForCurrentPlatform()
    {
        // Throws while Configuration is still null, which is the case before the first template
        // update.
        return Configuration.softCurrencyShopAndroid;
    }

    private int GetHardCurrencyShopForCurrentPlatform()
    {
        return Configuration.hardCurrencyShopAndroid;
    }

    private int GetConBagShopForCurrentPlatform()
    {
        return Configuration.conBagShopAndroid;
    }

    public void InitShopItemModifierController(EShop aShop)
    {
        // Without the modifier controller, this does nothing.
        if (mShopItemModifierController != null)
            mShopItemModifierController.Init(aShop);
    }

    public float GetPriceModifierForItem(com.garrarel.conman.shop.type.item.ShopItem aShopItem)
    {
        var result = 1f;
        if (mShopItemModifierController != null)
            result = mShopItemModifierController.GetPriceModifier(aShopItem);

        return result;
    }

    public int GetHardCurrencyShopId()
    {
        // Returns 2 when the modifier controller is missing. Otherwise the controller supplies the
        // id.
        int result = 2;
        if (mShopItemModifierController != null)
            result = mShopItemModifierController.GetHardCurrencyShopId();

        return result;
    }

    /// <summary>
    /// Only passes the id to the analytics engage object when one exists. GetHardCurrencyShopId is
    /// not changed by this.
    /// </summary>
    public void OverrideHardCurrencyShopIdFromCampaign(int a_ShopId)
    {
        //Update analytics
        if (AnalyticsManager.Instance.Engage != null)
        {
            AnalyticsManager.Instance.Engage.InAppPurchaseShopId = a_ShopId;
        }
    }
}
