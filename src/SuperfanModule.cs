/*
 * Builds one Superfan object per enabled template once the first non-null save state loads, binds
 * each to its saved data, preloads movie-clip resources for the unlocked ones, and then marks
 * loading complete. Each superfan's progression events are routed here. Unlock and rank-up steps
 * show a popup right away, or wait until the reward module finishes opening collected bags. A
 * finished unlock spawns a crowd controller once its clip has loaded. The module also serves
 * lookups by id, locked and unlocked lists, controller lookups, replacement ids for disabled
 * templates and a difficulty sum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.garrarel.conman.inventory.superfan.configuration;
using BelmeZa;
using UnityEngine;
using SuperfanTemplate = com.garrarel.conman.inventory.superfan.type.Superfan;

public class SuperfanModule : AbstractModule<SuperfanModule> {
    /// <summary>
    /// CreateSuperfan reads a Superfan component from each instance of this prefab and calls
    /// Initialize on it, so the prefab must carry that component.
    /// </summary>
    public GameObject SuperfanPrefab;

    /// <summary>
    /// Read in OnSaveStateLoaded, where it is written to the global shader float
    /// _ConManDarkenFactor.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float SuperfanDarkenValue;

    /// <summary>
    /// Filled in template order by CreateSuperfan, and only for enabled templates; lookups by id
    /// search it linearly.
    /// </summary>
    public readonly List<Superfan> SuperfanList = new List<Superfan>();

    /// <summary>
    /// Ids of disabled templates; these get no object, and GetSuperfanReplacement swaps them for a
    /// random active superfan.
    /// </summary>
    private readonly List<ESuperfan> mInactiveSuperfanIdList = new List<ESuperfan>();

    /// <summary>
    /// True while OnCollectedConBagsOpened is subscribed, so several unlocks or rank-ups during one
    /// bag-opening run add only one subscription.
    /// </summary>
    private bool mIsHandlingConBagUnpackingFinished;

    public SuperfanConfiguration Configuration;

    /// <summary>
    /// Holds only the entries whose enabled flag is set, copied from the configuration at load.
    /// </summary>
    public List<SuperfanButtonProbability> SuperfanProbabilityList;

    /// <summary>
    /// Set by RaiseLoadingCompleted once all unlocked superfans have preloaded, just before
    /// LoadingCompleted fires.
    /// </summary>
    public bool IsLoadingComplete { get; private set; }

    public event Action LoadingCompleted;

    public event Action<Superfan> SuperfanUnlocked;

    public event Action<Superfan> SuperfanRankedUp;

    protected override void OnModuleReady() {
        // Building waits for a save state, because each superfan's progress data lives in it.
        MonoSingleton<SaveModule>.Instance.SaveStateLoaded += OnSaveStateLoaded;
    }

    protected override void OnTemplateFilesUpdated() { }

    private void OnSaveStateLoaded(GenericSaveState aCode) {
        // On a null state the handler stays subscribed, so a later non-null load still builds the
        // list.
        if (aCode == null) {
            return;
        }
        Configuration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<SuperfanConfiguration>();
        SuperfanProbabilityList = Configuration.superfanButtonProbabilities.FindAll(x => x.enabled);
        
        Shader.SetGlobalFloat("_ConManDarkenFactor", SuperfanDarkenValue);
        SuperfanUtil.DarkenShaderId = MovieClipSystem.instance.InitShaders("ConMan/Darken", true);
        
        // Unsubscribing here means the list is built only once; a later save load does not rebuild
        // it.
        MonoSingleton<SaveModule>.Instance.SaveStateLoaded -= OnSaveStateLoaded;

        List<SuperfanTemplate> templateList = MonoSingleton<TemplateManager>.Instance.GetTemplateList<SuperfanTemplate>();

        // Sorting before creation makes SuperfanList follow template order, which sets the order
        // of popups and lookups.
        templateList.Sort((leftSuperfan, rightSuperfan) => leftSuperfan.order.CompareTo(rightSuperfan.order));

        templateList.ForAll(template => !template.enabled, template => mInactiveSuperfanIdList.Add((ESuperfan) template.referenceId));
        templateList.ForAll(template => template.enabled, CreateSuperfan);
        // Handlers are attached before save data is bound and before preloading starts.
        HookSuperfan();
        
        GenericSaveState save = MonoSingleton<SaveModule>.Instance.ActiveSaveState;
        // A missing list is replaced by an empty one and written back to the save, so entries
        // added below are kept.
        List<SuperfanData> dataList = save.SuperfanList ?? new List<SuperfanData>();
        save.SuperfanList = dataList;
        SuperfanList.ForEach(superfan => {
            // Saved entries match on the byte id. A superfan with no saved entry keeps the Data it
            // already has, and AddUnique puts that into the save list. Example: saved entries for
            // ids 1 and 3 with superfans 1, 2 and 3 leave superfan 2 on its own Data, and the list
            // grows to three entries.
            superfan.Data = dataList.Find(data => (byte) data.ReferenceIdentifier == (byte) superfan.Id) ?? superfan.Data;
            dataList.AddUnique(superfan.Data);
        });

        // Only unlocked superfans are preloaded here; OnSuperfanUnlocked loads the others when
        // they unlock.
        PreloadSuperfanList(GetUnlockedSuperfanList(), RaiseLoadingCompleted);
    }

    private void CreateSuperfan(SuperfanTemplate aTemplate) {
        GameObject superfanObject = Instantiate(SuperfanPrefab);
        superfanObject.name = aTemplate.referenceString;
        superfanObject.transform.SetParent(transform, false);
        Superfan superfan = superfanObject.GetComponent<Superfan>();
        superfan.Initialize(aTemplate);
        SuperfanList.Add(superfan);
    }

    protected override void OnSaveStateUnloaded() { }

    protected override void Destroy() {
        UnhookSuperfan();
    }

    private void RaiseLoadingCompleted() {
        IsLoadingComplete = true;
        LoadingCompleted?.Invoke();
    }

    public void PreloadSuperfanList(List<Superfan> aSuperfanList, Action aCallback) {
        StartCoroutine(PreloadSuperfanCoroutine(aSuperfanList, aCallback));
    }

    public void PreloadSuperfan(Superfan aSuperfan, Action aCallback) {
        // When the clip is already loaded, the callback runs at once, with no coroutine and no
        // frame delay.
        if (MonoSingleton<ResourceModule>.Instance.Superfan.GetMovieClipResource(aSuperfan).IsLoaded) {
            aCallback.Invoke();
            return;
        }

        List<Superfan> superfanList = new List<Superfan> {aSuperfan};
        StartCoroutine(PreloadSuperfanCoroutine(superfanList, aCallback));
    }

    private IEnumerator PreloadSuperfanCoroutine(List<Superfan> aSuperfanList, Action aCallback) {
        // Starts a load for every superfan at once, then yields on MultiRoutine over those
        // coroutines before calling back.
        List<Coroutine> coroutineList = aSuperfanList.CreateList(superfan => MonoSingleton<ResourceModule>.Instance.Superfan.GetMovieClipResource(superfan).Load());
        yield return MultiRoutine.StartCoroutines(this, coroutineList.GetEnumerator());
        aCallback.Invoke();
    }

    public bool AddToken(ESuperfan aSuperfan, int aQuantity = 1) {
        Superfan superfan = GetSuperfan(aSuperfan);
        // Returns whatever the superfan's progression reports for the added tokens.
        return GetSuperfan(aSuperfan).Progression.AddToken(aQuantity);
    }

    /// <summary>
    /// Every handler added here is removed by UnhookSuperfan in Destroy, which walks the same list.
    /// </summary>
    private void HookSuperfan() {
        SuperfanList.ForEach(superfan => {
            superfan.Progression.Unlocking += OnSuperfanUnlocking;
            superfan.Progression.Unlocked += OnSuperfanUnlocked;
            superfan.Progression.RankingUp += OnSuperfanRankingUp;
            superfan.Progression.RankedUp += OnSuperfanRankedUp;
            superfan.Progression.TokenExceeded += OnTokenExceeded;
        });
    }

    private void UnhookSuperfan() {
        SuperfanList.ForEach(superfan => {
            superfan.Progression.Unlocking -= OnSuperfanUnlocking;
            superfan.Progression.Unlocked -= OnSuperfanUnlocked;
            superfan.Progression.RankingUp -= OnSuperfanRankingUp;
            superfan.Progression.RankedUp -= OnSuperfanRankedUp;
            superfan.Progression.TokenExceeded -= OnTokenExceeded;
        });
    }

    private void OnSuperfanUnlocking(Superfan aSuperfan) {
        // Analytics are logged when unlocking begins, even if the popup is put off until bags are
        // opened.
        LogSuperfanUnlockedAnalytic(aSuperfan);

        if (MonoSingleton<RewardModule>.Instance.IsOpeningConBags == false) {
            SuperfanPopupUtil.ShowUnlockPopup(aSuperfan);
            return;
        }

        // No superfan is recorded here: OnCollectedConBagsOpened later collects every superfan
        // whose progression can advance.
        if (mIsHandlingConBagUnpackingFinished) {
            return;
        }
        MonoSingleton<RewardModule>.Instance.CollectedConBagsOpened += OnCollectedConBagsOpened;
        mIsHandlingConBagUnpackingFinished = true;
    }

    private void OnSuperfanUnlocked(Superfan aSuperfan) {
        // The controller is spawned and SuperfanUnlocked raised only after the clip is loaded, so
        // listeners can rely on the resource.
        PreloadSuperfan(aSuperfan, () => {
            CrowdComponent.Instance.SpawnSuperfanController(aSuperfan);
            RaiseSuperfanUnlocked(aSuperfan);
        });
    }

    private void RaiseSuperfanUnlocked(Superfan aSuperfan) {
        SuperfanUnlocked?.Invoke(aSuperfan);
    }

    private void OnSuperfanRankingUp(Superfan aSuperfan) {
        // Uses the same deferral and the same flag as unlocking, so one subscription serves both
        // kinds of step.
        if (MonoSingleton<RewardModule>.Instance.IsOpeningConBags == false) {
            SuperfanPopupUtil.ShowRankUpPopup(aSuperfan);
            return;
        }

        if (mIsHandlingConBagUnpackingFinished) {
            return;
        }
        MonoSingleton<RewardModule>.Instance.CollectedConBagsOpened += OnCollectedConBagsOpened;
        mIsHandlingConBagUnpackingFinished = true;
    }

    private void OnSuperfanRankedUp(Superfan aSuperfan) {
        RaiseSuperfanRankedUp(aSuperfan);
    }

    private void RaiseSuperfanRankedUp(Superfan aSuperfan) {
        SuperfanRankedUp?.Invoke(aSuperfan);
    }

    private static void OnTokenExceeded(Superfan aSuperfan) {
        // Each excess token becomes one hard currency, whichever superfan it was for.
        MonoSingleton<InventoryModule>.Instance.HardCurrency.Add(1);
    }

    private void OnCollectedConBagsOpened() {
        // Unsubscribes and clears the flag first, so steps raised during the next bag run
        // subscribe again.
        MonoSingleton<RewardModule>.Instance.CollectedConBagsOpened -= OnCollectedConBagsOpened;
        mIsHandlingConBagUnpackingFinished = false;

        List<Superfan> newSuperfanList = SuperfanList.FindAll(superfan => superfan.Progression.CanProgress);
        // Unlocked superfans that can progress get rank-up popups, and locked ones get unlock
        // popups; all rank-up popups are requested before any unlock popup.
        newSuperfanList.ForAll(superfan => superfan.Progression.IsUnlocked, SuperfanPopupUtil.ShowRankUpPopup);
        newSuperfanList.ForAll(superfan => !superfan.Progression.IsUnlocked, SuperfanPopupUtil.ShowUnlockPopup);
    }

    public Superfan GetSuperfan(ESuperfan aSuperfan) {
        return SuperfanList.Find(superfan => superfan.Id == aSuperfan);
    }

    public Superfan GetSuperfan(int aSuperfan) {
        return GetSuperfan((ESuperfan) aSuperfan);
    }

    public int GetSuperfanLevel(ESuperfan aSuperfan) {
        // None returns 0 without a lookup.
        if (aSuperfan == ESuperfan.None) {
            return 0;
        }

        return GetSuperfan(aSuperfan).CurrentRank.rankIndex;
    }

    public SuperfanTemplate GetSuperfanTemplate(ESuperfan aSuperfanId) {
        Superfan superfan = GetSuperfan(aSuperfanId);
        // Falls back to the full template list, so ids of disabled templates, which have no
        // object, still resolve.
        return superfan != null ? superfan.Template : MonoSingleton<TemplateManager>.Instance.GetTemplateList<SuperfanTemplate>().Find(template => template.referenceId == (byte) aSuperfanId);
    }

    public List<Superfan> GetUnlockedSuperfanList() {
        return SuperfanList.FindAll(superfan => superfan.Progression.IsUnlocked);
    }

    public List<Superfan> GetLockedSuperfanList() {
        return SuperfanList.FindAll(superfan => !superfan.Progression.IsUnlocked);
    }

    public SuperfanController GetSuperfanController(Superfan aSuperfan) {
        // Returns null when there is no crowd or the superfan is locked, since controllers are
        // spawned here only after an unlock.
        if (CrowdComponent.Instance == null) {
            return null;
        }

        if (!aSuperfan.Progression.IsUnlocked) {
            return null;
        }

        return CrowdComponent.Instance.SuperfanControllerList.Find(superfanController => superfanController.Superfan == aSuperfan);
    }

    public SuperfanController GetSuperfanController(ESuperfan aSuperfanId) {
        return GetSuperfanController(GetSuperfan(aSuperfanId));
    }

    public SuperfanController GetSuperfanController(int aSuperfanId) {
        return GetSuperfanController((ESuperfan) aSuperfanId);
    }

    public ESuperfan GetSuperfanReplacement(ESuperfan aSuperfanId) {
        // Active ids pass through unchanged; a disabled id becomes a random active superfan,
        // because the integer Random.Range excludes its upper bound and picks an index from 0 to
        // Count-1.
        return mInactiveSuperfanIdList.Contains(aSuperfanId) ? SuperfanList[UnityEngine.Random.Range(0, SuperfanList.Count)].Id : aSuperfanId;
    }

    public ESuperfan GetSuperfanReplacement(int aSuperfanId) {
        return GetSuperfanReplacement((ESuperfan) aSuperfanId);
    }

    public int GetCurrentEnemySpawningDifficulty() {
        // Sums rank plus one over unlocked superfans: two unlocked at ranks 0 and 2 give 1 + 3 =
        // 4. Locked superfans add nothing.
        return SuperfanList.CreateList(superfan => superfan.Progression.IsUnlocked, superfan => superfan.Progression.Rank+1).Sum();
    }

    public int GetSkinLevelFromRankIndex(int aRankIndex) {
        // Rank index 1 and every unlisted value, such as 0 or 5, give skin 1; indices 2 and 3 give
        // skin 2; index 4 gives skin 3.
        switch (aRankIndex) {
            case 1:
            default:
                return 1;
            
            case 2:
            case 3:
                return 2;
            
            case 4:
                return 3;
        }
    }
    
    private static void LogSuperfanUnlockedAnalytic(Superfan aSuperfan)
    {
        SuperFanUnlockedAnalyticEvent superfanUnlockedAnalyticEvent = new SuperFanUnlockedAnalyticEvent()
        {
            Superfan                      = aSuperfan.Id.ToString(), 
            GoldConBagsPurchasedvsGifted  = MonoSingleton<AnalyticsManager>.Instance.GetConBagPurchaseRatio()
        };
        MonoSingleton<AnalyticsManager>.Instance.LogEvent(superfanUnlockedAnalyticEvent);
    }
}
