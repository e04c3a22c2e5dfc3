/*
 * Keeps track of hired VIPs: the enabled VIP templates, the save records of VIPs whose contracts
 * are running, and the controllers spawned for them in the scene. When the module is ready it
 * checks that the VIP prefab resource exists and subscribes to save loading, save writing and
 * level changes. Hiring creates a save record with an expiration time and saves at once. Spawning
 * instantiates the prefab under the crowd's VIP container, and assigning a VIP to a booth starts
 * its contract and records the booth id. After a save loads, the records wait for the next
 * convention launch: expired ones pay out their booth's reward, and the rest are respawned and
 * reattached to their booths.
 */
using com.garrarel.conman.buff.type;
using com.garrarel.conman.collectible;
using com.garrarel.conman.convention.configuration;
using com.garrarel.conman.convention.level;
using com.garrarel.conman.convention.wray.configuration;
using com.garrarel.conman.reward.type;
using com.garrarel.conman.vip.type;
using com.garrarel.snowstorm.template;
using BelmeZa;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VipModule : AbstractModule<VipModule>
{
    /// <summary>
    /// Raised once per HireVip call with its outcome. The flag is true both for a new hire and for
    /// a VIP that was already hired.
    /// </summary>
    public event Action<EVip, bool> VipHired;
    /// <summary>
    /// Raised with the new controller when SpawnVip's coroutine finishes, or at once with the
    /// existing controller. It is not raised when VIPs are respawned after a save load.
    /// </summary>
    public event Action<EVip, VIPController> VipSpawned;

    /// <summary>
    /// Enabled templates in template-list order, which is the order GetAvailableVips returns.
    /// </summary>
    private readonly List<Vip> mVipTemplateList = new List<Vip>(8);
    /// <summary>
    /// The same templates keyed by referenceId cast to EVip. Dictionary.Add throws if two enabled
    /// templates share a referenceId.
    /// </summary>
    private readonly Dictionary<EVip, Vip> mReferenceIdToTemplateMap = new Dictionary<EVip, Vip>(8, EnumComparer.VipEnumComparer);
    /// <summary>
    /// Save records of hired VIPs that have not been seen to expire, at most one per reference id
    /// because HireVip refuses an id already present. The list is copied into the save state on
    /// each save.
    /// </summary>
    private readonly List<VipSaveData> mActiveVipDataList = new List<VipSaveData>(4);
    /// <summary>
    /// Controllers present in the scene. A controller stays here after its contract expires, until
    /// it raises ConventionLeft.
    /// </summary>
    private readonly List<VIPController> mActiveVipControllerList = new List<VIPController>(4);

    #region Properties
    public ConsoleLog Log { get; private set; }
    public WrayConfiguration WrayConfiguration { get; private set; }
    /// <summary>
    /// Counts save records, so a hired VIP counts even before it is spawned.
    /// </summary>
    public int ActiveVipsCount { get { return mActiveVipDataList.Count; } }
    /// <summary>
    /// The sum of VipSlot unlock rewards over the convention levels up to the user level.
    /// </summary>
    public int ConcurrentBoothsAllowed { get; private set; }
    /// <summary>
    /// Its Multiplier scales the contract length at hire time in CreateAndStoreVipSaveData.
    /// </summary>
    public CollectibleBuffProvider ContractDurationBuffProvider { get; private set; }
    #endregion

    #region AbstractModule
    protected override void Destroy()
    {
    }

    protected override void OnModuleReady()
    {
        Log = Logger.GetConsoleLog(ELogCategory.Vip);
        // Runs after Log is set because it may log. It may also disable the module; the
        // subscriptions below are made either way.
        ValidateModuleState();

        SaveModule.Instance.SaveStateLoaded += OnSaveStateLoaded;
        SaveModule.Instance.SaveStateSaving += OnSaveStateSaving;
        InventoryModule.Instance.LevelChanged += OnLevelChanged;
    }

    protected override void OnTemplateFilesUpdated()
    {
        // The templates may be updated more than once (offline, then from the server): each update starts anew.
        mVipTemplateList.Clear();
        mReferenceIdToTemplateMap.Clear();
        List<Vip> vipTemplateList = TemplateManager.Instance.GetTemplateList<Vip>();
        for (int i = 0, count = vipTemplateList.Count; i < count; i++)
        {
            Vip vipTemplate = vipTemplateList[i];
            // Disabled templates never enter either collection, so GetVipTemplate returns null for
            // them and HireVip rejects them.
            if (!vipTemplate.enabled) continue;
            
            mVipTemplateList.Add(vipTemplate);
            mReferenceIdToTemplateMap.Add((EVip)vipTemplate.referenceId, vipTemplate);
        }

        // Only the first WrayConfiguration template is kept.
        WrayConfiguration = TemplateManager.Instance.GetFirstTemplate<WrayConfiguration>();

        // Registers this module as a provider for the VipDuration collectible buff and keeps the
        // returned provider.
        ContractDurationBuffProvider = CollectibleModule.Instance.BuffSystem.AddProvider(this, ECollectibleBuff.VipDuration);
    }

    protected override void OnSaveStateUnloaded()
    {

    }
    #endregion

    #region Private Members
    private void ValidateModuleState()
    {
        // A null or empty prefab resource disables the module, after which HireVip fails every
        // hire with a false result.
        if (ResourceModule.Instance.Vip.VipPrefabRData.IsNullOrEmpty())
        {
            Log.Log("VIP Module disabled. Invalid VIP Prefab.", ELogLevel.Critical);
            IsModuleEnabled = false;
            return;
        }
    }

    private void OnSaveStateLoaded(GenericSaveState aSaveState)
    {
        // Clearing the list and dropping any pending launch subscription first means a repeated
        // load neither duplicates records nor subscribes twice.
        mActiveVipDataList.Clear();
        ConventionModule.Instance.ConventionLaunched -= OnConventionLaunched;

        if (aSaveState.ActiveVipList == null)
        {
            // A null list is replaced with an empty one so that the count check below and
            // OnSaveStateSaving can use it.
            aSaveState.ActiveVipList = new List<VipSaveData>();
        }

        // The booth allowance is recomputed before the early return, so it is set even when no VIP
        // is hired.
        UpdateAvailableVipBooths();

        if (aSaveState.ActiveVipList.Count <= 0)
        {
            return;
        }
        
        mActiveVipDataList.AddRange(aSaveState.ActiveVipList);
        // The expiry check and respawn are deferred to the next ConventionLaunched event, which
        // OnConventionLaunched handles once.
        ConventionModule.Instance.ConventionLaunched += OnConventionLaunched;
    }

    private void OnSaveStateSaving(GenericSaveState aSaveState)
    {
        // The save list is rebuilt from the active records on each save, so records removed on
        // expiry are dropped from the save.
        aSaveState.ActiveVipList.Clear();

        for (int i = 0, count = mActiveVipDataList.Count; i < count; i++)
        {
            aSaveState.ActiveVipList.Add(mActiveVipDataList[i]);
        }
    }

    private void OnConventionLaunched()
    {
        // Unsubscribes first so that this handler runs only once per load.
        ConventionModule.Instance.ConventionLaunched -= OnConventionLaunched;

        // ServerTimestamp and ExpirationTimestamp are both in milliseconds, matching
        // CreateAndStoreVipSaveData.
        double serverTimestamp = TimeModule.Instance.ServerTimestamp;

        List<VipSaveData> activeSaveDataList = new List<VipSaveData>();
        // Iterates backwards so that RemoveAt does not shift entries not yet visited. Example:
        // with three records and only the middle one expired, index 2 is kept, index 1 is removed
        // and index 0 is kept, so the spawn list ends up in reverse order.
        for (int i = mActiveVipDataList.Count - 1; i >= 0; i--)
        {
            VipSaveData vipSaveData = mActiveVipDataList[i];
            if (serverTimestamp > vipSaveData.ExpirationTimestamp)
            {
                // An expired record pays out before it is removed.
                AddCollectableRewardExpired(vipSaveData);
                mActiveVipDataList.RemoveAt(i);
            }
            else
            {
                activeSaveDataList.Add(vipSaveData);
            }
        }

        SpawnActiveVips(activeSaveDataList);
    }

    private void SpawnActiveVips(IList<VipSaveData> aVipList)
    {
        int count = aVipList.Count;
        // Avoids starting a coroutine when nothing is left to spawn.
        if (count == 0)
        {
            return;
        }

        StartCoroutine(SpawnActiveVipsCoroutine(aVipList));
    }

    /// <summary>
    /// Loads the shared prefab once. For each record it then loads the VIP's movie clip resource,
    /// instantiates the prefab, registers the controller and reattaches it to its saved booth with
    /// aIsFromSave set to true, so offline sales are credited and no voice-over plays and no save
    /// happens.
    /// </summary>
    private IEnumerator SpawnActiveVipsCoroutine(IList<VipSaveData> aVipList)
    {
        RData prefabRData = ResourceModule.Instance.Vip.VipPrefabRData;
        if (!prefabRData.IsLoaded)
        {
            yield return prefabRData.Load();
        }

        for (int i = 0; i < aVipList.Count; i++)
        {
            VipSaveData vipSaveData = aVipList[i];
            EVip referenceIdentifier = (EVip)vipSaveData.ReferenceIdentifier;
            Vip template = GetVipTemplate(referenceIdentifier);
            if (template == null)
            {
                // A record whose template is disabled or missing is skipped but stays in the
                // active list.
                continue;
            }

            RData assetRData = ResourceModule.Instance.Vip.GetMovieClipResource(referenceIdentifier);
            yield return assetRData.Load();

            GameObject vipGameObject = (prefabRData.target as GameObject).InstantiateWithName(template.referenceString);
            // Passing false keeps the object's local transform values relative to the container
            // instead of preserving its world position.
            vipGameObject.transform.SetParent(CrowdComponent.Instance.VIPContainer.transform, false);

            VIPController vipController = vipGameObject.GetComponent<VIPController>();
            vipController.ReferenceIdentifier = referenceIdentifier;
            vipController.SaveData = vipSaveData;

            // The controller must be in this list before AssignVipToBooth runs, because that
            // method finds the controller through this list.
            mActiveVipControllerList.Add(vipController);

            BoothController booth = CrowdComponent.Instance.ConventionComponent.GetBoothByUniqueId(vipSaveData.BoothUniqueId);
            // A missing booth passes null, on which AssignVipToBooth logs and returns, leaving the
            // controller spawned without a contract.
            AssignVipToBooth(referenceIdentifier, booth != null ? booth.GetComponent<VIPSystem>() : null, true);
        }
    }

    private VipSaveData GetVipSaveData(EVip aReferenceIdentifier)
    {
        return GetVipSaveData((int)aReferenceIdentifier);
    }

    private VipSaveData GetVipSaveData(int aReferenceIdentifier)
    {
        // Linear search by integer id; returns null when the VIP is not hired.
        return mActiveVipDataList.Find(x => x.ReferenceIdentifier == aReferenceIdentifier);
    }

    /// <summary>
    /// The cast does no range check; an unknown id is caught by the template lookup in the EVip
    /// overload.
    /// </summary>
    public void HireVip(int aReferenceIdentifier)
    {
        HireVip((EVip)aReferenceIdentifier);
    }

    public void HireVip(EVip aReferenceIdentifier)
    {
        if(!IsModuleEnabled)
        {
            Log.Log("Cannot hire any VIP. The Module is disabled.", ELogLevel.Warning);
            RaiseVipHired(aReferenceIdentifier, false);
            return;
        }

        VipSaveData vipSaveData = GetVipSaveData(aReferenceIdentifier);
        // An existing record means the VIP is already hired: no new record is created, but a
        // success result is still raised.
        if (vipSaveData != null)
        {
            string logMessage = string.Format("VIP with reference identifier '{0}' already hired.", aReferenceIdentifier);
            Log.Log(logMessage, ELogLevel.Warning);
            RaiseVipHired(aReferenceIdentifier, true);
            return;
        }

        Vip vipTemplate = GetVipTemplate(aReferenceIdentifier);
        if (vipTemplate == null)
        {
            string logMessage = string.Format("Invalid VIP reference identifier '{0}'.", aReferenceIdentifier);
            Log.Log(logMessage, ELogLevel.Error);
            RaiseVipHired(aReferenceIdentifier, false);
            return;
        }

        CreateAndStoreVipSaveData(vipTemplate);
        // Saves at once so the new record and its expiration time persist.
        SaveModule.Instance.SaveCurrentState(true);
        RaiseVipHired(aReferenceIdentifier, true);
    }

    private void CreateAndStoreVipSaveData(Vip aVipTemplate)
    {
        double currentTimestamp = TimeModule.Instance.ServerTimestamp;
        // contractDuration is taken as seconds, scaled by the buff multiplier, then turned into
        // milliseconds. Example: a contractDuration of 3600 with a Multiplier of 1.5 gives
        // 5,400,000 ms, so the contract expires 90 minutes after the hire.
        double expirationTimestamp = currentTimestamp + (aVipTemplate.contractDuration * ContractDurationBuffProvider.Multiplier * 1000); // In milliseconds
        // BoothUniqueId stays unset until AssignVipToBooth writes it.
        VipSaveData vipSaveData = new VipSaveData
        {
            ReferenceIdentifier = aVipTemplate.referenceId,
            HiredTimestamp = currentTimestamp,
            ExpirationTimestamp = expirationTimestamp
        };
        mActiveVipDataList.Add(vipSaveData);
    }

    private void RaiseVipHired(EVip aReferenceIdentifier, bool aIsHireSuccessful)
    {
        if (VipHired != null)
        {
            VipHired(aReferenceIdentifier, aIsHireSuccessful);
        }
    }

    public void SpawnVip(EVip aReferenceIdentifier)
    {
        // Only one controller per reference id is created; a second call logs and reports the
        // existing controller.
        VIPController vipController = GetVipController(aReferenceIdentifier);
        if (vipController != null)
        {
            string logMessage = string.Format("VIP with reference identifier {0} already spawned.", aReferenceIdentifier);
            Log.Log(logMessage, ELogLevel.Error);
            RaiseVipSpawned(aReferenceIdentifier, vipController);
            return;
        }

        StartCoroutine(SpawnVipGameObject(aReferenceIdentifier));
    }

    private IEnumerator SpawnVipGameObject(EVip aReferenceIdentifier)
    {
        RData prefabRData = ResourceModule.Instance.Vip.VipPrefabRData;
        if (!prefabRData.IsLoaded)
        {
            yield return prefabRData.Load();
        }
        
        RData assetRData = ResourceModule.Instance.Vip.GetMovieClipResource(aReferenceIdentifier);
        yield return assetRData.Load();

        Vip template = GetVipTemplate(aReferenceIdentifier);
        // SaveData is whatever GetVipSaveData finds, which is null when the VIP is not hired. This
        // path does not assign a booth.
        VipSaveData saveData = GetVipSaveData(aReferenceIdentifier);
        GameObject vipGameObject = (prefabRData.target as GameObject).InstantiateWithName(template.referenceString);
        vipGameObject.transform.SetParent(CrowdComponent.Instance.VIPContainer.transform, false);

        VIPController vipController = vipGameObject.GetComponent<VIPController>();
        vipController.ReferenceIdentifier = aReferenceIdentifier;
        vipController.SaveData = saveData;

        mActiveVipControllerList.Add(vipController);

        if (VipSpawned != null)
        {
            VipSpawned(aReferenceIdentifier, vipController);
        }
    }

    private void RaiseVipSpawned(EVip aReferenceIdentifier, VIPController aVipController)
    {
        if (VipSpawned != null)
        {
            VipSpawned(aReferenceIdentifier, aVipController);
        }
    }

    /// <summary>
    /// Needs a spawned controller and a VIPSystem. It writes the booth id into the shared save
    /// record, subscribes to ContractExpired, starts the contract and hands the controller to the
    /// booth. A fresh assignment then plays a voice-over and saves, while a restored one credits
    /// sales instead.
    /// </summary>
    public void AssignVipToBooth(EVip aReferenceIdentifier, VIPSystem aVipSystem, bool aIsFromSave)
    {
        VIPController vipController = GetVipController(aReferenceIdentifier);
        if(vipController == null)
        {
            string logMessage = string.Format("The Controller of VIP '{0}' does not exist.", aReferenceIdentifier);
            Log.Log(logMessage, ELogLevel.Error);
            return;
        }

        if(aVipSystem == null)
        {
            Log.Log("Unable to find the VIPSystem behavior on the specified booth.", ELogLevel.Error);
            return;
        }
        
        vipController.SaveData.BoothUniqueId = aVipSystem.BoothUniqueId;
        vipController.ContractExpired += OnContractExpired;
        vipController.StartContract();
        aVipSystem.AssignVip(vipController);

        if (!aIsFromSave)
        {
            PlayAssignVipVoiceOver(aReferenceIdentifier);
            SaveModule.Instance.SaveCurrentState(true);
            return;
        }

        VipBoothController vipBoothController = aVipSystem.GetComponent<VipBoothController>();
        if (!vipBoothController)
        {
            return;
        }

        
        // On restore, the bank is reset to the recorded sales times the income per sale, and then
        // offline sales since the last save are added. Example: 4 recorded sales at 25 each set
        // Bank to 100.
        if (vipBoothController.SaveData.TotalSales > 0)
        {
            vipBoothController.Merchand.Bank = vipBoothController.SaveData.TotalSales * vipController.Template.incomePerSale;
        }
        
        CalculateOfflineSales(vipBoothController.Merchand, vipController.Template);
    }

    /// <summary>
    /// Sales since the last save are the elapsed whole seconds divided by offlineSaleInterval,
    /// rounded down. Example: a last save at 1,000,000 ms and a current time of 1,125,000 ms give
    /// 125 s; with an interval of 30 that is 4 sales, so TotalSales grows by 4 and Bank by 4 ×
    /// incomePerSale. A positive aExpirationTimestamp stops the count at that time instead of the
    /// current time.
    /// </summary>
    private static void CalculateOfflineSales(Merchand aMerchand, Vip aVipTemplate, double aExpirationTimestamp = 0)
    {
        double currentTimestamp = aExpirationTimestamp > 0 ? aExpirationTimestamp : TimeModule.Instance.ServerTimestamp;
        int elapsedSeconds = (int)((currentTimestamp - SaveModule.Instance.ActiveSaveState.LastSaveTimestamp) / 1000);
        int totalSales = elapsedSeconds / aVipTemplate.offlineSaleInterval;
        // A zero or negative count, including a current time earlier than the last save, leaves
        // the booth unchanged.
        if (totalSales <= 0)
        {
            return;
        }

        VipBoothController boothController = aMerchand.GetComponent<VipBoothController>();
        boothController.SaveData.TotalSales += totalSales;
        aMerchand.Bank += totalSales * aVipTemplate.incomePerSale;
    }

    /// <summary>
    /// Pays out an expired VIP's booth. It rebuilds the bank from the recorded sales, adds sales up
    /// to the expiration time, queues the collection loot tables as a collectable reward with the
    /// booth's money-collect callback, and calls the notification bubble's Collect if there is one.
    /// Does nothing when either the booth or the template is missing.
    /// </summary>
    private void AddCollectableRewardExpired(VipSaveData aVipSaveData)
    {
        BoothController booth = CrowdComponent.Instance.ConventionComponent.GetBoothByUniqueId(aVipSaveData.BoothUniqueId);
        Vip vipTemplate = GetVipTemplate((EVip)aVipSaveData.ReferenceIdentifier);
        if (booth == null || vipTemplate == null)
        {
            return;
        }

        if (booth.SaveData.TotalSales > 0)
        {
            booth.Merchand.Bank = booth.SaveData.TotalSales * vipTemplate.incomePerSale;
        }
        
        CalculateOfflineSales(booth.Merchand, vipTemplate, aVipSaveData.ExpirationTimestamp);
        booth.RewardSystem.AddCollectableReward(vipTemplate.collectionLootTableList, booth.OnCollectMoney);
        
        NotificationBubble notificationBubble = booth.GetComponentInChildren<NotificationBubble>();
        if (notificationBubble != null)
        {
            notificationBubble.Collect();
        }
    }

    /// <summary>
    /// The record leaves the active list at once, so it no longer counts or gets saved. The
    /// controller stays in its list until it raises ConventionLeft.
    /// </summary>
    private void OnContractExpired(VIPController aVipController)
    {
        aVipController.ContractExpired -= OnContractExpired;
        aVipController.ConventionLeft += OnConventionLeft;

        VipSaveData vipSaveData = aVipController.SaveData;
        mActiveVipDataList.Remove(vipSaveData);
    }

    private void OnConventionLeft(VIPController aVipController)
    {
        aVipController.ConventionLeft -= OnConventionLeft;
        mActiveVipControllerList.Remove(aVipController);
    }

    private void OnLevelChanged()
    {
        UpdateAvailableVipBooths();
    }

    private void UpdateAvailableVipBooths()
    {
        // Resets the count, then sums level by level. The loop stops at the first level above the
        // user level, so it relies on the list being in ascending level order. Example: levels 1,
        // 2 and 3 each with one VipSlot reward and a user level of 2 give 2.
        ConcurrentBoothsAllowed = 0;
        List<ConventionLevel> levelList = ConventionModule.Instance.GetConventionLevels();

        for (int i = 0, count = levelList.Count; i < count; i++)
        {
            ConventionLevel information = levelList[i];
            if (information.level > InventoryModule.Instance.UserLevel)
            {
                break;
            }

            List<Reward> rewardList = information.unlockReward.FindAll(x => x.type == (int)ERewardType.VipSlot);
            ConcurrentBoothsAllowed += rewardList.Count;
        }
    }
    #endregion

    #region Public Members
    public Vip GetVipTemplate(EVip aReferenceIdentifier)
    {
        Vip vipTemplate;
        return mReferenceIdToTemplateMap.TryGetValue(aReferenceIdentifier, out vipTemplate) ? vipTemplate : null;
    }

    public VIPController GetVipController(EVip aReferenceIdentifier)
    {
        return mActiveVipControllerList.Find(x => x.ReferenceIdentifier == aReferenceIdentifier);
    }

    public List<EVip> GetAvailableVips()
    {
        // Returns a new list of the ids of all enabled templates in template order, hired VIPs
        // included.
        return mVipTemplateList.CreateList(x => (EVip)x.referenceId);
    }

    /// <summary>
    /// Plays a clip for each of the five listed values; any other value plays nothing.
    /// </summary>
    public void PlayAssignVipVoiceOver(EVip aVipType)
    {
        switch (aVipType)
        {
            case EVip.BrandaWhite:
                ConManAudioManager.Instance.PlayVoiceOver("brenda_booth_selection");
                break;
            case EVip.DawnJones:
                ConManAudioManager.Instance.PlayVoiceOver("dawn_booth_selection");
                break;
            case EVip.JackMoore:
                ConManAudioManager.Instance.PlayVoiceOver("jack_signing_coment");
                break;
            case EVip.StutterDawes:
                ConManAudioManager.Instance.PlayVoiceOver("stutter_booth_selection");
                break;
            case EVip.TiffanyGiselle:
                ConManAudioManager.Instance.PlayVoiceOver("tiffany_booth_selection");
                break;
        }
    }
    #endregion
}
