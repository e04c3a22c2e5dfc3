/*
 * Drives one booth on the convention floor: it wires itself to sibling Merchand, RewardSystem and
 * Health components in Awake, sells items and tracks the sale count in SaveData, credits sales
 * earned while offline or paused, and turns a full bank into a collectable reward. Damage lowers
 * Health, stamps repair timestamps into SaveData and starts a repair, while SetRepairProgress and
 * FullyRepairBooth raise health again and release the pooled health bar and damage effect.
 * Decoration buffers register here, and each registration re-derives the cached value for its buff
 * type. Template and SaveData must be set through SetTemplate and SetSaveData before most members
 * are used, since they read those values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.garrarel.conman.booth.type;
using com.garrarel.conman.reward.loot;
using BelmeZa;
using UnityEngine;

[DisallowMultipleComponent]
public class BoothController : MonoBehaviour
{
    public const int WrayBoothReferenceId = 42;

    public bool IsReady;

    public bool mBlockedInputForLevelEditorManager;

    public Transform Entrance;

    public Health Health;

    public ConventionFloorObject FloorObject;

    public PointsOfInterestHandler PointsOfInterestHandler;

    /// <summary>
    /// Filled by FetchBoothProperties from a child component; Start reads its Entrance, so it must
    /// be set before Start runs.
    /// </summary>
    public BoothProperties Properties;

    private VisitorsSystem mVisitorsSystem;
    private Merchand mMerchand;
    private RewardSystem mRewardSystem;
    private GameObject mHealthBarInstance;
    private GameObject mDamagedVfxInstance;
    private Transform mTransform;
    /// <summary>
    /// Percent bonuses summed from ExtraExperience and ExtraConCash buffers;
    /// OnRewardAssembledDecorationBuff applies each as 1 + value/100.
    /// </summary>
    private float mExperienceBuff;
    private float mSoftCurrencyBuff;
    /// <summary>
    /// The ExtraLoot buffer with the highest value, or null when none applies; its value is the
    /// percent chance of an extra con bag.
    /// </summary>
    private BoothBuffer mExtraLootBuffer;
    /// <summary>
    /// Cleared whenever the buffer list changes, so GetActiveBuffDescriptionList rebuilds its
    /// cached list on the next call.
    /// </summary>
    protected bool mBuffDescriptionUpToDate;

    /// <summary>
    /// Registered decoration buffers, the source for the buff sums, maxima and descriptions below.
    /// </summary>
    private readonly List<BoothBuffer> mBufferList = new List<BoothBuffer>();
    protected readonly List<BuffDescription> mBuffDescriptionList = new List<BuffDescription>();

    public VisitorsSystem VisitorsSystem
    {
        // Looked up on first access and cached; if the component is missing the field stays null
        // and the lookup repeats on each call.
        get { return mVisitorsSystem ?? (mVisitorsSystem = GetComponent<VisitorsSystem>()); }
    }

    public Merchand Merchand
    {
        get { return mMerchand ?? (mMerchand = GetComponent<Merchand>()); }
    }

    public RewardSystem RewardSystem
    {
        get { return mRewardSystem ?? (mRewardSystem = GetComponent<RewardSystem>()); }
    }

    public bool IsKO
    {
        // Current health is floored first, so a booth at 0.6 health already counts as KO.
        get { return Mathf.Floor(Health.CurrentHealth) <= 0f; }
    }

    public bool IsAtMaxHealth
    {
        // A booth without a Health component counts as fully healthy, so ApplyOfflineSale does not
        // block it for damage.
        get { return Health == null || Health.IsAtMaxHealth; }
    }

    public bool IsVipBooth
    {
        get { return BoothType == EBoothType.Vip; }
    }

    public EBoothType BoothType
    {
        get { return (EBoothType) (byte) Template.boothType; }
    }

    public EBoothTheme BoothTheme
    {
        get { return (EBoothTheme) (byte) Template.boothTheme; }
    }

    public int InterestBuff { get; private set; }

    public AbstractBooth Template { get; private set; }
    public BoothData SaveData { get; private set; }

    public Transform Transform
    {
        get { return mTransform ?? (mTransform = transform); }
    }

    /// <summary>
    /// Undoes the subscriptions made in Awake and Start so the Merchand, RewardSystem and
    /// application events stop calling into this booth.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (ApplicationManager.IsInstantiated)
        {
            ApplicationManager.Instance.ApplicationResumed -= OnApplicationResumed;
        }

        UnhookRewardSystem();
        UnhookMerchand();
        StopAllCoroutines();
    }

    /// <summary>
    /// Sibling components are cached and the Merchand and RewardSystem handlers hooked before
    /// OnAwake, so subclass overrides can rely on them.
    /// </summary>
    protected void Awake()
    {
        Health = GetComponent<Health>();
        FloorObject = GetComponent<ConventionFloorObject>();
        PointsOfInterestHandler = GetComponent<PointsOfInterestHandler>();
        InterestBuff = 0;

        HookMerchand();
        HookRewardSystem();
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    /// <summary>
    /// By this point Properties must be assigned; a damaged booth resumes repairing, and later
    /// resumes from pause will credit offline sales.
    /// </summary>
    protected void Start()
    {
        Entrance = Properties.Entrance;
        CheckForRepairs();
        ApplicationManager.Instance.ApplicationResumed += OnApplicationResumed;
        OnStart();
    }

    protected virtual void OnStart()
    {
    }

    private void OnApplicationResumed()
    {
        // The paused time is divided by 1000 and truncated, e.g. 125500 becomes 125, before
        // ApplyOfflineSale splits it into sale intervals.
        ApplyOfflineSale((int) TimeModule.Instance.TimeElapsedDuringPause/1000);
    }

    /// <summary>
    /// Restarts a repair for a booth loaded in a damaged state unless one is already running, so
    /// saved damage keeps healing.
    /// </summary>
    private void CheckForRepairs()
    {
        if (Health == null || Health.IsAtMaxHealth || FloorObject.IsInRepair)
        {
            return;
        }

        ConventionEditorModule.Instance.StartRepairOnBooth(FloorObject);
    }

    public virtual void SetTemplate(AbstractBooth aBoothTemplate)
    {
        Template = aBoothTemplate;

        // Only food booths get a multiplier provider, letting the Merchand query
        // GetFoodBuffMultiplier; other types leave the provider as it was.
        if (BoothType == EBoothType.Food)
        {
            Merchand.BuffMultiplierProvider = GetFoodBuffMultiplier;
        }
    }

    public virtual void SetSaveData(BoothData aSaveData)
    {
        SaveData = aSaveData;
    }

    /// <summary>
    /// Must run before Start, which copies Properties.Entrance; the child's points of interest go
    /// to the handler when one exists.
    /// </summary>
    public virtual void FetchBoothProperties()
    {
        Properties = GetComponentInChildren<BoothProperties>();

        if (PointsOfInterestHandler != null)
        {
            PointsOfInterestHandler.SetPointsOfInterest(Properties.PointsOfInterestList);
        }
    }

    private void HookMerchand()
    {
        if (Merchand == null)
        {
            return;
        }

        Merchand.MaxMoneyReached += OnMaxMoneyReached;
    }

    private void UnhookMerchand()
    {
        if (Merchand == null)
        {
            return;
        }

        Merchand.MaxMoneyReached -= OnMaxMoneyReached;
        Merchand.BuffMultiplierProvider = null;
    }

    private void HookRewardSystem()
    {
        if (RewardSystem == null)
        {
            return;
        }

        RewardSystem.RewardAssembled += OnRewardAssembledCollectibleBuff;
    }

    private void UnhookRewardSystem()
    {
        if (RewardSystem == null)
        {
            return;
        }

        RewardSystem.RewardAssembled -= OnRewardAssembledCollectibleBuff;
    }

    public virtual void OnRotation()
    {
    }

    public virtual void OnStartRepair()
    {
    }

    public virtual void OnCompleteRepair()
    {
    }

    /// <summary>
    /// Rebuilds the Merchand bank from the saved sale count, e.g. 12 sales at a unit price of 5
    /// give 60. Returns true only when the cap is in force and the bank reached MaxMoney, after
    /// queueing the collectable reward; zero sales leave the bank untouched.
    /// </summary>
    public bool SetupOriginalBank()
    {
        if (SaveData.TotalSales <= 0)
        {
            return false;
        }

        Merchand.Bank = SaveData.TotalSales*Merchand.UnitPrice;

        if (Merchand.MaxMoneyCapRemoved)
        {
            return false;
        }

        if (Merchand.Bank >= Merchand.MaxMoney)
        {
            OnMaxMoneyReached();
            return true;
        }

        return false;
    }

    public virtual void CalculateOfflineSale()
    {
        // Time since the last save, divided by 1000 and truncated, e.g. a difference of 3600500
        // yields 3600 for ApplyOfflineSale.
        ApplyOfflineSale((int) ((TimeModule.Instance.ServerTimestamp - SaveModule.Instance.ActiveSaveState.LastSaveTimestamp)/1000.0));
    }

    /// <summary>
    /// Skipped when the template has no positive sale interval, when a generic booth is damaged, or
    /// before the booth is built. Whole intervals count as sales: 3599 elapsed at an interval of
    /// 300 adds 11, and the saved total is clamped to maximumSales, so 95 + 11 becomes 100 with a
    /// maximum of 100.
    /// </summary>
    private void ApplyOfflineSale(int aElapsedTime)
    {
        if (Template.offlineSaleInterval <= 0 || (!IsAtMaxHealth && BoothType == EBoothType.Generic) || !FloorObject.IsBuilt)
        {
            return;
        }

        var elapsedIntervalCount = aElapsedTime/Template.offlineSaleInterval;
        SaveData.TotalSales += elapsedIntervalCount;

        if (SaveData.TotalSales > Template.maximumSales)
        {
            SaveData.TotalSales = Template.maximumSales;
        }

        Merchand.SellOffline(elapsedIntervalCount);
    }

    public double GetOfflineTimeToReachMaximumSale()
    {
        // Remaining sales times the interval, e.g. 40 of 100 sales at interval 300 gives 18000, in
        // the same units ApplyOfflineSale divides by.
        return (Template.maximumSales - SaveData.TotalSales)*Template.offlineSaleInterval;
    }

    /// <summary>
    /// Only a positive amount from the Merchand counts as a sale, raising the saved total, logging
    /// it and broadcasting the events; zero or less changes nothing here.
    /// </summary>
    public int SellObject()
    {
        var money = Merchand.Sell();

        if (money > 0)
        {
            SaveData.TotalSales++;
            EconomyModule.Instance.LogSale(money);
            OnSaleOccured();
            FloorObject.OnSalePerformed();
            Messenger.Broadcast("BoothSaleCompleted", money);

            if (BoothType == EBoothType.Food)
            {
                Messenger.Broadcast("MealServed");
            }
        }

        return money;
    }

    /// <summary>
    /// Queues a collectable reward from the floor object's collection loot tables, with
    /// OnCollectMoney as its callback.
    /// </summary>
    protected virtual void OnMaxMoneyReached()
    {
        RewardSystem.AddCollectableReward(FloorObject.Template.collectionLootTableList, OnCollectMoney);
    }

    /// <summary>
    /// Does nothing when no notification bubble is showing.
    /// </summary>
    public virtual void CollectMoney()
    {
        if (RewardSystem.ActiveNotificationBubble != null)
        {
            RewardSystem.ActiveNotificationBubble.Collect();
        }
    }

    /// <summary>
    /// The saved sale count is reset along with the bank and saved at once, so a reload does not
    /// rebuild the collected money through SetupOriginalBank.
    /// </summary>
    public void OnCollectMoney()
    {
        Messenger.Broadcast("BoothCashCollected");

        SaveData.TotalSales = 0;
        Merchand.CollectMoney();

        SaveModule.Instance.SaveCurrentState();
    }

    /// <summary>
    /// Scales soft-currency rewards by the global earning multiplier times the one for this booth
    /// type, rounding up: 7 coins with a combined multiplier of 1.5 become ceil(10.5) = 11. Types
    /// without a case get only the global multiplier.
    /// </summary>
    private void OnRewardAssembledCollectibleBuff()
    {
        var softCurrencyMultiplier = EconomyModule.Instance.AllEarningBuffProvider.Multiplier;

        switch ((EBoothType) (byte) Template.boothType)
        {
            case EBoothType.Food:
                softCurrencyMultiplier *= EconomyModule.Instance.MealEarningBuffProvider.Multiplier;
                break;

            case EBoothType.Vip:
                softCurrencyMultiplier *= EconomyModule.Instance.VipEarningBuffProvider.Multiplier;
                break;

            case EBoothType.Generic:
                softCurrencyMultiplier *= EconomyModule.Instance.BoothEarningBuffProvider.Multiplier;

                if ((byte) Template.boothTheme == 2)
                {
                    softCurrencyMultiplier *= EconomyModule.Instance.SciFiEarningBuffProvider.Multiplier;
                }
                break;
        }

        RewardSystem.Rewards.ForAll(reward => reward.Type == EDooberType.SoftCurrency, reward => reward.Quantity = (int)Math.Ceiling(reward.Quantity * softCurrencyMultiplier));
    }

    private static double GetFoodBuffMultiplier()
    {
        // Returns 1 when MealProduction is inactive, so food sales are not scaled.
        return BuffModule.Instance.IsBuffActive(EBuff.MealProduction) ? BuffModule.Instance.GetBuff<MultiplierBuff>(EBuff.MealProduction).Multiplier : 1;
    }

    public bool IsFacility
    {
        get
        {
            switch ((EBoothType) (byte) Template.boothType)
            {
                case EBoothType.Food:
                case EBoothType.GarbageBin:
                case EBoothType.Toilet:
                    return true;

                default:
                    return false;
            }
        }
    }

    protected virtual void OnSaleOccured()
    {
    }

    /// <summary>
    /// Virtual so subclasses can change how arriving visitors are accepted.
    /// </summary>
    public virtual bool VisitorArrived(Visitor visitor)
    {
        return VisitorsSystem.AddVisitor(visitor);
    }

    public virtual void VisitorLeft(Visitor visitor)
    {
        VisitorsSystem.RemoveVisitor(visitor);
    }

    /// <summary>
    /// Damage applies only while the booth is not KO, yet the repair schedule is recomputed and
    /// saved on every hit. Duration is missing health over restore per interval, times the
    /// interval, times 1000: 30 missing at 10 per interval of 5 gives 3 × 5 × 1000 = 15000 added to
    /// the start timestamp. FloorObject.Damage mirrors 1 minus normalized health.
    /// </summary>
    public void ReceiveDamages(float aDamages)
    {
        if (!IsKO)
        {
            Health.DecreaseHealth(CalculateDamage(aDamages));
            FloorObject.Damage = 1 - Health.NormalizedHealth;
        }

        var healthToReCover = Health.MaximumHealth - Health.CurrentHealth;
        var durationOfRecover = healthToReCover/FloorObject.Template.autoRepairRestore*FloorObject.Template.autoRepairInterval*1000.0;

        SaveData.RepairStartTimestamp = TimeModule.Instance.ServerTimestamp;
        SaveData.RepairEndTimestamp = SaveData.RepairStartTimestamp + durationOfRecover;
        SaveData.NormalizedHealth = Health.NormalizedHealth;

        ConventionEditorModule.Instance.StartRepairOnBooth(FloorObject);
        SaveModule.Instance.SaveCurrentState();
    }

    /// <summary>
    /// With BoothsDefense active the damage is multiplied, so 20 damage under a 0.5 multiplier
    /// becomes 10.
    /// </summary>
    private static float CalculateDamage(float aDamages)
    {
        return BuffModule.Instance.IsBuffActive(EBuff.BoothsDefense) ? aDamages * BuffModule.Instance.GetBuff<MultiplierBuff>(EBuff.BoothsDefense).Multiplier : aDamages;
    }

    /// <summary>
    /// Guarded so a booth holds at most one pooled damage effect until FullyRepairBooth releases
    /// it.
    /// </summary>
    public void InstantiateDamageVFX()
    {
        if (mDamagedVfxInstance != null)
        {
            return;
        }

        var dataForDamageVfx = ResourceModule.Instance.Booth.GetDamageVfxRData();
        mDamagedVfxInstance = PoolManager.Instance.DamageVfx.GetInstance(dataForDamageVfx, transform);
    }

    /// <summary>
    /// Same guard as the damage effect; the bar sits 3.5 units above the booth and listens to its
    /// Health events.
    /// </summary>
    public void InstantiateHealthBar()
    {
        if (mHealthBarInstance != null)
        {
            return;
        }

        var dataForHealthBar = ResourceModule.Instance.Booth.GetHealthBarRData();
        mHealthBarInstance = PoolManager.Instance.HealthBar.GetInstance(dataForHealthBar, transform);
        mHealthBarInstance.transform.localPosition = Vector3.up * 3.5f;
        mHealthBarInstance.GetComponent<HealthBarController>().HookHealthEvent(Health);
    }

    /// <summary>
    /// aProgress becomes the normalized health and Damage its complement, e.g. 0.25 progress gives
    /// 0.75 damage.
    /// </summary>
    public void SetRepairProgress(double aProgress)
    {
        Health.NormalizedHealth = (float) aProgress;
        FloorObject.Damage = 1 - Health.NormalizedHealth;
    }

    /// <summary>
    /// Both pooled instances are returned and their fields nulled, so a later hit can take new
    /// ones.
    /// </summary>
    public void FullyRepairBooth()
    {
        Health.RestoreHealthFully();
        FloorObject.Damage = 0;

        if (mDamagedVfxInstance != null)
        {
            PoolManager.Instance.DamageVfx.ReleaseInstance(mDamagedVfxInstance);
            mDamagedVfxInstance = null;
        }

        if (mHealthBarInstance == null)
        {
            return;
        }

        PoolManager.Instance.HealthBar.ReleaseInstance(mHealthBarInstance);
        mHealthBarInstance = null;
    }

    /// <summary>
    /// Each change re-derives only the cached value for the buffer's type and marks the description
    /// list stale.
    /// </summary>
    public void RegisterBuffer(BoothBuffer aBuffer)
    {
        mBufferList.AddUnique(aBuffer);
        RefreshBuff(aBuffer.Type);
        mBuffDescriptionUpToDate = false; 
    }

    /// <summary>
    /// Removing a buffer that was never registered still refreshes its type.
    /// </summary>
    public void UnregisterBuffer(BoothBuffer aBuffer)
    {
        mBufferList.Remove(aBuffer);
        RefreshBuff(aBuffer.Type);
        mBuffDescriptionUpToDate = false;
    }

    /// <summary>
    /// Types without a case, such as FacilityTaskSpeed and GarbageBinCapacity, are not refreshed
    /// here; the method is virtual so subclasses can handle them.
    /// </summary>
    protected virtual void RefreshBuff(EDecorationBuff aType)
    {
        switch (aType)
        {
            case EDecorationBuff.ExtraExperience:
                RefreshMerchantExperienceBuff();
                break;

            case EDecorationBuff.ExtraConCash:
                RefreshMerchantSoftCurrencyBuff();
                break;

            case EDecorationBuff.ExtraLoot:
                RefreshMerchantExtraLootBuff();
                break;

            case EDecorationBuff.RepairSpeed:
                RefreshHealthRepair();
                break;

            case EDecorationBuff.ToiletCapacity:
                RefreshVisitorSystemCapacity();
                break;

            case EDecorationBuff.AttractAttendee:
                RefreshInterestBuff();
                break;
        }
    }

    /// <summary>
    /// Without a registered BoothMerchantBuffer the cached value drops to 0 or null even if buffers
    /// of this type remain.
    /// </summary>
    private void RefreshMerchantExperienceBuff()
    {
        mExperienceBuff = RefreshRewardAssemblyHandling() ? GetBuffMultiplier(EDecorationBuff.ExtraExperience) : 0;
    }

    private void RefreshMerchantSoftCurrencyBuff()
    {
        mSoftCurrencyBuff = RefreshRewardAssemblyHandling() ? GetBuffMultiplier(EDecorationBuff.ExtraConCash) : 0;
    }

    private void RefreshMerchantExtraLootBuff()
    {
        mExtraLootBuffer = RefreshRewardAssemblyHandling() ? GetHighestBuffer(EDecorationBuff.ExtraLoot) : null;
    }

    /// <summary>
    /// Unsubscribing before the check keeps the handler attached at most once however many
    /// refreshes run; it stays attached only while a BoothMerchantBuffer is registered.
    /// </summary>
    private bool RefreshRewardAssemblyHandling()
    {
        RewardSystem.RewardAssembled -= OnRewardAssembledDecorationBuff;

        var hasMerchantBuffer = mBufferList.Any(buffer => buffer is BoothMerchantBuffer);

        if (!hasMerchantBuffer)
        {
            return false;
        }

        RewardSystem.RewardAssembled += OnRewardAssembledDecorationBuff;
        return true;
    }

    /// <summary>
    /// Experience and soft currency grow by their percent, e.g. 10 experience with a 25 percent
    /// buff become ceil(12.5) = 13. A roll from 0 to 100 below the ExtraLoot value, such as 30 for
    /// a 30 percent chance, adds one con bag found by the buffer's specificId.
    /// </summary>
    private void OnRewardAssembledDecorationBuff()
    {
        RewardSystem.Rewards.ForEach(reward =>
        {
            switch (reward.Type)
            {
                case EDooberType.Experience:
                    reward.Quantity = Mathf.CeilToInt(reward.Quantity * (1.0f + (mExperienceBuff / 100)));
                    break;
                case EDooberType.SoftCurrency:
                    reward.Quantity = Mathf.CeilToInt(reward.Quantity * (1.0f + (mSoftCurrencyBuff / 100)));
                    break;
            }
        });

        if (mExtraLootBuffer == null || UnityEngine.Random.Range(0.0f, 100.0f) >= mExtraLootBuffer.Template.value)
        {
            return;
        }

        var pack = TemplateManager.Instance.GetTemplateList<ConBag>().Find(template => template.referenceId == mExtraLootBuffer.Template.specificId);

        var rewardData = new RewardData
        {
            Type = pack.type == 2 ? ERewardType.GoldenConBag : ERewardType.ConBag,
            Quantity = 1,
            SpecificId = pack.referenceId
        };

        RewardSystem.Rewards.Add(DooberCreationDataUtil.FromRewardData(rewardData));
    }

    private void RefreshHealthRepair()
    {
        // Uses the strongest RepairSpeed buffer, so 50 gives a progress buff of 1.5 and no buffer
        // gives 1.
        FloorObject.ConstructionAndRepair.ProgressBuff = 1 + GetBuffMultiplier(EDecorationBuff.RepairSpeed) / 100;
    }

    private void RefreshVisitorSystemCapacity()
    {
        // Capacity comes from the highest ToiletCapacity buffer, not a sum.
        VisitorsSystem.CapacityBuff = (int) GetBuffMultiplier(EDecorationBuff.ToiletCapacity);
    }

    private void RefreshInterestBuff()
    {
        // Unlike the highest-value types, attendee interest stacks: buffers of 2 and 3 give 5.
        InterestBuff = GetBufferList(EDecorationBuff.AttractAttendee).Sum(buffer => (int)buffer.Template.value);
    }

    /// <summary>
    /// Experience and currency bonuses add up across buffers, while the other listed types take the
    /// strongest with a floor of 0; unlisted types yield 0. ToiletCapacity passes an int base, so
    /// the int overload truncates each value before comparing.
    /// </summary>
    protected float GetBuffMultiplier(EDecorationBuff aType)
    {
        switch (aType)
        {
            case EDecorationBuff.ExtraExperience:
            case EDecorationBuff.ExtraConCash:
                return GetBuffSum(aType, 0f);

            case EDecorationBuff.ExtraLoot:
                return GetHighestBuff(aType, 0f);

            case EDecorationBuff.RepairSpeed:
                return GetHighestBuff(aType, 0f);

            case EDecorationBuff.ToiletCapacity:
                return GetHighestBuff(aType, 0);

            case EDecorationBuff.FacilityTaskSpeed:
                return GetHighestBuff(aType, 0f);

            case EDecorationBuff.GarbageBinCapacity:
                return GetHighestBuff(aType, 0f);

            default:
                return 0;
        }
    }

    /// <summary>
    /// Non-matching buffers add 0, so an empty list returns aBase.
    /// </summary>
    protected int GetBuffSum(EDecorationBuff aType, int aBase)
    {
        return aBase + mBufferList.Sum(buffer => buffer.Type != aType ? 0 : (int)buffer.Template.value);
    }
    protected float GetBuffSum(EDecorationBuff aType, float aBase)
    {
        return aBase + mBufferList.Sum(buffer => buffer.Type != aType ? 0.0f : (float)buffer.Template.value);
    }

    /// <summary>
    /// Matching values multiply into aBase, each truncated to int in this overload; no match
    /// returns aBase.
    /// </summary>
    protected int GetBuffProduct(EDecorationBuff aType, int aBase)
    {
        var produce = aBase;
        mBufferList.ForAll(buffer => buffer.Type == aType, buffer => produce *= (int)buffer.Template.value);
        return produce;
    }

    protected float GetBuffProduct(EDecorationBuff aType, float aBase)
    {
        var produce = aBase;
        mBufferList.ForAll(buffer => buffer.Type == aType, buffer => produce *= (float)buffer.Template.value);
        return produce;
    }

    /// <summary>
    /// aMinimum acts as a floor: with buffers of 2 and 7 and a minimum of 5 the result is 7, and
    /// with none it is 5.
    /// </summary>
    protected int GetHighestBuff(EDecorationBuff aType, int aMinimum)
    {
        var value = aMinimum;
        mBufferList.ForAll(buffer => buffer.Type == aType, buffer => value = Mathf.Max(value, (int) buffer.Template.value));
        return value;
    }

    protected float GetHighestBuff(EDecorationBuff aType, float aMinimum)
    {
        var value = aMinimum;
        mBufferList.ForAll(buffer => buffer.Type == aType, buffer => value = Mathf.Max(value, (float)buffer.Template.value));
        return value;
    }

    /// <summary>
    /// aMaximum acts as a ceiling and is returned unchanged when no buffer matches.
    /// </summary>
    protected int GetLowestBuff(EDecorationBuff aType, int aMaximum)
    {
        var value = aMaximum;
        mBufferList.ForAll(buffer => buffer.Type == aType, buffer => value = Mathf.Min(value, (int) buffer.Template.value));
        return value;
    }

    protected float GetLowestBuff(EDecorationBuff aType, float aMaximum)
    {
        var value = aMaximum;
        mBufferList.ForAll(buffer => buffer.Type == aType, buffer => value = Mathf.Min(value, (float)buffer.Template.value));
        return value;
    }

    /// <summary>
    /// The strict greater-than keeps the first registered buffer on ties; null when no buffer
    /// matches.
    /// </summary>
    protected BoothBuffer GetHighestBuffer(EDecorationBuff aType)
    {
        BoothBuffer bestBuffer = null;

        mBufferList.ForAll(buffer => buffer.Type == aType, buffer =>
        {
            if (bestBuffer == null || buffer.Template.value > bestBuffer.Template.value)
            {
                bestBuffer = buffer;
            }
        });

        return bestBuffer;
    }

    /// <summary>
    /// Same tie rule over a caller-supplied list instead of the registered buffers.
    /// </summary>
    protected BoothBuffer GetHighestBuffer(List<BoothBuffer> aBufferList)
    {
        BoothBuffer bestBuffer = null;

        aBufferList.ForEach(buffer =>
        {
            if (bestBuffer == null || buffer.Template.value > bestBuffer.Template.value)
            {
                bestBuffer = buffer;
            }
        });

        return bestBuffer;
    }

    /// <summary>
    /// Keeps the first buffer with the smallest value; null when none matches.
    /// </summary>
    protected BoothBuffer GetLowestBuffer(EDecorationBuff aType)
    {
        BoothBuffer bestBuffer = null;

        mBufferList.ForAll(buffer => buffer.Type == aType, buffer =>
        {
            if (bestBuffer == null || buffer.Template.value < bestBuffer.Template.value)
            {
                bestBuffer = buffer;
            }
        });

        return bestBuffer;
    }

    /// <summary>
    /// FindAll returns a new list, so callers can change it without touching the registered
    /// buffers.
    /// </summary>
    public List<BoothBuffer> GetBufferList(EDecorationBuff aType)
    {
        return mBufferList.FindAll(buffer => buffer.Type == aType);
    }

    /// <summary>
    /// Rebuilt once per change to the buffer list: one description per buff type, with the
    /// aggregated multiplier but the interval and name of the first registered buffer of that type.
    /// The cached instance is returned, so it is cleared and refilled on the next rebuild.
    /// </summary>
    public List<BuffDescription> GetActiveBuffDescriptionList()
    {
        if (mBuffDescriptionUpToDate)
        {
            return mBuffDescriptionList;
        }

        mBuffDescriptionList.Clear();

        mBufferList.ForEach(buffer =>
        {
            if (mBuffDescriptionList.All(description => description.Type != buffer.Type))
            {
                mBuffDescriptionList.Add(new BuffDescription(buffer.Type, GetBuffMultiplier(buffer.Type), buffer.Template.interval, buffer.Template.nameLocalizationId));
            }
        });

        mBuffDescriptionUpToDate = true;

        return mBuffDescriptionList;
    }

    public virtual void PlaySelectionSound()
    {
        var name = GetSelectionSoundName(BoothType, BoothTheme);
        ConManAudioManager.Instance.PlaySFX(name);
    }

    /// <summary>
    /// Unlisted booth types return NONE, as do unlisted themes for None and Generic booths.
    /// </summary>
    protected static string GetSelectionSoundName(EBoothType aBoothType, EBoothTheme aBoothTheme)
    {
        switch (aBoothType)
        {
            case EBoothType.Decoration:
                return "sfx_ui_genericselectButton";

            case EBoothType.Food:
                return "sfx_ui_SelectFoodBooths";

            case EBoothType.GarbageBin:
                return "sfx_ui_selectGarbageBin";

            case EBoothType.Toilet:
                return "sfx_ui_selectToilets";

            case EBoothType.None:
            case EBoothType.Generic:
                return GetSelectedSoundByTheme(aBoothTheme);
        }

        return "NONE";
    }

    protected static string GetSelectedSoundByTheme(EBoothTheme aBoothTheme)
    {
        switch (aBoothTheme)
        {
            case EBoothTheme.Exhibitor:
                return "sfx_ui_selectExhibitor";

            case EBoothTheme.Fantasy:
                return "sfx_ui_selectFantasy";

            case EBoothTheme.Horror:
                return "sfx_ui_selectHorror";

            case EBoothTheme.SciFi:
                return "sfx_ui_selectScifi";

            case EBoothTheme.Superfans:
                return "sfx_ui_genericselectButton";

            case EBoothTheme.Supers:
                return "sfx_ui_selectSuperHeroes";

            default:
                return "NONE";
        }
    }
}
