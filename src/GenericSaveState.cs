using System;
using System.Collections.Generic;
using com.garrarel.conman.doober;
using FullSerializer;

/// <summary>
/// The whole state of a game in a slot. Each module writes its part when the save is about to be
/// written (SaveModule.SaveStateSaving) and reads it back when a slot is loaded. Written through
/// FullSerializer.Speedup.GenericSaveState_DirectConverter, whose short keys are the file format;
/// the converter reads and writes the members by reference, so they are fields.
/// </summary>
public class GenericSaveState : AbstractSaveState
{
    /// <summary>
    /// What a loot shop entry offers.
    /// </summary>
    public enum LootStoreItemType : byte
    {
        Collectible,
        Superfan
    }

    /// <summary>
    /// One entry of the loot shop: the shop item it fills and the collectible or superfan it sells.
    /// </summary>
    [Serializable]
    public class LootStoreItemInfo
    {
        [fsProperty("sid")]
        public string ShopItemId;

        [fsProperty("id")]
        public int ID;

        /// <summary>
        /// A LootStoreItemType.
        /// </summary>
        [fsProperty("t")]
        public byte Type;

        /// <summary>
        /// The ECollectibleCondition of a collectible entry.
        /// </summary>
        [fsProperty("c")]
        public byte Condition;

        public LootStoreItemInfo()
        {
        }

        public LootStoreItemInfo(string aShopItemId, int aId, LootStoreItemType aType)
        {
            ShopItemId = aShopItemId;
            ID = aId;
            Type = (byte)aType;
        }
    }

    // Bookkeeping (SaveModule, SaveUtil, TimeModule)
    public int NextUniqueId = 1;
    public int TotalSavesCount;
    public float TotalPlayTime;
    public double LastSaveTimestamp;
    public double StartTimestamp;

    // Player (InventoryModule)
    public byte UserLevel;
    public float LevelProgression;
    public int SoftCurrency;
    public int HardCurrency;
    public List<InventoryItemData> InventoryItemList;
    public byte ParaConLevel;
    public float ParaConLevelProgression;

    // Rewards and shop
    public List<ConBagSaveData> UnopenedConBagList;
    public List<RewardData> ConBagRewards;
    public double LastDailyRewardTimestamp;
    public byte ContinuousDaysPlayed;
    public double SpecialOfferEndTimestamp;
    public byte SpecialOfferType;
    public int LoginsSinceLastOffer;
    public double LootStoreEndTimestamp;
    public List<LootStoreItemInfo> LootStoreItems;

    // Convention
    public long TotalVisitors;
    public float HypeNormalized;
    public int ConventionSeed;
    public int FloorExpansions;
    public int ActiveAttendees;
    public List<BoothData> BoothList;
    public List<VipSaveData> ActiveVipList;
    public List<DooberSaveData> DooberList;
    public List<EventNPCData> NpcList;

    // Missions, events, tutorials, buffs
    public List<MissionData> MissionList;
    public double LastMissionSkipTimestamp;
    public List<GameEventData> GameEventList;
    public List<TutorialData> TutorialList;
    public FeverModeData FeverModeData;

    // Staff, superfans, tweets, notifications
    public List<StaffMemberData> MaintenanceStaffMemberList;
    public List<StaffMemberData> PromoStaffMemberList;
    public List<StaffMemberData> SecurityStaffMemberList;
    public List<StaffTaskData> TaskEventList;
    public List<SuperfanData> SuperfanList;
    public List<TweetData> TweetList;
    public List<AbstractNotificationData> NotificationDataList;
    public List<CollectibleTaskData> CollectibleTaskList;

    /// <summary>
    /// The collectible the player asked the loot shop for (shop item "user"); not saved.
    /// </summary>
    public LootStoreItemInfo UserLootStoreItem;

    /// <summary>
    /// Whether device reminders were asked for in this session; not saved.
    /// </summary>
    public bool LocalNotificationRequested;

    public override ESaveStateType Type
    {
        get { return ESaveStateType.Generic; }
    }

    /// <summary>
    /// The loot shop entry that fills the shop item, or null when the shop has none for it.
    /// </summary>
    public LootStoreItemInfo GetLootStoreItem(string aShopItemId)
    {
        if (UserLootStoreItem != null && UserLootStoreItem.ShopItemId == aShopItemId)
        {
            return UserLootStoreItem;
        }
        return LootStoreItems == null ? null : LootStoreItems.Find(item => item.ShopItemId == aShopItemId);
    }
}
