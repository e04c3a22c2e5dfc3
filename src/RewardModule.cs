/*
 * Grants rewards of many types to the player and runs the level-up, ConBag, daily reward and
 * special offer flows that hand them out. When template files update, loot tables and ConBags are
 * cached into id maps and the daily interval and decoration weights are read. The first save load
 * captures the starting level and builds the persistent level-up rewards. GiveReward is the
 * dispatch point: it routes each RewardData by type to an inventory, superfan, collectible or
 * notification singleton and then raises OnRewardCollected. Streak, offer end time and type, and
 * unopened ConBags live in the active save state and are read through properties. Two coroutines
 * poll every five seconds, one for new special offers and one for a daily reward becoming ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;
using com.garrarel.conman.reward.loot;
using com.garrarel.conman.reward.type;
using com.garrarel.conman.booth.configuration;
using com.garrarel.conman.convention.level;
using allalor.localization.driver.messaging;

/// <summary>
/// Takes its configuration either from an override's data or from the first reward configuration
/// template. OnTemplateFilesUpdated must run before any path that reads Configuration, the id maps
/// or DecorationProbabilities.
/// </summary>
public class RewardModule : ConfigurableModule<RewardModule, RewardConfiguration>
{
    #region Constants

    /// <summary>
    /// Milliseconds in one day (24*60*60*1000 = 86,400,000). It is compared with differences of
    /// server timestamps and added to them, so those timestamps are in milliseconds too.
    /// </summary>
    public const int OneDay = 24 * 60 * 60 * 1000;

    #endregion

    #region Events

    /// <summary>
    /// Raised when the level up popups are closed. The argument is true when it was the ParaCon level up popup.
    /// </summary>
    public event Action<bool> LevelUpPopupsClosed;

    /// <summary>
    /// Raised by OnCollectableRewardCollected after it unsubscribes from the bubble, so each
    /// subscribed bubble raises it at most once through that path.
    /// </summary>
    public event Action<NotificationBubble> CollectableRewardCollected;

    /// <summary>
    /// Raised only when the ConBag popup closes with Confirm, after the save lists are cleared and
    /// saved and the HUD and convention are restored.
    /// </summary>
    public event Action CollectedConBagsOpened;

    /// <summary>
    /// Raised by GiveBigDamnCakeSlice. This module changes no inventory for that type, so applying
    /// the slice is up to the subscribers.
    /// </summary>
    public event Action<RewardData> OnBigDamnCakeSliceCollected;

    /// <summary>
    /// Raised by GiveReward after whichever branch ran, including None, the store-managed slot
    /// types and the unsupported-type warning.
    /// </summary>
    public event Action<RewardData> OnRewardCollected;

    /// <summary>
    /// Private. Only the self-removing lambdas created in CheckForDailyRewardNotification subscribe
    /// to it, and CollectDailyReward raises it so the pending phone notification is removed.
    /// </summary>
    private event Action DailyRewardCollected;

    #endregion

    #region Properties

    /// <summary>
    /// Assigned in OnModuleReady. GiveReward's default case and GiveConBagReward log through it, so
    /// they need that to have run.
    /// </summary>
    public ConsoleLog Log { get; private set; }

    /// <summary>
    /// Null until OnTemplateFilesUpdated runs. After that it is the first RewardConfiguration
    /// template, or the override's data when an override is set.
    /// </summary>
    public com.garrarel.conman.reward.configuration.RewardConfiguration Configuration { get; private set; }

    /// <summary>
    /// Guards OpenNextConBag against opening a second ConBag popup. Only OnConBagPopupClosed clears
    /// it, and only on a Confirm response.
    /// </summary>
    public bool IsOpeningConBags { get; private set; }

    // DailyReward
    public double TimeBetweenDailyRewards { get; private set; }

    /// <summary>
    /// The getter can return the override's count instead of the saved one (see
    /// GetContinuousDaysPlayed). The setter only ever writes the save, so with a daily reward
    /// override active, a read after a write may not return the written value.
    /// </summary>
    public byte ContinuousDaysPlayed
    {
        get { return this.GetContinuousDaysPlayed(); }
        set { MonoSingleton<SaveModule>.Instance.ActiveSaveState.ContinuousDaysPlayed = value; }
    }

    /// <summary>
    /// Kept in the save state. CollectDailyReward sets it to the server time, and
    /// IsDailyRewardAvailable and CheckForDailyReward measure elapsed time from it.
    /// </summary>
    public double LastDailyRewardTimestamp
    {
        get { return MonoSingleton<SaveModule>.Instance.ActiveSaveState.LastDailyRewardTimestamp; }
        set { MonoSingleton<SaveModule>.Instance.ActiveSaveState.LastDailyRewardTimestamp = value; }
    }

    // Special Offer
    public double SpecialOfferEndTimestamp
    {
        // TryCreateNewSpecialOffer reads zero as "no offer has ever been made" and then creates
        // the NoobBooster offer. Each created offer sets it to server time plus OneDay.
        get { return MonoSingleton<SaveModule>.Instance.ActiveSaveState.SpecialOfferEndTimestamp; }
        set { MonoSingleton<SaveModule>.Instance.ActiveSaveState.SpecialOfferEndTimestamp = value; }
    }

    public ESpecialOfferType SpecialOfferType
    {
        // Kept in the save as a byte, so ESpecialOfferType values must fit in 0..255 to
        // round-trip.
        get { return (ESpecialOfferType)MonoSingleton<SaveModule>.Instance.ActiveSaveState.SpecialOfferType; }
        set { MonoSingleton<SaveModule>.Instance.ActiveSaveState.SpecialOfferType = (byte)value; }
    }

    // Availability Checks
    public bool IsDailyRewardAvailable
    {
        // Adds the interval to the last collection time. For example, with minutesToNextReward
        // 1440 the interval is 1440*60*1000 = 86,400,000 ms, so a reward taken at T is available
        // again once server time is past T + 86,400,000.
        get { return MonoSingleton<TimeModule>.Instance.IsServerPastTimestamp(this.LastDailyRewardTimestamp + this.TimeBetweenDailyRewards); }
    }

    public bool IsSpecialOfferAvailable
    {
        // Strictly less than the end: at the exact end timestamp the offer counts as over, and
        // TryCreateNewSpecialOffer may create a new one.
        get { return (MonoSingleton<TimeModule>.Instance.ServerTimestamp < this.SpecialOfferEndTimestamp); }
    }

    /// <summary>
    /// TryCreateNewSpecialOffer resets it to false whenever it creates an offer. Nothing in this
    /// module sets it to true.
    /// </summary>
    public bool IsSpecialOfferHasBeenDisplayed { get; set; }

    // Level Up Rewards.
    private readonly Dictionary<int, LootTable> mLootTablesByIdMap = new Dictionary<int, LootTable>();
    /// <summary>
    /// Both maps are keyed by template referenceId and rebuilt from scratch on every template
    /// update. When several templates share an id, the first one in the template list is kept.
    /// </summary>
    private readonly Dictionary<int, ConBag> mConBagsByIdMap = new Dictionary<int, ConBag>();

    /// <summary>
    /// The level that level-up popups have been shown up to. DisplayNextLevelPopup raises it one
    /// step per popup until it equals InventoryModule.UserLevel.
    /// </summary>
    private int mLastKnownUserLevel;

    // Periodic checks.
    private Coroutine mCheckForDailyRewardNotificationCoroutine;
    /// <summary>
    /// These WaitForSeconds objects are created once and reused on every loop pass, so polling
    /// allocates no new wait objects. Both intervals are five seconds.
    /// </summary>
    private readonly WaitForSeconds mWaitForSpecialOfferCheck = new WaitForSeconds(5f);
    private readonly WaitForSeconds mWaitForDailyRewardCheck = new WaitForSeconds(5f);

    /// <summary>
    /// Built by ParsePersistantRewards on the first save load. It stays null when the user was
    /// already at the highest level at that point.
    /// </summary>
    public List<RewardData> PersistantLevelUpRewards { get; private set; }

    // ConBag
    public bool IsPendingCollectedConBag
    {
        // True while at least one granted ConBag waits in the save. The list is emptied only when
        // the ConBag popup closes with Confirm.
        get { return (MonoSingleton<SaveModule>.Instance.ActiveSaveState.UnopenedConBagList.Count > 0); }
    }

    /// <summary>
    /// Weights used by GetRandomDecoration. This is the BoothConfiguration template's own list
    /// object, reassigned on each template update.
    /// </summary>
    public List<DecorationBoothProbability> DecorationProbabilities { get; private set; }


    #endregion

    #region Public methods

    protected override void Destroy()
    {
        
    }

    /// <summary>
    /// Runs before a save is loaded. The SaveStateLoaded subscription made here is one-shot,
    /// because OnSaveStateLoaded removes itself.
    /// </summary>
    protected override void OnModuleReady()
    {
        // Get a log object.
        this.Log = Logger.GetConsoleLog(ELogCategory.Reward);

        // Save Listeners.
        MonoSingleton<SaveModule>.Instance.SaveStateLoaded += this.OnSaveStateLoaded;
    }

    /// <summary>
    /// Rebuilds all template-derived state. The parse methods clear their maps first, so repeated
    /// updates replace entries instead of adding to them.
    /// </summary>
    protected override void OnTemplateFilesUpdated()
    {
        if (this.IsConfigurationOverride == false)
        {
            // Cache the configuration template.
            this.Configuration = BelmeZa.MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.conman.reward.configuration.RewardConfiguration>();
        }
        else
        {
            // Cache the override configuration template.
            this.Configuration = this.m_ConfigurationOverride.Data;
        }

        // Parse loot table templates.
        this.ParseLootTables();

        // Parse ConBags templates.
        this.ParseConBags();

        // How many miliseconds to pass after last daily reward timestamp before another reward can be taken. 
        this.TimeBetweenDailyRewards = (this.Configuration.minutesToNextReward * 60 * 1000);

        // Cache the Booth configuration template.
        BoothConfiguration configuration = BelmeZa.MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<BoothConfiguration>();
        this.DecorationProbabilities = configuration.decorationBoothProbabilities;
    }

    protected override void OnSaveStateUnloaded()
    {

    }

    /// <summary>
    /// Captures the level at load as the baseline for DisplayLevelUpPopups. Only levels gained
    /// after this point produce popups and level rewards.
    /// </summary>
    private void OnSaveStateLoaded(GenericSaveState aSaveState)
    {
        // End Listener.
        MonoSingleton<SaveModule>.Instance.SaveStateLoaded -= this.OnSaveStateLoaded;

        // Store the actual user level (the starting user level should be the highest between profile and save).
        this.mLastKnownUserLevel = MonoSingleton<InventoryModule>.Instance.UserLevel;

        // Preserve data for v1.1.1 -> v1.1.2
        {
            // Validate not null - save data only !
            if(aSaveState.UnopenedConBagList == null)
            {
                // Saves can hold null for these lists. OpenNextConBag, GiveConBagReward and
                // OnConBagPopupClosed call Count, Add and Clear on them directly, so null is
                // replaced with an empty list here.
                aSaveState.UnopenedConBagList = new List<ConBagSaveData>();
            }

            if(aSaveState.ConBagRewards == null)
            {
                aSaveState.ConBagRewards = new List<RewardData>();
            }
        }

        // Parse level up popup reward templates.
        this.ParsePersistantRewards();
    }

    private void ParseLootTables()
    {
        // Start clean.
        this.mLootTablesByIdMap.Clear();

        // Get all LootTable templates.
        List<LootTable> tableList = MonoSingleton<TemplateManager>.Instance.GetTemplateList<LootTable>();

        // Parse them.
        int length = tableList.Count;

        for(int i = 0; i < length; ++i)
        {
            LootTable template = tableList[i];
            // Dictionary.Add throws on a repeated key, so a template whose id is already mapped is
            // skipped and the earlier one stays.
            if(this.mLootTablesByIdMap.ContainsKey(template.referenceId))
            {
                continue;
            }

            this.mLootTablesByIdMap.Add(template.referenceId, template);
        }
    }

    private void ParseConBags()
    {
        // Start clean.
        this.mConBagsByIdMap.Clear();

        // Get all ConBag templates.
        List<ConBag> conBagList = MonoSingleton<TemplateManager>.Instance.GetTemplateList<ConBag>();

        // Parse them.
        int length = conBagList.Count;
        for(int i = 0; i < length; ++i)
        {
            ConBag template = conBagList[i];
            // Same first-wins rule as for loot tables.
            if(this.mConBagsByIdMap.ContainsKey(template.referenceId))
            {
                continue;
            }

            this.mConBagsByIdMap.Add(template.referenceId, template);
        }
    }

    /// <summary>
    /// Turns each entry of the convention configuration's persistent level-up list into RewardData.
    /// GetRewardsGivenAtLevel puts these at the head of every list it returns.
    /// </summary>
    private void ParsePersistantRewards()
    {
        // When max level is reached, rewards should not be given anymore.
        if(MonoSingleton<InventoryModule>.Instance.IsUserAtHighestLevel == true)
        {
            // At the highest level PersistantLevelUpRewards is not assigned and stays null.
            return;
        }

        // Create the container.
        this.PersistantLevelUpRewards = new List<RewardData>();

        // Create rewards from data.
        List<com.garrarel.conman.reward.type.Reward> rewardList = MonoSingleton<ConventionModule>.Instance.Configuration.persistantLevelUpRewardList;
        int length = rewardList.Count;
        for(int i = 0; i < length; ++i)
        {
            com.garrarel.conman.reward.type.Reward templateData = rewardList[i];
            this.PersistantLevelUpRewards.Add(RewardData.FromData(templateData));
        }
    }

    /// <summary>
    /// Central grant path: each reward type goes to its own method. aIsAnalyticsLog reaches only
    /// the ConBag types, where it is stored on every saved bag as LogRewardAnalytic.
    /// </summary>
    public void GiveReward(RewardData aRewardData, bool aIsAnalyticsLog = false)
    {
        switch(aRewardData.Type)
        {
            case ERewardType.Experience:
                this.GiveExperienceReward(aRewardData);
                break;

            case ERewardType.SoftCurrency:
                this.GiveSoftCurrencyReward(aRewardData);
                break;

            case ERewardType.HardCurrency:
                this.GiveHardCurrencyReward(aRewardData);
                break;

            case ERewardType.SuperfanButton:
                this.GiveSuperfanButtonReward(aRewardData);
                break;

            case ERewardType.ConBag:
            case ERewardType.GoldenConBag:
                this.GiveConBagReward(aRewardData, aIsAnalyticsLog);
                break;

            case ERewardType.Decoration:
                this.GiveDecorationBoothReward(aRewardData);
                break;

            case ERewardType.ThemeBooth:
                this.GiveThemeBoothReward(aRewardData);
                break;

            case ERewardType.Collectible:
                this.GiveCollectibleReward(aRewardData);
                break;

            case ERewardType.DamnBigCakeSlice:
                this.GiveBigDamnCakeSlice(aRewardData);
                break;

            case ERewardType.None:
                // No reward expected.
                break;

            // Recieved from store but it is not managed by this module...
            case ERewardType.StaffSlot:
            case ERewardType.VipSlot:
                // Managed by module InventoryModule.AddPurchasedItems
                break;

            default:
                this.Log.Log("Unsupported Reward Type '" + aRewardData.Type + "'.", ELogLevel.Warning);
                break;
        }

        if (this.OnRewardCollected != null)
        {
            this.OnRewardCollected(aRewardData);
        }
    }

    // Experience
    public void GiveExperienceReward(RewardData aRewardData)
    {
        // If reward is positive.
        if(aRewardData.Quantity >= 0)
        {
            // Negative quantities are ignored. Zero still calls AddExperience.
            MonoSingleton<InventoryModule>.Instance.AddExperience(aRewardData.Quantity);
        }

    }

    // Soft Currency
    public void GiveSoftCurrencyReward(RewardData aRewardData)
    {
        // Analytics is updated before the grant. Shop-origin currency is excluded inside
        // UpdateFreeCurrencyEarnedAnalytic, so only free rewards add to the earned-free totals.
        UpdateFreeCurrencyEarnedAnalytic(ECurrencyType.Soft, aRewardData.Quantity, aRewardData.RewardOrigin);

        MonoSingleton<InventoryModule>.Instance.SoftCurrency.Add((int)aRewardData.Quantity);
    }

    // Hard Currency
    public void GiveHardCurrencyReward(RewardData aRewardData)
    {
        UpdateFreeCurrencyEarnedAnalytic(ECurrencyType.Hard, aRewardData.Quantity, aRewardData.RewardOrigin);
        MonoSingleton<InventoryModule>.Instance.HardCurrency.Add(aRewardData.Quantity);
    }

    /// <summary>
    /// Returns at once for Shop origin. Currency types other than Soft and Hard fall through the
    /// switch with no change.
    /// </summary>
    private static void UpdateFreeCurrencyEarnedAnalytic(ECurrencyType aType, int aQuantity, ERewardOrigin aRewardOrigin)
    {
        if(aRewardOrigin == ERewardOrigin.Shop)
        {
            return;
        }

        switch(aType)
        {
            case ECurrencyType.Soft:
                MonoSingleton<AnalyticsManager>.Instance.SavedData.SoftCurrencyEarnedFree += aQuantity;
                break;
            case ECurrencyType.Hard:
                MonoSingleton<AnalyticsManager>.Instance.SavedData.HardCurrencyEarnedFree += aQuantity;
                break;
        }
    }

    /// <summary>
    /// SpecificId 0 means no particular superfan, so a random one is picked. The request then goes
    /// through GetSuperfanReplacement, and the token goes to whatever superfan that returns.
    /// </summary>
    public void GiveSuperfanButtonReward(RewardData aRewardData)
    {
        // Get the requested ID if it exists.
        int requestedSuperfan = aRewardData.SpecificId;

        // Otherwise, get random ID and replace it with one that has not been unlocked.
        if(requestedSuperfan == 0)
        {
            requestedSuperfan = SuperfanUtil.GetRandomSuperfan();
        }

        // isFirstTime stays true only if no superfan in the list is unlocked. The scan runs before
        // AddToken, so the token being granted now does not count, and the tip dialog opens on the
        // very first token.
        bool isFirstTime = true;
        List<Superfan> superfanList = MonoSingleton<SuperfanModule>.Instance.SuperfanList;
        for(int i = 0; i < superfanList.Count; ++i)
        { 
            Superfan superfan = superfanList[i];
            if(superfan.Progression.IsUnlocked == false)
            {
                continue;
            }

            isFirstTime = false;
            break;
        }

        ESuperfan replacementSuperfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfanReplacement(requestedSuperfan);

        MonoSingleton<SuperfanModule>.Instance.AddToken(replacementSuperfan, aRewardData.Quantity);
        if(isFirstTime == true)
        {
            // This is the first time a superfan token is obtained.
            MonoSingleton<DialogModule>.Instance.StartDialog(this.Configuration.superfanTipDialog);
        }

    }

    // ConBags
    public void GiveConBagReward(RewardData aRewardData, bool aIsAnalyticsLog = false)
    {
        // An unknown id logs an error and grants nothing. QueueConBag is skipped too.
        int specificId = aRewardData.SpecificId;
        if(this.mConBagsByIdMap.ContainsKey(specificId) == false)
        {
            this.Log.Log("Invalid ConBag with reference identifier '" + specificId + "'.", ELogLevel.Error);
            return;
        }

        // One save entry per unit of Quantity: Quantity 3 adds three bags with the same reference
        // id. Zero or a negative value adds none, but QueueConBag still runs.
        for(int i = 0, length = aRewardData.Quantity; i < length; ++i)
        {
            ConBagSaveData conBagSave = new ConBagSaveData()
            {
                ReferenceIdentifier = aRewardData.SpecificId,
                LogRewardAnalytic = aIsAnalyticsLog
            };
            MonoSingleton<SaveModule>.Instance.ActiveSaveState.UnopenedConBagList.Add(conBagSave);
        }

        MonoSingleton<GameModule>.Instance.QueueConBag();
    }


    // Booths & Decorations
    public void GiveDecorationBoothReward(RewardData aRewardData)
    {
        // Below levelForDecorations the decoration becomes the configured compensation, granted
        // through GiveReward. OnRewardCollected then fires for the compensation here and again for
        // the original decoration in the outer GiveReward.
        bool booth_is_high_enough = MonoSingleton<InventoryModule>.Instance.UserLevel >= MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.levelForDecorations;

        if(booth_is_high_enough == false)
        {
            Reward reward = MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.decorationRewardCompensation;
            this.GiveReward(RewardData.FromData(reward));
            return;
        }

        int specificId = aRewardData.SpecificId;
        if(specificId == 0)
        {
            specificId = this.GetRandomDecoration();
        }

        // Reached with 0 only if the weighted pick returned 0. In that case nothing is granted and
        // no notification is added.
        if(specificId == 0)
        {
            return;
        }

        MonoSingleton<InventoryModule>.Instance.AddInventoryItem(specificId, aRewardData.Quantity);

        // The notification points at the granted item through TargetSpecificId, using the floor
        // object icon.
        ConventionNotificationManager manager = MonoSingleton<ConventionNotificationManager>.Instance;
        ConventionNotificationInfo info = new ConventionNotificationInfo(true)
        {
            PhoneNotificationIcon = EPhoneNotificationIconType.FloorObject,
            TargetSpecificId = specificId
        };
        manager.AddNotification(info);
    }

    public void GiveThemeBoothReward(RewardData aRewardData)
    {
        // There is no level check here. A random pick comes from the fixed list in
        // GetRandomThemeBooth, which holds no 0.
        int specificId = aRewardData.SpecificId;
        if(specificId == 0)
        {
            specificId = this.GetRandomThemeBooth();
        }

        MonoSingleton<InventoryModule>.Instance.AddInventoryItem(specificId, aRewardData.Quantity);
        
        ConventionNotificationManager manager = MonoSingleton<ConventionNotificationManager>.Instance;
        ConventionNotificationInfo info = new ConventionNotificationInfo(true)
        {
            PhoneNotificationIcon = EPhoneNotificationIconType.FloorObject,
            TargetSpecificId = specificId
        };
        manager.AddNotification(info);
    }

    // ConCoins
    public void GiveCollectibleReward(RewardData aRewardData)
    {
        MonoSingleton<CollectibleModule>.Instance.Collect(aRewardData.SpecificId, aRewardData.CustomizationId);
    }

    // Big Damn Cake
    public void GiveBigDamnCakeSlice(RewardData aRewardData)
    {
        // Only the event carries the slice. Without a subscriber, nothing happens for this reward.
        if(this.OnBigDamnCakeSliceCollected != null)
        {
            this.OnBigDamnCakeSliceCollected(aRewardData);
        }
    }

    /// <summary>
    /// Looks up a loot table and disables cake-slice entries the player may not get. The
    /// BigDamnCake task must exist, its Condition must be below 3 and the current time must fall
    /// inside the task's availability window. The enabled flag is written on the cached table
    /// object, and this method never sets it back to true.
    /// </summary>
    public LootTable GetLootTableById(int aReferenceIdentifier)
    {
        LootTable table;
        if(this.mLootTablesByIdMap.TryGetValue(aReferenceIdentifier, out table) == true)
        {
            for(int i = 0; i < table.rewardList.Count; ++i)
            {
                ERewardType itemType = (ERewardType)table.rewardList[i].type;
                if(itemType != ERewardType.DamnBigCakeSlice)
                {
                    continue;
                }

                // Make sure the user is allowed to get this item.
                AbstractCollectibleTask task = MonoSingleton<CollectibleModule>.Instance.TaskSystem.GetTask(ECollectibleTask.BigDamnCake);
                // For example, Condition 3 disables the entry even inside the window, and a
                // missing task disables it without evaluating the rest of the condition.
                if(task == null || task.Data.Condition >= 3 || MonoSingleton<TimeModule>.Instance.IsWithinTimeRange(
                    MonoSingleton<TimeModule>.Instance.ToTimestamp(task.Template.availabilityStart),
                    MonoSingleton<TimeModule>.Instance.ToTimestamp(task.Template.availabilityEnd)) == false)
                {
                    table.rewardList[i].enabled = false;
                    continue;
                }
            }

            return table;
        }

        return null;
    }

    /// <summary>
    /// Returns null for an id that is not in the map.
    /// </summary>
    public ConBag GetConBagById(int aReferenceIdentifier)
    {
        ConBag conBag;
        return (this.mConBagsByIdMap.TryGetValue(aReferenceIdentifier, out conBag) == true ? conBag : null);
    }

    /// <summary>
    /// Grants the rewards of every level gained since the last call in one pass, saves with a
    /// forced backup, shows the popup chain one level at a time, and then checks for a special
    /// offer.
    /// </summary>
    public void DisplayLevelUpPopups()
    {
        // In max level case, the popup exclusive with reward is the one of ParaCon.
        if(this.mLastKnownUserLevel == MonoSingleton<InventoryModule>.Instance.ExperienceTable.HighestLevel)// We cant use 'MonoSingleton<InventoryModule>.Instance.IsUserAtHighestLevel' since we force the user level.
        {
            this.DisplayParaConLevelUpPopup();
            return;
        }

        // Prevent um nice analytics
        if(this.mLastKnownUserLevel == MonoSingleton<InventoryModule>.Instance.UserLevel)
        {
            // No level gained since the last call, so there is no analytics event, no reward, no
            // save and no popup.
            return;
        }

        var fbEventProps = new Dictionary<string, object> { { "Level", MonoSingleton<InventoryModule>.Instance.UserLevel } };
        MonoSingleton<FacebookModule>.Instance.TrackEvent("fb_mobile_level_achieved", fbEventProps);

        // Gather level up rewards. 
        List<RewardData> rewardList = this.GetRewardsGivenAtLevel(this.mLastKnownUserLevel + 1, (int)MonoSingleton<InventoryModule>.Instance.UserLevel);

        // For example, with last known level 4 and current level 6, the rewards of levels 5 and 6
        // form one list, with experience and currency summed. Every entry is granted before the
        // first popup appears.
        int length = rewardList.Count;

        // Give rewards.
        for(int i = 0; i < length; ++i)
        {
            this.GiveReward(rewardList[i]);
        }

        // Backup previous save state - cause seems levelup causes the current save file to be wiped out. This will preserve the data to fail-safe solution.
        MonoSingleton<SaveModule>.Instance.ForceBackupNextSave();

        // Save the game.
        MonoSingleton<SaveModule>.Instance.SaveCurrentState();

        // Display the next level up popup.
        this.DisplayNextLevelPopup();

        // Level changes can open a special offer, because both gates in TryCreateNewSpecialOffer
        // depend on UserLevel.
        if(this.TryCreateNewSpecialOffer(false) == true)
        {
            MonoSingleton<GameModule>.Instance.QueueSpecialOffer();
        }

    }

    /// <summary>
    /// Each popup lists the rewards of one level only. DisplayLevelUpPopups has already granted
    /// them, so this popup only displays them. The level is raised before the popup is built, so
    /// the first popup shows last known level + 1.
    /// </summary>
    private void DisplayNextLevelPopup()
    {
        // Select the next level.
        this.mLastKnownUserLevel += 1;

        // Setup the popup
        LevelUpPopupData popup = new LevelUpPopupData()
        {
            Level = this.mLastKnownUserLevel,
            Rewards = this.GetRewardsGivenAtLevel(this.mLastKnownUserLevel),
            PopupClosedCallback = this.OnLevelUpPopupClosed
        };
        MonoSingleton<PopupManager>.Instance.ShowPopup(popup);
    }

    private void OnLevelUpPopupClosed(PopupResponse aPopupResponse)
    {
        // The chain ends when the level shown reaches UserLevel and signals false. Otherwise this
        // callback opens the next popup, giving one popup per level gained.
        if(this.mLastKnownUserLevel == MonoSingleton<InventoryModule>.Instance.UserLevel)
        {
            if(this.LevelUpPopupsClosed != null)
            {
                this.LevelUpPopupsClosed(false);
            }

            return;
        }

        this.DisplayNextLevelPopup();
    }

    /// <summary>
    /// Single-level form. Start and end are the same, so only that level's unlock rewards follow
    /// the persistent ones.
    /// </summary>
    public List<RewardData> GetRewardsGivenAtLevel(int aStartLevel)
    {
        return this.GetRewardsGivenAtLevel(aStartLevel, aStartLevel);
    }

    /// <summary>
    /// Starts with the persistent rewards, added once per call and not once per level. Each level's
    /// unlock rewards are then appended. Experience, soft and hard currency are merged into the
    /// first entry of the same type, which can be a persistent one; other types are appended even
    /// when repeated. For example, persistent SoftCurrency 50, level 5 SoftCurrency 100 and level 6
    /// SoftCurrency 150 give a single SoftCurrency entry of 300.
    /// </summary>
    public List<RewardData> GetRewardsGivenAtLevel(int aStartLevel, int aEndLevel)
    {
        // Create a container.
        List<RewardData> specialReward = new List<RewardData>();

        // Add special rewards - Always given.
        int length = this.PersistantLevelUpRewards.Count;
        for(int i = 0; i < length; ++i)
        { 
            RewardData templateData = RewardData.FromRewardData(this.PersistantLevelUpRewards[i]);
            specialReward.Add(templateData);
        }

        for(int i = aStartLevel; i <= aEndLevel; ++i)
        {
            ConventionLevel conventionLevel = MonoSingleton<ConventionModule>.Instance.GetConventionLevel(i);

            List<Reward> rewardList = conventionLevel.unlockReward;
            length = rewardList.Count;

            for(int j = 0; j < length; ++j)
            {
                RewardData reward = RewardData.FromData(rewardList[j]);
                switch(reward.Type)
                {
                    case ERewardType.Experience:
                    case ERewardType.SoftCurrency:
                    case ERewardType.HardCurrency:
                        {
                            // Find returns the first match, so this loop creates at most one entry
                            // per merged type. Persistent entries of the same type after the first
                            // one stay separate.
                            RewardData existingReward = specialReward.Find(x => x.Type == reward.Type);
                            if(existingReward == null)
                            {
                                specialReward.Add(reward);
                            }
                            else
                            {
                                existingReward.Quantity += reward.Quantity;
                            }
                        }
                        break;

                    default:
                        specialReward.Add(reward);
                        break;
                }
            }
        }

        return specialReward;
    }

    /// <summary>
    /// Grants one level's rewards through GiveReward and returns the same list that was granted.
    /// </summary>
    public List<RewardData> GiveLevelUpRewards(int aConventionLevel)
    {
        List<RewardData> rewardList = this.GetRewardsGivenAtLevel(aConventionLevel);

        int length = rewardList.Count;
        for(int i = 0; i < length; ++i)
        {
            // Give rewards.
            this.GiveReward(rewardList[i]);
        }

        return rewardList;
    }

    /// <summary>
    /// Used when the last known level equals HighestLevel. Grants the ParaCon rewards at once,
    /// saves with a forced backup, then shows a single popup with Level 0 listing what was given.
    /// Its close callback signals true.
    /// </summary>
    public void DisplayParaConLevelUpPopup()
    {
        List<Reward> rewardList = MonoSingleton<InventoryModule>.Instance.ParaConConfiguration.levelUpRewards;
        List<RewardData> popupRewardList = new List<RewardData>(rewardList.Count);
        int length = rewardList.Count;
        for(int i = 0; i < length; ++i)
        {
            // Create a reward.
            RewardData reward = RewardData.FromData(rewardList[i]);
            popupRewardList.Add(reward);

            // Give it.
            this.GiveReward(reward);
        }

        // Backup previous save state - cause seems levelup causes the current save file to be wiped out. This will preserve the data to fail-safe solution.
        MonoSingleton<SaveModule>.Instance.ForceBackupNextSave();

        // Save the game.
        MonoSingleton<SaveModule>.Instance.SaveCurrentState();

        // Show the popup. The user is already Level 100.
        LevelUpPopupData magicParaConPopup = new LevelUpPopupData()
        {
            Level = 0,
            Rewards = popupRewardList,
            PopupClosedCallback = this.OnParaConLevelUpPopupClosed
        };
        MonoSingleton<PopupManager>.Instance.ShowPopup(magicParaConPopup);
    }

    private void OnParaConLevelUpPopupClosed(PopupResponse aPopupResponse)
    {
        // Signal closure.
        if(this.LevelUpPopupsClosed != null)
        {
            this.LevelUpPopupsClosed(true);
        }
    }

    /// <summary>
    /// Weighted pick: a float between 0 and the weight sum (inclusive) is drawn, and the entries
    /// are walked with a running total until it reaches the draw. For example, weights 1, 3 and 6
    /// (sum 10) with a draw of 2.5 give totals 1 then 4, so the second entry is chosen. With an
    /// empty list nothing is reached and 1 is returned.
    /// </summary>
    public int GetRandomDecoration()
    {
        // Calculate total weights.
        double sum = 0f;
        List<DecorationBoothProbability> probabilityList = this.DecorationProbabilities;
        int probabilityCount = probabilityList.Count;
        for(int i = 0; i < probabilityCount; ++i)
        {
            sum += probabilityList[i].weight;
        }

        float random = UnityEngine.Random.Range(0f, (float)sum);

        // Select a decoration according to its weight.
        sum = 0;
        for(int i = 0; i < probabilityCount; ++i)
        {
            DecorationBoothProbability probability = probabilityList[i];
            sum += probability.weight;
            if(sum >= random)
            {
                return probability.referenceIdentifier;
            }
        }

        return 1;
    }

    /// <summary>
    /// Picks one id from a fixed list of theme booth ids through the list's Random extension.
    /// </summary>
    public int GetRandomThemeBooth()
    {
        List<int> availableThemes = new List<int> { 11, 12, 14, 15, 17, 18, 20, 21 };
        return availableThemes.Random();
    }

    /// <summary>
    /// Calls made while the popup is open, or with no bag pending, do nothing. The popup receives
    /// the save's own list objects, the same ones OnConBagPopupClosed later clears.
    /// </summary>
    public void OpenNextConBag()
    {
        if(this.IsOpeningConBags == true)
        {
            // Currently displaying the popup - No need to do anything - will be processed once closed.
            return;
        }

        if(this.IsPendingCollectedConBag == false)
        {
            // No ConBag to open - do nothing.
            return;
        }

        // Set before the popup opens, so a call made during setup returns at the first check.
        this.IsOpeningConBags = true;

        // Pause the game.
        MonoSingleton<ConventionModule>.Instance.PauseConvention();

        // Open the popup.
        ConBagPopupData conbagData = new ConBagPopupData()
        {
            ConBags = MonoSingleton<SaveModule>.Instance.ActiveSaveState.UnopenedConBagList,
            ForcedContent = MonoSingleton<SaveModule>.Instance.ActiveSaveState.ConBagRewards,
            PopupClosedCallback = this.OnConBagPopupClosed
        };
        MonoSingleton<PopupManager>.Instance.ShowPopup(conbagData);
        MonoSingleton<PopupManager>.Instance.ClosePopupByType(EScreen.PopupShop);

        // Activate HUD Current Blocker.
        HUDBlockerUtil.ConBagBlockerActive = true;
        // Convention cameras stop rendering while the popup is up. OnConBagPopupClosed restores
        // them.
        MonoSingleton<ConventionModule>.Instance.StopConventionCamerasRendering();

        // Hide currency containers.
        ShowdownHUDController hudController = (ShowdownHUDController)MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown);
        hudController.DisableCurrenciesContainers();
        
    }

    private void OnConBagPopupClosed(PopupResponse aResponse)
    {
        // Any response other than Confirm (all bags opened) leaves the game paused, the flag set and the bags unopened.
        if(aResponse != EPopupResponse.Confirm)
        {
            return;
        }

        // Undoes OpenNextConBag: the lists are cleared and saved, the currency containers are
        // shown, the blocker is turned off, and the cameras and convention resume before the event
        // is raised.
        this.IsOpeningConBags = false;

        // Clear leftover rewards.
        MonoSingleton<SaveModule>.Instance.ActiveSaveState.ConBagRewards.Clear();

        // Clear opened conbags.
        MonoSingleton<SaveModule>.Instance.ActiveSaveState.UnopenedConBagList.Clear();

        // Save.
        MonoSingleton<SaveModule>.Instance.ResumeSaveProcess();
        MonoSingleton<SaveModule>.Instance.SaveCurrentState();

        // Show currency containers.
        ShowdownHUDController hudController = (ShowdownHUDController)MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown);
        hudController.EnableCurrenciesContainers();

        // Deactivate HUD Current Blocker.
        HUDBlockerUtil.ConBagBlockerActive = false;

        // Resume the game.
        MonoSingleton<ConventionModule>.Instance.RestoreConventionCamerasRendering();
        MonoSingleton<ConventionModule>.Instance.ResumeConvention();

        // Signal.
        if(this.CollectedConBagsOpened != null)
        {
            this.CollectedConBagsOpened();
        }
    }

    /// <summary>
    /// Uses the save's count with no override, or when the override does not cover daily rewards.
    /// Otherwise it uses DailyRewardViewsSinceBigReward cast to byte, which keeps only the low 8
    /// bits of larger values.
    /// </summary>
    private byte GetContinuousDaysPlayed()
    {
        if(this.IsConfigurationOverride == false)
        {
            return MonoSingleton<SaveModule>.Instance.ActiveSaveState.ContinuousDaysPlayed;
        }

        return (this.m_ConfigurationOverride.IsDailyRewardOverriden == false
            ? MonoSingleton<SaveModule>.Instance.ActiveSaveState.ContinuousDaysPlayed
            : (byte)this.m_ConfigurationOverride.DailyRewardViewsSinceBigReward);
    }
    
    #endregion

    #region Statics

    /// <summary>
    /// Adapts a <see cref="T:RewardData"/> structure if the data it represents is invalid at the time the method is called.
    /// Example : Given a superfan reward while all superfans have been unlocked.
    /// </summary>
    /// <param name="aReward"><see cref="T:RewardData"/> to adapt.</param>
    /// <returns>Returns the adapted data.</returns>
    public static RewardData AdaptSuperfanReward(RewardData aReward)
    {
        if(aReward.Type != ERewardType.SuperfanButton)
        {
            return aReward;
        }

        int requestedId = aReward.SpecificId;
        if(requestedId == 0)
        {
            requestedId = SuperfanUtil.GetRandomSuperfan();
        }

        ESuperfan replacementSuperfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfanReplacement(requestedId);
        // The pick is resolved through GetSuperfanReplacement first, so the max-rank check below
        // applies to the superfan that would actually be granted.
        aReward.SpecificId = (byte)replacementSuperfan;

        Superfan superfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfan(replacementSuperfan);
        if(superfan.Progression.IsMaxRank == false)
        {
            return aReward;
        }

        // Superfan is max rank already. Get replacement reward.
        com.garrarel.conman.reward.type.Reward rewardTemplate = MonoSingleton<SuperfanModule>.Instance.Configuration.maxedSuperfanCompensation;
        // The compensation replaces type, quantity and id. The quantity comes from evaluating the
        // configured formula at call time.
        aReward.Type = (ERewardType)(byte)rewardTemplate.type;
        aReward.Quantity = NCalcUtil.Evaluate(rewardTemplate.quantityFormula);
        aReward.SpecificId = rewardTemplate.specificId;

        return aReward;
    }

    public static RewardData AdaptDecorationBoothReward(RewardData aReward)
    {
        if(aReward.Type != ERewardType.Decoration)
        {
            return aReward;
        }

        bool booth_is_high_enough = MonoSingleton<InventoryModule>.Instance.UserLevel >= MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.levelForDecorations;

        // It's a regular GLD. Let pass !
        if(booth_is_high_enough == true)
        {
            return aReward;
        }

        // Otherwise, retrieve an amount of Cash as replacement.
        Reward reward = MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.decorationRewardCompensation;
        // This is the same compensation GiveDecorationBoothReward grants below
        // levelForDecorations, so the adapted reward matches what a grant would produce.
        return RewardData.FromData(reward);
    }

    /// <summary>
    /// Other reward types, and collectibles at or above the level requirement, are returned
    /// unchanged.
    /// </summary>
    public static RewardData AdaptCollectibleReward(RewardData aReward)
    {
        // If reward is collectible and user level isn't high enough, cancel.
        return (aReward.Type == ERewardType.Collectible
            && MonoSingleton<InventoryModule>.Instance.UserLevel < MonoSingleton<CollectibleModule>.Instance.Configuration.levelRequirement)
            ? RewardData.Empty
            : aReward;
    }

    #endregion

    #region Event handling

    /// <summary>
    /// Unsubscribes before raising, so the same bubble raising Collected again does not reach this
    /// handler a second time.
    /// </summary>
    public void OnCollectableRewardCollected(NotificationBubble aBubble)
    {
        aBubble.Collected -= this.OnCollectableRewardCollected;
        this.RaiseCollectableRewardCollected(aBubble);
    }

    #endregion

    #region Private methods

    private void RaiseCollectableRewardCollected(NotificationBubble aBubble)
    {
        if(this.CollectableRewardCollected != null)
        {
            this.CollectableRewardCollected(aBubble);
        }
    }

    #endregion

    #region Special offer

    /// <summary>
    /// Counts a login first, so the login thresholds in TryCreateNewSpecialOffer see it. Then it
    /// starts the polling coroutine and queues an offer if one is active or a new one can be
    /// created.
    /// </summary>
    public bool CheckForSpecialOffer()
    {
        MonoSingleton<SaveModule>.Instance.ActiveSaveState.LoginsSinceLastOffer++;
        this.StartCoroutine(this.CheckForSpecialOfferRoutine());
        if(this.IsSpecialOfferAvailable || this.TryCreateNewSpecialOffer(false) == true)
        {
            MonoSingleton<GameModule>.Instance.QueueSpecialOffer();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Loops forever with a five-second wait. It has no exit condition, so it runs as long as the
    /// component runs coroutines.
    /// </summary>
    private IEnumerator CheckForSpecialOfferRoutine()
    {
        // Start listening to the popup.
        RData specialOfferPopup = MonoSingleton<PopupManager>.Instance.GetPopupScreenData(EScreen.PopupSpecialOffer).Screen;

        // Wait for the current special offer to expire.
        while(true)
        {
            yield return this.mWaitForSpecialOfferCheck;

            // Attempt to get a new offer.
            if(this.TryCreateNewSpecialOffer(false) == true)
            {
                MonoSingleton<GameModule>.Instance.QueueSpecialOffer();
            }
        }
    }

    /// <summary>
    /// Two gates. Each one sets the end to now + OneDay, resets the login count and saves with a
    /// backup. The first (NoobBooster) applies only when no offer was ever made, at level 9 or
    /// more, or below 9 with over a day since a nonzero StartTimestamp. The second (SpecialOffer)
    /// needs level 15 or more (or the bypass), at least 5 logins since the last offer, and either
    /// 25 or less hard currency or at least 7 logins.
    /// </summary>
    private bool TryCreateNewSpecialOffer(bool bypassLevelRequirement)
    {
        // Are we still offering something ?
        if(this.IsSpecialOfferAvailable == true)
        {
            // An offer that is still running blocks a new one, even when the bypass is set.
            return false;
        }

        // Check if a new offer can be made.
        if(bypassLevelRequirement == true ||
            MonoSingleton<InventoryModule>.Instance.UserLevel >= 9 ||
            bypassLevelRequirement == true ||
            (MonoSingleton<InventoryModule>.Instance.UserLevel < 9 &&
                MonoSingleton<SaveModule>.Instance.ActiveSaveState.StartTimestamp > 0 &&
                MonoSingleton<TimeModule>.Instance.ServerTimestamp - MonoSingleton<SaveModule>.Instance.ActiveSaveState.StartTimestamp > OneDay))
        {
            // New offer can be displayed at user's first login.

            // Have we NOT displayed the special offer once
            if(this.SpecialOfferEndTimestamp == 0)
            {
                // Noob offer.
                this.SpecialOfferType = ESpecialOfferType.NoobBooster;

                // Go to next day.
                this.SpecialOfferEndTimestamp = MonoSingleton<TimeModule>.Instance.ServerTimestamp + OneDay;

                // Force a login count to 0.
                MonoSingleton<SaveModule>.Instance.ActiveSaveState.LoginsSinceLastOffer = 0;

                // Just in case.
                MonoSingleton<SaveModule>.Instance.ForceBackupNextSave();

                // Save this decision asap.
                MonoSingleton<SaveModule>.Instance.SaveCurrentState();

                // Reset special offer popup markup.
                this.IsSpecialOfferHasBeenDisplayed = false;

                return true;
            }
        }

        if(bypassLevelRequirement == true || MonoSingleton<InventoryModule>.Instance.UserLevel >= 15)
        {
            // A special offer can be displayed... Having a chest open after a second login.
            // FYI: When the user changes its local time to skip, number of login is incremented and then bypass level requirement.
            if(MonoSingleton<SaveModule>.Instance.ActiveSaveState.LoginsSinceLastOffer >= 5)
            {
                // For example, at level 20 with 6 logins an offer is created only if hard currency
                // is 25 or less. At 7 logins it is created whatever the balance.
                if(MonoSingleton<InventoryModule>.Instance.HardCurrency.Quantity <= 25 ||
                    MonoSingleton<SaveModule>.Instance.ActiveSaveState.LoginsSinceLastOffer >= 7)
                {
                    // Special offer !
                    this.SpecialOfferType = ESpecialOfferType.SpecialOffer;

                    // Go to next day.
                    this.SpecialOfferEndTimestamp = MonoSingleton<TimeModule>.Instance.ServerTimestamp + OneDay;

                    // Force a login count to 0.
                    MonoSingleton<SaveModule>.Instance.ActiveSaveState.LoginsSinceLastOffer = 0;

                    // Just in case.
                    MonoSingleton<SaveModule>.Instance.ForceBackupNextSave();

                    // Save this decision asap.
                    MonoSingleton<SaveModule>.Instance.SaveCurrentState();

                    // Reset special offer popup markup.
                    this.IsSpecialOfferHasBeenDisplayed = false;

                    return true;
                }
            }
        }

        return false;
    }
    
    /// <summary>
    /// The bypass skips the level gates but not the running-offer check or the second gate's login
    /// count.
    /// </summary>
    public void ForceSpecialOffer()
    {
        if(this.TryCreateNewSpecialOffer(true) == true)
        {
            MonoSingleton<GameModule>.Instance.QueueSpecialOffer();
        }
    }

    #endregion

    // Daily freebie

    public bool CheckForDailyReward()
    {
        // A gap longer than twice the interval resets the streak. For example, with a 24-hour
        // interval, collecting at hour 0 and returning at hour 49 (more than 48) restarts from
        // reward index 0.
        if(MonoSingleton<TimeModule>.Instance.ServerTimestamp - this.LastDailyRewardTimestamp > this.TimeBetweenDailyRewards * 2)
        {
            // Reset counter and reward index.
            this.ContinuousDaysPlayed = 0; // 0 -> 0
        }

        // The watcher starts whether or not the user is eligible now, so the notification appears
        // later, once the reward becomes ready.
        this.mCheckForDailyRewardNotificationCoroutine = this.StartCoroutine(this.CheckForDailyRewardNotification());

        // Needs both the interval to have passed and UserLevel above 3. Otherwise nothing is
        // queued and false is returned.
        bool isUserElligible = (this.IsDailyRewardAvailable && MonoSingleton<InventoryModule>.Instance.UserLevel > 3);
        if(isUserElligible == true)
        {
            MonoSingleton<GameModule>.Instance.QueueFreebieReward();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Shows the daily reward popup with the reward configuration; aPopupClosedCallback runs when it closes.
    /// </summary>
    public void ShowDailyRewardPopup(Action<PopupResponse> aPopupClosedCallback)
    {
        MonoSingleton<PopupManager>.Instance.ShowPopup(new DailyRewardPopupData
        {
            RewardConfiguration = this.Configuration,
            PopupClosedCallback = aPopupClosedCallback
        });
    }

    /// <summary>
    /// Waits until a reward is available and the daily reward popup is not on screen. It then adds
    /// one notification whose action queues the freebie, with a banner chosen by the reward at the
    /// current streak index. At the end it clears its handle, so CollectDailyReward can start a new
    /// watcher.
    /// </summary>
    private IEnumerator CheckForDailyRewardNotification()
    {
        // Start listening to the popup.
        ScreenData screenData = MonoSingleton<PopupManager>.Instance.GetPopupScreenData(EScreen.PopupDailyReward);
        RData dailyRewardPopup = screenData.Screen;

        // Wait for the daily reward to be ready.
        while(this.IsDailyRewardAvailable == false || ConManScreenManager.Instance.GetScreen(dailyRewardPopup) != null)
        {
            yield return this.mWaitForDailyRewardCheck;
        }

        // Display notification.
        ConventionNotificationInfo notification = new ConventionNotificationInfo(new Action(MonoSingleton<GameModule>.Instance.QueueFreebieReward), true)
        {
            PhoneNotificationIcon = EPhoneNotificationIconType.DailyReward
        };

        // Display large banner.
        int dailyRewardIndex = this.GetContinuousDaysPlayed();
        // Clamped to LastRewardIndex, so long streaks keep showing the last configured reward.
        if(dailyRewardIndex >= this.Configuration.LastRewardIndex)
        {
            dailyRewardIndex = this.Configuration.LastRewardIndex;
        }
        bool isGoldenConBag = this.Configuration.DailyRewards[dailyRewardIndex].type == 6; // 6 = Golden ConBag
        notification.SetNotificationBanner(new LocalizationId() { sectionName = ELocalizationSection.Banner, stringGuid = (isGoldenConBag == false ? EBannerStringId.Banner_Normal_Gift_Ready : EBannerStringId.Banner_Golden_Gift_Ready) }, 3f);

        // If the user has passed the popup without noticing, shutdown the phone notification.
        Action cancelNotification = null;
        // Declared first and assigned afterwards so the lambda can refer to itself and
        // unsubscribe. Each notification's cleanup therefore runs at most once.
        cancelNotification = () =>
        {
            this.DailyRewardCollected -= cancelNotification;
            MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(notification);
        };
        this.DailyRewardCollected += cancelNotification;

        MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(notification);
        // Clearing the handle marks that no watcher is pending, which CollectDailyReward checks
        // before starting another.
        this.mCheckForDailyRewardNotificationCoroutine = null;
    }

    /// <summary>
    /// The reward index is the streak so far, clamped to the last DailyRewards entry: streak 0
    /// gives entry 0, and with 7 entries a streak of 10 gives entry 6. ConBags go through
    /// GiveReward; every other type spawns a doober, and no GiveReward call is made here for it.
    /// </summary>
    public void CollectDailyReward()
    {
        GenericSaveState saveState = MonoSingleton<SaveModule>.Instance.ActiveSaveState;

        // Get the reward.
        byte previousContinuousDays = this.GetContinuousDaysPlayed();
        int nextRewardIndex = previousContinuousDays;
        if(nextRewardIndex >= this.Configuration.DailyRewards.Count)
        {
            nextRewardIndex = this.Configuration.DailyRewards.Count - 1;
        }

        RewardData reward = RewardData.FromData(this.Configuration.DailyRewards[nextRewardIndex]);

        // Log analytic
        UpdateDailyRewardAnalytic(reward);

        // Give the reward.
        switch(reward.Type)
        {
            case ERewardType.ConBag:
            case ERewardType.GoldenConBag:
                this.GiveReward(reward);
                break;

            default:
                this.SpawnRewardDoober(reward);
                break;
        }

        // Save user's progress.
        if(previousContinuousDays < 255)
        {
            // The check above caps the streak at 255, since it is stored as a byte and would
            // otherwise wrap back to 0.
            previousContinuousDays += 1;
        }
        saveState.ContinuousDaysPlayed = previousContinuousDays;

        // Restarts the availability window, so the next reward is ready TimeBetweenDailyRewards
        // after this moment.
        saveState.LastDailyRewardTimestamp = MonoSingleton<TimeModule>.Instance.ServerTimestamp;

        // Remove related notification.
        MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotificationOfType(EPhoneNotificationIconType.DailyReward);

        // Dispatch event.
        if(this.DailyRewardCollected != null)
        {
            // Runs the pending cleanup lambdas, which remove their notifications and unsubscribe
            // themselves.
            this.DailyRewardCollected();
        }

        // Setup next Daily Reward notification.
        if(this.mCheckForDailyRewardNotificationCoroutine == null)
        {
            // Starts a new watcher only when none is pending, so collecting while a watcher is
            // still waiting does not start a second one.
            this.mCheckForDailyRewardNotificationCoroutine = this.StartCoroutine(this.CheckForDailyRewardNotification());
        }
    }

    /// <summary>
    /// Spawns one doober for the reward at the current camera target's position.
    /// </summary>
    private void SpawnRewardDoober(RewardData rewardData)
    {
        List<DooberCreationData> dooberList = new List<DooberCreationData>();
        dooberList.Add(DooberCreationDataUtil.FromRewardData(rewardData));

        MonoSingleton<DooberModule>.Instance.SpawnDoober(CameraUtil.CameraTarget.transform.position, dooberList);
    }

    /// <summary>
    /// Builds a gold or regular ConBag event and fills its numbered properties (Item1, Item1Name,
    /// Item1Quantity and so on) by reflection, using position j + 1. Every index needs a matching
    /// property, or GetProperty returns null and the SetValue call on it throws. GoldconBagBought
    /// is incremented for every bag logged here.
    /// </summary>
    public void LogConBagRewardAnalytic(ConBagSaveData aConBagSave, List<RewardData> aContent)
    {
        MonoSingleton<AnalyticsManager>.Instance.SavedData.GoldconBagBought++;

        int superfanToHardCurrency = 0;

        int length = aContent.Count;

        BaseAnalyticEvent analyticEvent;
        // The indexer throws KeyNotFoundException for an id that is not in the ConBag map.
        ConBag conBagTemplate = this.mConBagsByIdMap[aConBagSave.ReferenceIdentifier];
        if(conBagTemplate.type == 2) // GOLD
        {
            analyticEvent = new HcConBagGoldAnalyticEvent();
        }
        else
        {
            analyticEvent = new HcConBagRegularAnalyticEvent();
        }


        for(int j = 0; j < length; ++j)
        {
            // if it's superfan token
            if(aContent[j].Type == ERewardType.SuperfanButton)
            {
                Superfan s = MonoSingleton<SuperfanModule>.Instance.GetSuperfan((ESuperfan)aContent[j].SpecificId);

                // A superfan token whose superfan is unknown, at max rank or with no tokens left
                // to max rank is counted in superfanToHardCurrency and skips its Item properties.
                // Its index j is still used up, so that numbered slot stays unset.
                if(s == null)
                {
                    superfanToHardCurrency += 1;
                    continue;
                }

                if(s.Progression.IsMaxRank || s.Progression.TokenToMaxRank <= 0)
                {
                    superfanToHardCurrency += 1;
                    continue;
                }
            }

            analyticEvent.GetType().GetProperty("Item" + (j + 1)).SetValue(analyticEvent, aContent[j].Type.ToString(), null);

            // Get customization name if exists
            string itemName = GetItemName(aContent[j]);

            analyticEvent.GetType().GetProperty("Item" + (j + 1) + "Name").SetValue(analyticEvent, itemName, null);
            analyticEvent.GetType().GetProperty("Item" + (j + 1) + "Quantity").SetValue(analyticEvent, aContent[j].Quantity, null);

        }


        analyticEvent.GetType().GetProperty("BattleRatio").SetValue(analyticEvent, MonoSingleton<AnalyticsManager>.Instance.GetBattleRatio(), null);
        analyticEvent.GetType().GetProperty("SuperfanToHardCurrency").SetValue(analyticEvent, superfanToHardCurrency, null);

        MonoSingleton<AnalyticsManager>.Instance.LogEvent(analyticEvent);
    }

    /// <summary>
    /// Superfan items are named after the resolved replacement superfan. All other types use the
    /// type name.
    /// </summary>
    private static string GetItemName(RewardData aReward)
    {
        string itemName = aReward.Type.ToString();

        switch(aReward.Type)
        {
            case ERewardType.Decoration:
                itemName = aReward.Type.ToString();
                break;

            case ERewardType.SuperfanButton:
                itemName = MonoSingleton<SuperfanModule>.Instance.GetSuperfanReplacement(aReward.SpecificId).ToString();
                break;

            default:
                break;
        }

        return itemName;
    }

    /// <summary>
    /// Only golden ConBags received from daily rewards are counted. Other types leave analytics
    /// unchanged.
    /// </summary>
    private static void UpdateDailyRewardAnalytic(RewardData aRewardData)
    {
        if(aRewardData.Type == ERewardType.GoldenConBag)
        {
            MonoSingleton<AnalyticsManager>.Instance.SavedData.GoldconBagReceivedAsGift++;
        }
    }
}
