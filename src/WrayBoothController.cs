/*
 * Drives the Wray booth. It stays locked, with a repair zone and a level badge, until the user
 * level reaches the template's requirement; then it creates and spawns the Wray character. Once
 * Wray is available and the shared fever-mode activator reports readiness, a bubble and a banner
 * invite the player. The shared FeverModeController's activation and deactivation events then
 * switch the booth into and out of a party with blocked input, music, VFX and timed reward drops.
 * Sales show a dynamic reward bubble, and the sale price is rescaled with the user level after
 * each level-up.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using com.garrarel.conman.reward;

public class WrayBoothController : BoothController {
    public RData BoothLockedVisualRData;
    public RData FeverModeVfxRData;

    /// <summary>
    /// Drops appear three units back on both x and z from the booth's position.
    /// </summary>
    private static readonly Vector3 DoobersSpawnOffset = new Vector3(-3f, 0f, -3f);

    public FeverModeController FeverModeController { get; private set; }

    public FeverModeActivator FeverModeActivator { get; private set; }

    public bool IsUnlocked { get; private set; }
    public bool IsWrayAvailable { get; private set; }
    /// <summary>
    /// Requires both a spawned-in Wray and a ready activator, so despawning Wray during repair
    /// makes this false right away.
    /// </summary>
    public bool IsFeverModeAvailable {
        get { return IsWrayAvailable && FeverModeActivator.IsFeverModeAvailable; }
    }

    private WrayController mWrayController;
    private GameObject mLockedVisual;
    private DynamicRewardSystem mDynamicRewardSystem;

    public float InterestRadius { get; private set; }

    /// <summary>
    /// Non-null only while a monitor is running; StartFeverModeMonitoring uses it to keep a second
    /// monitor from starting.
    /// </summary>
    private IEnumerator mFeverModeMonitorCoroutine;

    public GameObject FeverModeVfxInstance { get; private set; }

    private NotificationBubble mNotificationBubble;

    /// <summary>
    /// The handlers were attached to the shared BuffModule controller and RewardModule, so they are
    /// removed here; RewardModule is only touched when IsInstantiated reports it exists.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        StopFeverModeMonitoring();

        if (FeverModeController != null) {
            FeverModeController.FeverModeActivated -= OnFeverModeActivated;
            FeverModeController.FeverModeDeactivated -= OnFeverModeDeactivated;
        }

        if (MonoSingleton<RewardModule>.IsInstantiated) {
            MonoSingleton<RewardModule>.Instance.LevelUpPopupsClosed -= OnLevelUpPopupsClosed;
        }
    }

    protected override void OnAwake() {
        MonoSingleton<RewardModule>.Instance.LevelUpPopupsClosed += OnLevelUpPopupsClosed;
        mDynamicRewardSystem = GetComponent<DynamicRewardSystem>();
        InterestRadius = MonoSingleton<BuffModule>.Instance.Configuration.feverModeRadius;

        FeverModeController = MonoSingleton<BuffModule>.Instance.FeverModeController;
        FeverModeController.FeverModeActivated += OnFeverModeActivated;
        FeverModeController.FeverModeDeactivated += OnFeverModeDeactivated;

        FeverModeActivator = MonoSingleton<BuffModule>.Instance.WrayBoothFeverModeActivator;
    }

    /// <summary>
    /// Unlock state comes from the level check here; for example, user level 5 against a
    /// requirement of 8 leaves the booth locked until a level-up passes 8.
    /// </summary>
    public override void SetTemplate(
        com.garrarel.conman.booth.type.AbstractBooth aBoothTemplate) {
        base.SetTemplate(aBoothTemplate);

        IsUnlocked = MonoSingleton<InventoryModule>.Instance.UserLevel >= Template.levelRequirement;
    }

    /// <summary>
    /// IsWrayAvailable only turns true in the spawn-in callback, so when that has not fired yet the
    /// immediate check fails and the monitor waits for it instead.
    /// </summary>
    protected override void OnStart() {
        if (IsUnlocked) {
            CreateWrayController();
            if (!FloorObject.IsInRepair) {
                SpawnWrayInBooth();
            }
            if (!CheckForFeverMode()) {
                StartFeverModeMonitoring();
            }
            return;
        }

        // Locked booths get no Wray controller; the repair zone and level badge stand in until
        // OnLevelUpPopupsClosed unlocks them.
        ShowLockedVisual();
    }

    private void ShowLockedVisual() {
        FloorObject.CreateRepairZone(true);
        StartCoroutine(DisplayLockedUiCoroutine());
    }

    /// <summary>
    /// Waits for the asset to load, parents the badge under the bubbles container, shows the
    /// required level, then disposes the loaded data once the instance exists.
    /// </summary>
    private IEnumerator DisplayLockedUiCoroutine() {
        yield return BoothLockedVisualRData.Load();

        mLockedVisual = (BoothLockedVisualRData.target as GameObject).Instantiate();
        mLockedVisual.transform.SetParent(Properties.BubblesContainer, false);

        WrayBoothLockedController visualController =
            mLockedVisual.GetComponent<WrayBoothLockedController>();
        visualController.UpdateRequiredLevel(Template.levelRequirement);

        BoothLockedVisualRData.Dispose();
    }

    /// <summary>
    /// Keeps the number of unpaid sales while repricing them: with incomePerSale 10, going from
    /// level 2 to 3 turns a bank of 60 (3 sales at 20) into 90 (3 sales at 30). Integer division
    /// drops a partial sale, so a bank of 65 also becomes 90.
    /// </summary>
    private void OnLevelUpPopupsClosed(bool aIsParaConLevel) {
        byte lUserLevel = MonoSingleton<InventoryModule>.Instance.UserLevel;

        int lPendingSales = Merchand.Bank / Merchand.UnitPrice;
        Merchand.UnitPrice = Template.incomePerSale * lUserLevel;
        Merchand.Bank = lPendingSales * Merchand.UnitPrice;
        Merchand.MaxMoney = Template.incomePerSale * Template.maximumSales * lUserLevel;

        if (IsUnlocked) {
            return;
        }

        // Only the first level-up that reaches the requirement unlocks; the locked visual and
        // repair zone go away, and Wray is created after the one-unit delay of DelayCall.
        if (lUserLevel < Template.levelRequirement) {
            return;
        }

        Destroy(mLockedVisual);
        FloorObject.DestroyRepairZone();
        MonoSingleton<ApplicationManager>.Instance.DelayCall(CreateAndSpawnWray, 1);
    }

    /// <summary>
    /// Monitoring starts without an immediate check because the new Wray is not available until its
    /// spawn-in finishes.
    /// </summary>
    private void CreateAndSpawnWray() {
        CreateWrayController();
        SpawnWrayInBooth();
        StartFeverModeMonitoring();
    }

    /// <summary>
    /// Uses the prefab data already held by the resource module without loading it; setting
    /// IsUnlocked here is what lets SpawnWrayInBooth and DespawnWrayFromBooth act.
    /// </summary>
    private void CreateWrayController() {
        WrayBoothProperties lWrayBoothProperties = (WrayBoothProperties)Properties;
        GameObject lWrayContainer =
            MonoSingleton<ResourceModule>.Instance.Vip.WrayPrefabRData.target as GameObject;
        mWrayController = lWrayContainer.Instantiate().GetComponent<WrayController>();
        mWrayController.transform.SetParent(lWrayBoothProperties.WrayContainer, false);
        mWrayController.Initialize(FloorObject.Rotation);

        IsUnlocked = true;
    }

    private void SpawnWrayInBooth() {
        if (!IsUnlocked) {
            return;
        }

        mWrayController.SpawnIn(OnSpawnInAnimationComplete);
    }

    /// <summary>
    /// Availability is cleared before the spawn-out so fever mode cannot be offered during it; any
    /// fever bubble is removed even if Wray was not yet available.
    /// </summary>
    private void DespawnWrayFromBooth() {
        if (!IsUnlocked) {
            return;
        }

        if (IsWrayAvailable) {
            IsWrayAvailable = false;
            mWrayController.SpawnOut();
        }

        RemoveNotificationBubble();
    }

    private void OnSpawnInAnimationComplete() {
        IsWrayAvailable = true;
    }

    /// <summary>
    /// Shows the notification and returns true only when the booth is out of repair and
    /// IsFeverModeAvailable holds; callers start monitoring on false.
    /// </summary>
    private bool CheckForFeverMode() {
        if (FloorObject.IsInRepair) {
            return false;
        }

        if (!IsFeverModeAvailable) {
            return false;
        }

        DisplayFeverModeNotification();
        return true;
    }

    private void StartFeverModeMonitoring() {
        if (mFeverModeMonitorCoroutine != null) {
            return;
        }

        mFeverModeMonitorCoroutine = MonitorFeverModeAvailabilityCoroutine();
        StartCoroutine(mFeverModeMonitorCoroutine);
    }

    private void StopFeverModeMonitoring() {
        if (mFeverModeMonitorCoroutine == null) {
            return;
        }

        StopCoroutine(mFeverModeMonitorCoroutine);
        mFeverModeMonitorCoroutine = null;
    }

    /// <summary>
    /// Waits in two phases, polling once per second of convention time: first for the activator,
    /// then for Wray. It then clears its own handle so a later StartFeverModeMonitoring can begin a
    /// new monitor.
    /// </summary>
    private IEnumerator MonitorFeverModeAvailabilityCoroutine() {
        SuspendForSeconds suspension = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(
            ETimeContext.Convention,
            1f);

        while (!FeverModeActivator.IsFeverModeAvailable) {
            yield return suspension;
        }

        while (!IsWrayAvailable) {
            yield return suspension;
        }

        DisplayFeverModeNotification();
        mFeverModeMonitorCoroutine = null;
    }

    /// <summary>
    /// The bubble reference arrives through the callback and is kept for RemoveNotificationBubble;
    /// the regular bubbles container is hidden so only the fever bubble shows until removal
    /// restores it.
    /// </summary>
    private void DisplayFeverModeNotification() {
        WrayBoothProperties lWrayBoothProperties = (WrayBoothProperties)Properties;
        MonoSingleton<ConventionNotificationManager>.Instance.SpawnNotificationBubble(transform,
            lWrayBoothProperties.FeverModeBubbleContainer, OnNotificationBubbleTouched,
            GameEnums.ENotificationBubble.FeverModeNotification, notification => {
                mNotificationBubble = notification;
            });

        var lLocId = EBannerStringId.GetLocalizationId(EBannerStringId.Banner_Wray_Party_Ready);
        var lNotificationInfo = new ConventionNotificationInfo(OnNotificationBannerTouched);
        lNotificationInfo.SetNotificationBanner(lLocId, 3f);
        MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(lNotificationInfo);
        lWrayBoothProperties.BubblesContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// The bubbles container is only restored when a fever bubble was recorded, so calling this
    /// without one leaves it unchanged.
    /// </summary>
    private void RemoveNotificationBubble() {
        if (mNotificationBubble == null) {
            return;
        }

        Destroy(mNotificationBubble.gameObject);
        mNotificationBubble = null;

        Properties.BubblesContainer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Both the bubble and the banner route to the floor object's click, the same path as tapping
    /// the booth.
    /// </summary>
    private void OnNotificationBubbleTouched(Vector3 aVector3) {
        FloorObject.RaiseOnClicked();
    }

    private void OnNotificationBannerTouched() {
        FloorObject.RaiseOnClicked();
    }

    /// <summary>
    /// Pending money is collected and the bubble removed before input is blocked, then music,
    /// Wray's party state, the VFX load and the endless drop loop start.
    /// </summary>
    private void OnFeverModeActivated() {
        StopFeverModeMonitoring();
        CollectMoney();
        RemoveNotificationBubble();
        DisableBoothInteraction();
        ConManAudioManager.Instance.PlayMusic(EMusic.fever);

        if (mWrayController != null) {
            mWrayController.StartFeverMode();
        }

        StartCoroutine(DisplayFeverModeVfx());
        StartCoroutine(SpawnFeverModeDoobers());

        Messenger.Broadcast("WrayBoothPartyThrown");
    }

    /// <summary>
    /// StopAllCoroutines ends the endless drop loop and any pending VFX load. The monitor's handle
    /// was already cleared when fever mode started, so the StartFeverModeMonitoring at the end can
    /// start a fresh one.
    /// </summary>
    private void OnFeverModeDeactivated() {
        EnableBoothInteraction();
        StopAllCoroutines();

        Destroy(FeverModeVfxInstance);
        ConManAudioManager.Instance.PlayMusic(EMusic.convention_theme);
        if (mWrayController != null) {
            mWrayController.EndFeverMode();
        }

        StartFeverModeMonitoring();
    }

    private void EnableBoothInteraction() {
        for (int i = 0, listCount = Properties.ClickDetectorsList.Count; i < listCount; i++) {
            Properties.ClickDetectorsList[i].UnblockInputDetection();
        }
    }

    private void DisableBoothInteraction() {
        for (int i = 0, listCount = Properties.ClickDetectorsList.Count; i < listCount; i++) {
            Properties.ClickDetectorsList[i].BlockInputDetection();
        }
    }

    private IEnumerator DisplayFeverModeVfx() {
        yield return FeverModeVfxRData.Load();
        FeverModeVfxInstance = (FeverModeVfxRData.target as GameObject).Instantiate();
        FeverModeVfxInstance.transform.SetParent(transform, false);
        FeverModeVfxInstance.transform.localPosition = Vector3.one * -2000f;
        FeverModeVfxRData.Dispose();
    }

    /// <summary>
    /// The loot table is picked at random once per party. Each tick draws a count and makes that
    /// many rewards: a count of 2.3 passes the loop test at 0, 1 and 2, giving three rewards, all
    /// spawned as one batch.
    /// </summary>
    private IEnumerator SpawnFeverModeDoobers() {
        float dooberDropInterval = FeverModeController.FeverModeDropInterval;
        SuspendForSeconds suspension = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(
            ETimeContext.Convention,
            dooberDropInterval);

        List<DooberCreationData> listDooberData = new List<DooberCreationData>();
        com.garrarel.conman.reward.loot.LootTable lootTable =
            MonoSingleton<RewardModule>.Instance.GetLootTableById(
                MonoSingleton<BuffModule>
                    .Instance.Configuration.feverModeLootTables.Random());

        while (true) {
            listDooberData.Clear();
            float numberToSpawn = Random.Range(FeverModeController.FeverModeMinimumDrops,
                FeverModeController.FeverModeMaximumDrops);

            for (int count = 0; count < numberToSpawn; count++) {
                RewardData reward = RewardUtil.GetRewardFromProbabilityList(lootTable.rewardList);
                listDooberData.Add(DooberCreationDataUtil.FromRewardData(reward));
            }

            MonoSingleton<DooberModule>.Instance.SpawnDoober(transform.position + DoobersSpawnOffset,
                listDooberData);

            yield return suspension;
        }
    }

    public override void OnRotation() {
        if (mWrayController != null) {
            mWrayController.UpdateFacingPosition(FloorObject.Rotation);
        }
    }

    /// <summary>
    /// Wray leaves and any pending dynamic reward is collected while the booth is under repair.
    /// </summary>
    public override void OnStartRepair() {
        DespawnWrayFromBooth();
        mDynamicRewardSystem.CollectIfAvailable();
    }

    /// <summary>
    /// Repeats the start-up path: respawn, then either show the fever notification now or monitor
    /// until it can be shown.
    /// </summary>
    public override void OnCompleteRepair() {
        SpawnWrayInBooth();

        if (!CheckForFeverMode()) {
            StartFeverModeMonitoring();
        }
    }

    /// <summary>
    /// Locked booths earn nothing offline; an unlocked booth shows the collect bubble only when the
    /// bank holds money afterwards.
    /// </summary>
    public override void CalculateOfflineSale() {
        if (!IsUnlocked) {
            return;
        }

        base.CalculateOfflineSale();

        if (Merchand.Bank > 0) {
            mDynamicRewardSystem.DisplayRewardBubble(OnCollectBubbleTouched);
        }
    }

    /// <summary>
    /// Every sale refreshes the collect bubble and plays Wray's autograph action.
    /// </summary>
    protected override void OnSaleOccured() {
        mDynamicRewardSystem.DisplayRewardBubble(OnCollectBubbleTouched);
        mWrayController.SignAutograph();
    }

    protected override void OnMaxMoneyReached() {
        if (!IsUnlocked) {
            return;
        }

        mDynamicRewardSystem.DisplayRewardBubble(OnCollectBubbleTouched);
    }

    public override void CollectMoney() {
        mDynamicRewardSystem.CollectIfAvailable();
    }

    /// <summary>
    /// Adds a soft-currency drop worth BankCollectionReward to the list the dynamic reward system
    /// passes in; with zero or less nothing is added and the bank is not emptied.
    /// </summary>
    private void OnCollectBubbleTouched(List<DooberCreationData> aRewards) {
        Merchand lMerchand = GetComponent<Merchand>();
        if (!lMerchand) {
            return;
        }

        DooberCreationData lDooberData = new DooberCreationData {
            Quantity = lMerchand.BankCollectionReward,
            Type = EDooberType.SoftCurrency
        };

        if (lDooberData.Quantity <= 0) {
            return;
        }

        aRewards.Add(lDooberData);

        SaveData.TotalSales = 0;
        Merchand.CollectMoney();
    }

    /// <summary>
    /// Stays silent while Wray is locked, in repair or not yet spawned in.
    /// </summary>
    public override void PlaySelectionSound() {
        if (!IsWrayAvailable) {
            return;
        }

        ConManAudioManager.Instance.PlayVoiceOver("wray_booth_selection");
    }
}
