/*
 * Builds and runs the content of a shop popup. When the model is ready it picks title and subtitle
 * localization keys by shop type, starts a coroutine that loads the needed currency icons and item
 * resources together, and then fills the virtual scroll list. The hard currency shop lists in-app
 * items, while the other shops list enabled shop items inside their availability window, with an
 * optional limited-time sale banner. The Collectibles shop keeps a daily restock in the save
 * state, made of a superfan, a legendary, a "random" and a series-completing collectible. While
 * pending items or sale timing remain, the view registers with UpdateManager so that OnUpdate can
 * add items as they become available and can show, refresh or hide the banner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using allalor.localization.driver.messaging;
using UnityEngine.UI;
using UnityEngine;
using Snowstorm.Extensions;
using com.garrarel.conman.shop.type.item;
using com.garrarel.conman.shop.type;
using DG.Tweening;
using com.garrarel.conman.collectible.type;

public class ShopPopupView : BasePopupView, IUpdatable
{
    #region Constants

    /// <summary>
    /// Interval between OnUpdate passes, in seconds of the general time context; mTimerRefresh
    /// counts down from it.
    /// </summary>
    private const float TimerRefresh = 1f;

    #endregion //Constants

    #region Fields

    public Text m_ShopTitle;
    public Text m_ShopSubtitle;

    public VirtualScrollList m_ItemScrollList;

    [Space(10f)]
    public GameObject LimitedTimeSaleContainer;
    public Text LimitedTimeSaleLabel;
    public Text LimitedTimeSaleTimer;

    /// <summary>
    /// View last passed to OnItemSelectionned; set back to null whenever the list is rebuilt,
    /// because the old views are removed.
    /// </summary>
    private ShopItemView mSelectedShopItem;
    private UIResourcesProvider mUIResourcesProvider;

    /// <summary>
    /// Only the handles needed by the current shop type are loaded: the real currency icon for
    /// HardCurrency, the hard icon for SoftCurrency, and the soft and hard icons for ConBag and
    /// Collectibles. The others stay unassigned.
    /// </summary>
    private RData mShopItemRData;
    private RData mSoftCurrencyIconRData;
    private RData mHardCurrencyIconRData;
    private RData mRealCurrencyIconRData;

    /// <summary>
    /// Sale bounds are compared against ServerTimestamp and treated as milliseconds by
    /// GetLimitedTimeSaleTimer; a zero start or end means there is no sale window.
    /// </summary>
    private EShop mShopType;
    private Shop mShop;
    private float mTimerRefresh;
    private TimeContext mTimeContext;
    private double mLimitedTimeSaleStart;
    private double mLimitedTimeSaleEnd;

    /// <summary>
    /// Enabled items whose availability starts in the future; OnUpdate moves each one into the
    /// scroll list once it becomes available and removes it from here.
    /// </summary>
    private List<ShopItem> mUpcomingShopItemList;

    #endregion //Fields

    #region Properties

    /// <summary>
    /// Explicit cast of the base controller; it throws InvalidCastException if this view is paired
    /// with a different controller type.
    /// </summary>
    private ShopPopupController Controller
    {
        get
        {
            return (ShopPopupController)mController;
        }
    }

    #endregion //Properties

    #region API

    public override void OnModelInitialized(BaseModel aModel)
    {
        // Hides the showdown HUD navigation menu while the shop is built; the screen comes back
        // untyped, so it is cast to Component to reach GetComponent.
        Component _Screen = (Component)(HUDManager.Instance.GetHudScreen(EScreen.HudShowdown));
        _Screen.GetComponent<ShowdownHUDView>().ToggleNavigationMenu(false);
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
    }

    protected override void Localize()
    {
    }

    protected override void OnStart()
    {
    }

    protected override void Destroy()
    {
        // The view registers only when a sale or pending items need ticking, and unregistering is
        // done only when the UpdateManager instance already exists.
        if (UpdateManager.IsInstantiated)
        {
            UpdateManager.Instance.Unregister(this);
        }
    }

    #endregion //API

    #region Initialization

    public override void OnModelReady(BaseModel aModel)
    {
        mUIResourcesProvider = ResourceModule.Instance.Ui;
        // The popup data stores the shop as an int, so it is cast back to EShop here.
        mShopType = (EShop)Controller.PopupData.Shop;

        // Shop types that are not handled in the switch keep "Unknown" as their lookup key.
        string _ShopTitle = "Unknown";
        string _ShopSubtitle = "Unknown";
        switch (mShopType)
        {
            case EShop.HardCurrency:
                _ShopTitle = "SHOP_HARD_CURRENCY_TITLE";
                _ShopSubtitle = "SHOP_HARD_CURRENCY_SUBTITLE";
                break;
            case EShop.SoftCurrency:
                _ShopTitle = "SHOP_SOFT_CURRENCY_TITLE";
                _ShopSubtitle = "SHOP_SOFT_CURRENCY_SUBTITLE";
                break;
            case EShop.ConBag:
                _ShopTitle = "SHOP_CONBAGS_TITLE";
                _ShopSubtitle = "SHOP_CONBAGS_SUBTITLE";
                break;
            case EShop.Collectibles:
                _ShopTitle = "SHOP_COLLECTIBLES_TITLE";
                _ShopSubtitle = "SHOP_COLLECTIBLES_SUBTITLE";
                break;
        }

        LocalizationId _Id = new LocalizationId { stringGuid = _ShopTitle, sectionName = ELocalizationSection.Ui };
        m_ShopTitle.text = LocalizationDriver.Instance.GetStringOrElse(_Id);
        _Id = new LocalizationId { stringGuid = _ShopSubtitle, sectionName = ELocalizationSection.Ui };
        m_ShopSubtitle.text = LocalizationDriver.Instance.GetStringOrElse(_Id);
        // The list is built asynchronously; entries appear only after LoadRData finishes loading.
        StartCoroutine(LoadRData());
    }

    private IEnumerator LoadRData()
    {
        // Every load is collected so all of them can be awaited together rather than one after
        // another.
        List<Coroutine> _coroutineList = new List<Coroutine>();

        switch (mShopType)
        {
            case EShop.HardCurrency:
                mRealCurrencyIconRData = mUIResourcesProvider.GetCurrencyIconRData(ECurrencyType.Real);
                _coroutineList.Add(mRealCurrencyIconRData.Load());

                break;
            case EShop.SoftCurrency:
                mHardCurrencyIconRData = mUIResourcesProvider.GetCurrencyIconRData(ECurrencyType.Hard);
                _coroutineList.Add(mHardCurrencyIconRData.Load());

                break;
            case EShop.ConBag:
            case EShop.Collectibles:
                mSoftCurrencyIconRData = mUIResourcesProvider.GetCurrencyIconRData(ECurrencyType.Soft);
                _coroutineList.Add(mSoftCurrencyIconRData.Load());

                mHardCurrencyIconRData = mUIResourcesProvider.GetCurrencyIconRData(ECurrencyType.Hard);
                _coroutineList.Add(mHardCurrencyIconRData.Load());

                break;
        }

        // Collectibles use their own item resource, and every entry in the list is created from
        // mShopItemRData.
        if (mShopType == EShop.Collectibles)
        {
            mShopItemRData = mUIResourcesProvider.GetCollectibleShopItemRData();
        }
        else
        {
            mShopItemRData = mUIResourcesProvider.GetShopItemRData();
        }
        _coroutineList.Add(mShopItemRData.Load());

        // The scroll list preloads the same item resource it will later use to create entries.
        _coroutineList.Add(m_ItemScrollList.PreloadRData(new List<RData> { mShopItemRData }));

        // Building waits on the combined routine, so entries are created with their icon and item
        // resources already loaded.
        yield return MultiRoutine.StartCoroutines(this, _coroutineList.ToArray());

        CreateShopItemViewList(mShopType);
    }

    public void CreateShopItemViewList(EShop aShop)
    {
        // Set up before any entry is built, because each non-hard-currency entry asks ShopModule
        // for its price modifier.
        InitShopItemModifierController(aShop);

        // Remove previous entries.
        while (m_ItemScrollList.Count > 0)
        {
            m_ItemScrollList.RemoveItemAt(0);
        }

        mSelectedShopItem = null;

        ShopModule.Instance.SetCurrentShopType(aShop);

        // The banner starts hidden; it is shown again only when a sale is running.
        LimitedTimeSaleContainer.SetActive(false);

        if (aShop == EShop.HardCurrency)
        {
            // Uses the hard currency shop id currently held by ShopModule rather than the plain
            // enum value.
            List<InAppShopItem> inAppShopItemList = ShopModule.Instance.GetInAppShopItemList(ShopModule.Instance.GetHardCurrencyShopId());

            // An empty list from the campaign shop id falls back to the default shop HardCurrency
            // (id 2), and that id is stored for later calls.
            if (inAppShopItemList.Count == 0)
            {
                //Returns default value shop for hard currency shop id. Null safe valeu when shopItemList is empty.
                ShopModule.Instance.OverrideHardCurrencyShopIdFromCampaign((int)EShop.HardCurrency);
                inAppShopItemList = ShopModule.Instance.GetInAppShopItemList(EShop.HardCurrency);
            }

            // An empty result hides the list and returns, so the hard currency shop never
            // registers for updates.
            bool result = inAppShopItemList.Count > 0;
            m_ItemScrollList.gameObject.SetActive(result);

            if (!result)
            {
                return;
            }

            for (int i = 0, count = inAppShopItemList.Count; i < count; i++)
            {
                // Hard currency entries carry the real-currency icon but no price modifier, no
                // sale flag and no expiry callback.
                ShopScrollEntryData scrollEntryData = new ShopScrollEntryData(mShopType, i, inAppShopItemList[i],
                    OnItemSelectionned, mRealCurrencyIconRData);

                ShopScrollEntry scrollEntry = new ShopScrollEntry(mShopItemRData, scrollEntryData);
                m_ItemScrollList.AddItem(scrollEntry);
            }
        }
        else
        {
            // Restarting the countdown means the first OnUpdate pass runs one full interval after
            // the build.
            mTimerRefresh = TimerRefresh;
            mTimeContext = TimeModule.Instance.GetTimeContext(ETimeContext.General);

            // The shop is fetched once and then cached, so the enabled flags written below persist
            // across rebuilds of this view.
            if (mShop == null)
            {
                mShop = ShopModule.Instance.GetShop(mShopType);
            }

            if (mShopType == EShop.Collectibles)
            {
                //Setup time range
                mLimitedTimeSaleStart = TimeModule.Instance.ServerTimestamp;
                mLimitedTimeSaleEnd = SaveModule.Instance.ActiveSaveState.LootStoreEndTimestamp;

                // A restock happens when no loot list has been saved yet or when the stored end
                // has passed; RestockCollectibleStore moves mLimitedTimeSaleEnd 24 hours ahead and
                // refills LootStoreItems.
                if ((SaveModule.Instance.ActiveSaveState.LootStoreItems == null) ||
                    (TimeModule.Instance.IsServerPastTimestamp(mLimitedTimeSaleEnd)))
                {
                    RestockCollectibleStore();
                }

                int _startingState = SaveModule.Instance.ActiveSaveState.LootStoreItems.Count;

                // Each shop item is matched to a loot entry by its id; with no match the item is
                // disabled. A superfan entry whose superfan is at max rank is replaced, and the
                // item stays enabled only if a replacement was found.
                for (int i = 0; i < mShop.shopItemList.Count; i++)
                {
                    GenericSaveState.LootStoreItemInfo _lootInfo = SaveModule.Instance.ActiveSaveState.GetLootStoreItem(mShop.shopItemList[i].id);
                    bool _available = true;

                    if (_lootInfo == null)
                    {
                        //No item exists make this unavailable
                        _available = false;
                    }
                    else
                    {
                        switch (_lootInfo.Type)
                        {
                            case (byte)GenericSaveState.LootStoreItemType.Superfan:
                                Superfan _fan = SuperfanModule.Instance.GetSuperfan(_lootInfo.ID);
                                if (_fan.Progression.IsMaxRank)
                                {
                                    _available = RestockNewSuperfan();
                                }
                                break;
                        }
                    }
                    
                    // The flag is written onto the cached shop items, and both ShopItemIsAvailable
                    // and ShopItemIsUpcoming read it.
                    mShop.shopItemList[i].enabled = _available;
                }
            }
            else
            {
                // Setup time range
                mLimitedTimeSaleStart = TimeModule.Instance.ToTimestamp(mShop.promotionStart);
                mLimitedTimeSaleEnd = TimeModule.Instance.ToTimestamp(mShop.promotionEnd);
            }

            // Example: with start 1000, end 5000 and now 3000 the sale is active; with now at 500
            // it is not, but the next branch registers for updates so OnUpdate can show the banner
            // once the start is reached.
            bool limitedTimeSaleActive = (!mLimitedTimeSaleStart.ApproximatesToDouble(0) && !mLimitedTimeSaleEnd.ApproximatesToDouble(0)
                && TimeModule.Instance.IsWithinTimeRange(mLimitedTimeSaleStart, mLimitedTimeSaleEnd));

            if (limitedTimeSaleActive)
            {
                ActivateLimitedTimeSaleBanner();
            }
            else if (TimeModule.Instance.ServerTimestamp < mLimitedTimeSaleStart && !mLimitedTimeSaleEnd.ApproximatesToDouble(0))
            {
                WaitForLimitedTimeSale();
            }

            List<ShopItem> availableShopItemList = mShop.shopItemList.FindAll(ShopItemIsAvailable);

            bool result = availableShopItemList.Count > 0;
            m_ItemScrollList.gameObject.SetActive(result);

            if (result)
            {
                int count = availableShopItemList.Count;
                for (int i = 0; i < count; i++)
                {
                    ShopItem shopItem = availableShopItemList[i];

                    // Items priced in soft currency get the soft icon; every other currency type
                    // gets the hard icon.
                    RData currencyIconRData = shopItem.currencyType == (byte)ECurrencyType.Soft ? mSoftCurrencyIconRData : mHardCurrencyIconRData;

                    // The entry index is the item's position in the available list; the expiry
                    // callback removes the entry from the scroll list.
                    ShopScrollEntryData scrollEntryData = new ShopScrollEntryData(mShopType, i, shopItem,
                        OnItemSelectionned, currencyIconRData, GetPriceModifierForItem(shopItem), limitedTimeSaleActive, OnItemAvailabilityExpired);

                    ShopScrollEntry scrollEntry = new ShopScrollEntry(mShopItemRData, scrollEntryData);
                    m_ItemScrollList.AddItem(scrollEntry);
                }
            }

            // Get upcoming item list.
            mUpcomingShopItemList = mShop.shopItemList.FindAll(ShopItemIsUpcoming);

            if (mUpcomingShopItemList.Count <= 0)
            {
                return;
            }

            UpdateManager.Instance.Register(this);
        }
    }

    private void RestockCollectibleStore()
    {
        // Setup time range - 1 day from now
        mLimitedTimeSaleEnd = TimeModule.Instance.ServerTimestamp + 86400000d;
        SaveModule.Instance.ActiveSaveState.LootStoreEndTimestamp = mLimitedTimeSaleEnd;

        // Sort value is the total amount owned across all conditions; lists are sorted ascending,
        // so the least-owned collectibles come first. Example: amounts {2, 0, 1} give 3.
        Func<AbstractCollectible, CollectibleData, int> countToValue = (AbstractCollectible collectible, CollectibleData data) => 
        {
            int total = 0;
            for(int i = 0; i < data.AmountPerCondition.Count; i++)
            {
                total += data.AmountPerCondition[i];
            }
            return total;
        };

        List<RestockInfo> options = new List<RestockInfo>();
        List<GenericSaveState.LootStoreItemInfo> lootList = SaveModule.Instance.ActiveSaveState.LootStoreItems;
        // The saved list object is reused and cleared, or created when missing, then assigned back
        // so that AddToStore can append to it.
        if (lootList == null)
        {
            lootList = new List<GenericSaveState.LootStoreItemInfo>();
        }
        lootList.Clear();
        SaveModule.Instance.ActiveSaveState.LootStoreItems = lootList;

        // Add Superfan
        AddSuperfan("hero", options);

        // Find best legendary
        FindCollectibleOptions(options, (AbstractCollectible collectible, CollectibleData data) =>
        {
            // Legendary
            if (collectible.rarity == 3)
            {
                return true;
            }
            return false;
        }, countToValue);

        // Add Lengendary
        int _LegendaryReferenceId = ChooseFromOptions(options);
        CollectibleData _LegendaryCollectibleData = InventoryModule.Instance.CollectibleDictionary[_LegendaryReferenceId];
        _LegendaryCollectibleData.HasBeenOnSale = true;
        AddToStore("legendary", _LegendaryReferenceId, GenericSaveState.LootStoreItemType.Collectible);

        // Random
        FindCollectibleOptions(options, (AbstractCollectible collectible, CollectibleData data) =>
        {
            // Everything allowed
            return true;
        }, countToValue);
        // Takes the first entry of the ascending sort, which is a lowest-total candidate, instead
        // of drawing from the ties. The legendary was just flagged, so it is skipped here unless
        // the flags were reset.
        int _RandomReferenceId = options[0].ID;
        CollectibleData _RandomCollectibleData = InventoryModule.Instance.CollectibleDictionary[_RandomReferenceId];
        _RandomCollectibleData.HasBeenOnSale = true;
        AddToStore("random", _RandomReferenceId, GenericSaveState.LootStoreItemType.Collectible);

        // Favour series
        FindSeriesCollectibleStoreOptions(options, countToValue);
        int _CompleterReferenceId = ChooseFromOptions(options);
        CollectibleData _CompleterCollectibleData = InventoryModule.Instance.CollectibleDictionary[_CompleterReferenceId];
        _CompleterCollectibleData.HasBeenOnSale = true;
        AddToStore("completion", _CompleterReferenceId, GenericSaveState.LootStoreItemType.Collectible);

        // Saves right away, with a backup, so the new loot list and end timestamp are stored.
        SaveModule.Instance.ForceBackupNextSave();
        SaveModule.Instance.SaveCurrentState(true);
    }

    /// <summary>
    /// Only superfans below max rank qualify. The sort value is rank × 100 plus the truncated
    /// completeness × 100; for example, rank 2 at 0.37 gives 237, so lower ranks and less progress
    /// come first. Returns false when no candidate remains even after a reset.
    /// </summary>
    private bool AddSuperfan(string shopid, List<RestockInfo> options)
    {
        FindSuperfanOptions(options, (Superfan superfan) =>
        {
            return superfan.Progression.Rank != superfan.Progression.MaxRank;
        }, (Superfan superfan) =>
        {
            return superfan.Progression.Rank * 100 + (int)(superfan.Progression.ProgressCompleteness * 100);
        });
        if (options.Count == 0)
        {
            return false;
        }
        int _SuperfanID = ChooseFromOptions(options);
        Superfan superfan = SuperfanModule.Instance.GetSuperfan(_SuperfanID);
        superfan.Data.HasBeenOnSale = true;
        AddToStore(shopid, _SuperfanID, GenericSaveState.LootStoreItemType.Superfan);
        return true;
    }

    /// <summary>
    /// The shop item id ("hero", "legendary", "random", "completion") is the key that
    /// GetLootStoreItem and RestockNewSuperfan use to find the entry later.
    /// </summary>
    private void AddToStore(string shopItemId, int id, GenericSaveState.LootStoreItemType type)
    {   
        //Add it to the list
        SaveModule.Instance.ActiveSaveState.LootStoreItems.Add(new GenericSaveState.LootStoreItemInfo(shopItemId, id, type));
    }

    /// <summary>
    /// Swaps the "hero" entry for a new superfan and saves at once. Returns whether a replacement
    /// was found, which decides if the shop item stays enabled.
    /// </summary>
    private bool RestockNewSuperfan()
    {
        // Remove current superfan if any
        SaveModule.Instance.ActiveSaveState.LootStoreItems.Remove((GenericSaveState.LootStoreItemInfo item) => { return (item.ShopItemId == "hero"); });

        bool worked = AddSuperfan("hero", new List<RestockInfo>());

        SaveModule.Instance.ForceBackupNextSave();
        SaveModule.Instance.SaveCurrentState(true);

        return worked;
    }

    /// <summary>
    /// Choose from the options, randomly out of the same value.
    /// </summary>
    /// <returns>Returns chosen reference Id / SuperfanId</returns>
    private int ChooseFromOptions(List<RestockInfo> options)
    {
        // An empty list yields -1 as the chosen id.
        if (options.Count == 0)
        {
            return -1;
        }
        // Options arrive sorted ascending, so count becomes the length of the leading run of equal
        // values. Example: {3, 3, 5, 7} gives count 2, and Random.Range(0, 2) returns index 0 or
        // 1.
        int previous = options[0].SortValue;
        int count = options.Count;
        for (int i = 1; i < options.Count; i++)
        {
            if (options[i].SortValue != previous)
            {
                count = i;
                break;
            }
        }
        int index = UnityEngine.Random.Range(0, count);
        return options[index].ID;
    }

    /// <summary>
    /// ID holds a collectible reference id or a superfan id; during series scoring it briefly holds
    /// a series template reference id.
    /// </summary>
    private class RestockInfo
    {
        public int SortValue;
        public int ID;
    }

    /// <summary>
    /// Scores each series by target minus current count, keeps only positive results and sorts
    /// ascending. Example: 10/8 scores 2 and 5/1 scores 4, so the first series wins. The winning id
    /// is read before FindCollectibleOptions clears the list.
    /// </summary>
    private void FindSeriesCollectibleStoreOptions(List<RestockInfo> options, Func<AbstractCollectible, CollectibleData, int> getSortValue)
    {
        options.Clear();

        // Find top priority series 
        List<CollectibleSeries> seriesList = CollectibleModule.Instance.SeriesSystem.SeriesList;
        for (int i = 0; i < seriesList.Count; i++)
        {
            RestockInfo _Info = new RestockInfo();
            _Info.ID = seriesList[i].Template.referenceId;
            _Info.SortValue = seriesList[i].TargetCount - seriesList[i].CurrentCount;
            if (_Info.SortValue > 0)
            {
                options.Add(_Info);
            }
        }
        options.Sort((RestockInfo a, RestockInfo b) => { return a.SortValue.CompareTo(b.SortValue); });

        // Now add find collectibles for the given option
        if (options.Count == 0)
        {
            // Add a collectible that is not already on sale
            FindCollectibleOptions(options, (AbstractCollectible collectible, CollectibleData data) =>
            {
                // Everything allowed
                return true;
            }, getSortValue);
        }
        else
        {
            int seriesID = options[0].ID;
            FindCollectibleOptions(options, (AbstractCollectible collectible, CollectibleData data) =>
            {
                if ((collectible is SeriesCollectible) && (((SeriesCollectible)collectible).seriesReferenceId == seriesID))
                {
                    return true;
                }
                return false;
            }, getSortValue);
        }
    }

    /// <summary>
    /// Builds ascending candidates from every collectible template. Templates with no inventory
    /// entry get one created and added, which is a side effect on the inventory. Already-on-sale
    /// items are skipped. With no candidates, every sale flag is cleared and the search runs once
    /// more with allowReset false, which stops the recursion.
    /// </summary>
    private void FindCollectibleOptions(List<RestockInfo> options, Func<AbstractCollectible, CollectibleData, bool> include, Func<AbstractCollectible, CollectibleData, int> getSortValue, bool allowReset = true)
    {
        options.Clear();

        for (int i = 0; i < CollectibleModule.Instance.TemplateList.Count; i++)
        {
            AbstractCollectible collectible = CollectibleModule.Instance.TemplateList[i];

            CollectibleData collectibleData = null;
            if (InventoryModule.Instance.CollectibleDictionary.ContainsKey(collectible.referenceId))
            {
                collectibleData = InventoryModule.Instance.CollectibleDictionary[collectible.referenceId];
                // Ignore if already on sale
                if (collectibleData.HasBeenOnSale)
                {
                    continue;
                }
            }
            else
            {
                // The new entry has three zero amounts, so countToValue scores it 0 and it sorts
                // ahead of owned collectibles.
                collectibleData = new CollectibleData()
                {
                    ReferenceId = collectible.referenceId,
                    AmountPerCondition = new List<int> { 0, 0, 0 }
                };
                InventoryModule.Instance.AddCollectible(collectibleData);
            }
            
            // These three reference ids are never offered, although their inventory entry may have
            // been created just above.
            if (collectible.referenceId == 61)
            {
                // Not sellable
                continue;
            }
            else if (collectible.referenceId == 62)
            {
                // Not sellable
                continue;
            }
            else if (collectible.referenceId == 63)
            {
                // Not sellable
                continue;
            }

            // Filter
            if (!include(collectible, collectibleData))
            {
                continue;
            }

            RestockInfo _Info = new RestockInfo();
            options.Add(_Info);
            _Info.ID = collectible.referenceId;
            _Info.SortValue = getSortValue(collectible, collectibleData);
        }

        if ((allowReset) && (options.Count == 0))
        {
            ResetCollectiblesForSale();

            FindCollectibleOptions(options, include, getSortValue, false);
        }
        else
        {
            // Lowest number to greatest
            options.Sort((RestockInfo a, RestockInfo b) => { return a.SortValue.CompareTo(b.SortValue); });
        }
    }

    /// <summary>
    /// Works like FindCollectibleOptions but over superfans. A single retry happens after
    /// ResetHerosForSale when nothing qualifies.
    /// </summary>
    private void FindSuperfanOptions(List<RestockInfo> options, Func<Superfan, bool> include, Func<Superfan, int> getSortValue, bool allowReset = true)
    {
        options.Clear();

        for(int i = 0; i < SuperfanModule.Instance.SuperfanList.Count; i++)
        {
            Superfan superfan = SuperfanModule.Instance.SuperfanList[i];

            // Ignore if already on sale
            if (superfan.Data.HasBeenOnSale)
            {
                continue;
            }

            // Filter
            if (!include(superfan))
            {
                continue;
            }

            RestockInfo _Info = new RestockInfo();
            options.Add(_Info);
            _Info.ID = (byte)superfan.Id;
            _Info.SortValue = getSortValue(superfan);
        }

        if ((allowReset) && (options.Count == 0))
        {
            ResetHerosForSale();

            FindSuperfanOptions(options, include, getSortValue, false);
        }
        else
        {
            // Lowest number to greatest
            options.Sort((RestockInfo a, RestockInfo b) => { return a.SortValue.CompareTo(b.SortValue); });
        }
    }

    /// <summary>
    /// Clears the on-sale flag for every superfan, so all of them can be offered again.
    /// </summary>
    private void ResetHerosForSale()
    {
        for (int i = 0; i < SuperfanModule.Instance.SuperfanList.Count; i++)
        {
            Superfan superfan = SuperfanModule.Instance.SuperfanList[i];
            superfan.Data.HasBeenOnSale = false;
        }
    }

    /// <summary>
    /// Clears the flag only on entries in the inventory's CollectibleList.
    /// </summary>
    private void ResetCollectiblesForSale()
    {
        for (int i = 0; i < InventoryModule.Instance.CollectibleList.Count; i++)
        {
            CollectibleData collectibleData = InventoryModule.Instance.CollectibleList[i];
            collectibleData.HasBeenOnSale = false;
        }
    }

    /// <summary>
    /// An item is available when it is enabled and now falls inside its availability start and end.
    /// </summary>
    private static bool ShopItemIsAvailable(ShopItem aShopItem)
    {
        return (aShopItem.enabled && TimeModule.Instance.IsWithinTimeRange(TimeModule.Instance.ToTimestamp(aShopItem.availabilityStart), TimeModule.Instance.ToTimestamp(aShopItem.availabilityEnd)));
    }

    /// <summary>
    /// An item is upcoming when it is enabled, its start is still ahead and its end is nonzero;
    /// items with a zero end are never treated as upcoming.
    /// </summary>
    private static bool ShopItemIsUpcoming(ShopItem aShopItem)
    {
        return (aShopItem.enabled && TimeModule.Instance.ServerTimestamp < TimeModule.Instance.ToTimestamp(aShopItem.availabilityStart) &&
            !TimeModule.Instance.ToTimestamp(aShopItem.availabilityEnd).ApproximatesToDouble(0));
    }

    /// <summary>
    /// Unity's bool conversion is false for a destroyed view as well as for null, so a stale
    /// selection is not unselected.
    /// </summary>
    private void OnItemSelectionned(ShopItemView aShopitem)
    {
        // Unselect previously selected item.
        if (mSelectedShopItem && mSelectedShopItem != aShopitem)
        {
            mSelectedShopItem.UnselectItem();
        }

        mSelectedShopItem = aShopitem;
        // Making the selected view the last sibling draws it above the other entries.
        mSelectedShopItem.transform.SetSiblingIndex(m_ItemScrollList.Count - 1);
    }

    /// <summary>
    /// Shows the banner with the current countdown and registers so OnUpdate can refresh it.
    /// </summary>
    private void ActivateLimitedTimeSaleBanner()
    {
        LimitedTimeSaleLabel.text = EUiStringId.GetString(EUiStringId.Ui_Shop_Limited_Time_Text);
        LimitedTimeSaleTimer.text = GetLimitedTimeSaleTimer();
        LimitedTimeSaleContainer.SetActive(true);
        UpdateManager.Instance.Register(this);
    }

    private void WaitForLimitedTimeSale()
    {
        UpdateManager.Instance.Register(this);
    }

    private string GetLimitedTimeSaleTimer()
    {
        // Remaining milliseconds divided by 1000 give seconds; for example, an end 90,000 ahead of
        // now formats 90.
        return TimeFormatUtil.FormatTimeFromValue((mLimitedTimeSaleEnd - TimeModule.Instance.ServerTimestamp) / 1000);
    }

    /// <summary>
    /// Removes the entry bound to the expired item's meta data.
    /// </summary>
    private void OnItemAvailabilityExpired(IVirtualScrollItem aItem)
    {
        m_ItemScrollList.RemoveItem(aItem.MetaData.Entry);
    }

    #endregion // Initialization

    #region Proxy

    private static void InitShopItemModifierController(EShop aShop)
    {
        ShopModule.Instance.InitShopItemModifierController(aShop);
    }

    private static float GetPriceModifierForItem(ShopItem aShopItem)
    {
        return ShopModule.Instance.GetPriceModifierForItem(aShopItem);
    }

    #endregion // Proxy

    #region IUpdatable

    /// <summary>
    /// Example: with DeltaTime 0.016 the body runs about every 63 frames. Pending items are scanned
    /// backwards so that RemoveAt does not shift unvisited indices, and new entries are numbered on
    /// from the current Count.
    /// </summary>
    public void OnUpdate()
    {
        mTimerRefresh -= mTimeContext.DeltaTime;

        if (mTimerRefresh > 0)
        {
            return;
        }

        mTimerRefresh = TimerRefresh;

        int itemIndex = m_ItemScrollList.Count;

        for (int i = mUpcomingShopItemList.Count - 1; i >= 0; i--)
        {
            ShopItem shopItem = mUpcomingShopItemList[i];

            if (!ShopItemIsAvailable(shopItem))
            {
                continue;
            }

            RData currencyIconRData = shopItem.currencyType == (byte)ECurrencyType.Soft ? mSoftCurrencyIconRData : mHardCurrencyIconRData;

            ShopScrollEntryData scrollEntryData = new ShopScrollEntryData(mShopType, itemIndex++, shopItem,
                OnItemSelectionned, currencyIconRData, GetPriceModifierForItem(shopItem), false, OnItemAvailabilityExpired);

            ShopScrollEntry scrollEntry = new ShopScrollEntry(mShopItemRData, scrollEntryData);
            m_ItemScrollList.AddItem(scrollEntry);

            // Remove item from the list.
            mUpcomingShopItemList.RemoveAt(i);
        }

        // With the banner hidden, it is shown only when now lies between the sale start and end.
        if (!LimitedTimeSaleContainer.activeSelf)
        {
            if (TimeModule.Instance.ServerTimestamp < mLimitedTimeSaleStart)
            {
                return;
            }

            if (TimeModule.Instance.ServerTimestamp > mLimitedTimeSaleEnd)
            {
                return;
            }

            LimitedTimeSaleLabel.text = EUiStringId.GetString(EUiStringId.Ui_Shop_Limited_Time_Text);
            LimitedTimeSaleTimer.text = GetLimitedTimeSaleTimer();
            LimitedTimeSaleContainer.SetActive(true);
        }
        else
        {
            // With the banner shown, only the countdown text changes until the end. After that the
            // Collectibles popup closes, the banner is hidden, every entry's sale flag is cleared
            // and the view unregisters, which also stops pending-item checks.
            if (TimeModule.Instance.ServerTimestamp < mLimitedTimeSaleEnd)
            {
                LimitedTimeSaleTimer.text = GetLimitedTimeSaleTimer();
                return;
            }

            if (mShopType == EShop.Collectibles)
            {
                Controller.ClosePopup();
            }

            LimitedTimeSaleContainer.SetActive(false);
            List<IVirtualScrollItemMetaData> metaDataList = m_ItemScrollList.GetMetaDataList();
            metaDataList.ForEach(delegate (IVirtualScrollItemMetaData metaData)
                {
                    ((ShopScrollEntryData)metaData.Data).LimitedTimeSaleActive = false;

                    // Entries not bound to a view have a null Target; their data flag is still
                    // cleared.
                    if (metaData.Target != null)
                    {
                        ((ShopItemView)metaData.Target).DeactivateLimitedTimeSaleBanner();
                    }
                });

            UpdateManager.Instance.Unregister(this);
        }
    }

    #endregion
}
