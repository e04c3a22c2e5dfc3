/*
 * Maps the save-state object to and from a FullSerializer key/value dictionary, with one short
 * string key per field. DoSerialize writes every listed field into the dictionary under its key.
 * DoDeserialize reads the same keys back into the fields of an instance, and CreateInstance
 * supplies that empty instance before DoDeserialize fills it. The two key lists must stay
 * identical: a field written under one key and read under another is not restored. Both methods
 * list members in the same order, which makes paired edits easy to check, though lookup itself is
 * by key and does not depend on order.
 */
namespace FullSerializer.Speedup {
    /// <summary>
    /// The generic argument fixes the model type, so the overrides receive a GenericSaveState
    /// directly and need no casts.
    /// </summary>
    public class GenericSaveState_DirectConverter : fsDirectConverter<global::GenericSaveState> {
        public GenericSaveState_DirectConverter() {
        }

        /// <summary>
        /// Adds one entry per field to the supplied dictionary. Nested objects and lists are passed
        /// to SerializeMember with their declared type, so the serializer converts their contents,
        /// not this method.
        /// </summary>
        protected override fsResult DoSerialize(global::GenericSaveState model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            fsResult result = fsResult.Success;


            // The key strings are the stored names. Renaming the C# field does not affect stored
            // data, but changing a key means data written earlier no longer matches.
            base.SerializeMember<int>(serialized, "nextuid", model.NextUniqueId);
            base.SerializeMember<int>(serialized, "saves", model.TotalSavesCount);
            base.SerializeMember<float>(serialized, "playtime", model.TotalPlayTime);
            // Timestamps are stored as double, while play time uses float. Each key must use the
            // same generic type argument in both methods, or the value is written and read as
            // different types.
            base.SerializeMember<double>(serialized, "savetime", model.LastSaveTimestamp);
            base.SerializeMember<double>(serialized, "starttime", model.StartTimestamp);
            // Stored as byte, so the level only holds 0 to 255. The same range applies to
            // "dailyviews", "offertype" and "plvl".
            base.SerializeMember<byte>(serialized, "lvl", model.UserLevel);
            base.SerializeMember<float>(serialized, "lvlp", model.LevelProgression);
            base.SerializeMember<int>(serialized, "scur", model.SoftCurrency);
            base.SerializeMember<int>(serialized, "hcur", model.HardCurrency);
            // Each list is written whole under one key, and the element type named here is the one
            // the serializer uses for every entry.
            base.SerializeMember<System.Collections.Generic.List<global::ConBagSaveData>>(serialized, "conbags", model.UnopenedConBagList);
            base.SerializeMember<System.Collections.Generic.List<global::InventoryItemData>>(serialized, "inventory", model.InventoryItemList);
            base.SerializeMember<System.Collections.Generic.List<global::RewardData>>(serialized, "cbagrewards", model.ConBagRewards);
            base.SerializeMember<double>(serialized, "dailyts", model.LastDailyRewardTimestamp);
            base.SerializeMember<byte>(serialized, "dailyviews", model.ContinuousDaysPlayed);
            base.SerializeMember<double>(serialized, "offerendts", model.SpecialOfferEndTimestamp);
            base.SerializeMember<byte>(serialized, "offertype", model.SpecialOfferType);
            base.SerializeMember<int>(serialized, "lsloffer", model.LoginsSinceLastOffer);
            base.SerializeMember<double>(serialized, "lootStoreEndTs", model.LootStoreEndTimestamp);
            base.SerializeMember<System.Collections.Generic.List<global::GenericSaveState.LootStoreItemInfo>>(serialized, "lootStoreItems", model.LootStoreItems);
            // The visitor total is the only long member, so it can exceed the int range that the
            // other counters are limited to.
            base.SerializeMember<long>(serialized, "visitors", model.TotalVisitors);
            base.SerializeMember<float>(serialized, "hype", model.HypeNormalized);
            base.SerializeMember<int>(serialized, "convseed", model.ConventionSeed);
            base.SerializeMember<int>(serialized, "floorexp", model.FloorExpansions);
            base.SerializeMember<int>(serialized, "attendees", model.ActiveAttendees);
            base.SerializeMember<System.Collections.Generic.List<global::MissionData>>(serialized, "missions", model.MissionList);
            base.SerializeMember<double>(serialized, "missionskipts", model.LastMissionSkipTimestamp);
            base.SerializeMember<System.Collections.Generic.List<global::GameEventData>>(serialized, "gevents", model.GameEventList);
            base.SerializeMember<System.Collections.Generic.List<global::TutorialData>>(serialized, "tutorials", model.TutorialList);
            // A single nested object rather than a list, stored as one value under its own key.
            base.SerializeMember<global::FeverModeData>(serialized, "fevermode", model.FeverModeData);
            base.SerializeMember<System.Collections.Generic.List<global::BoothData>>(serialized, "booths", model.BoothList);
            base.SerializeMember<System.Collections.Generic.List<global::VipSaveData>>(serialized, "vips", model.ActiveVipList);
            // The three staff lists share an element type but need separate keys, since one
            // dictionary holds only one value per key.
            base.SerializeMember<System.Collections.Generic.List<global::StaffMemberData>>(serialized, "maintenancestaff", model.MaintenanceStaffMemberList);
            base.SerializeMember<System.Collections.Generic.List<global::StaffMemberData>>(serialized, "promostaff", model.PromoStaffMemberList);
            base.SerializeMember<System.Collections.Generic.List<global::StaffMemberData>>(serialized, "securitystaff", model.SecurityStaffMemberList);
            base.SerializeMember<System.Collections.Generic.List<global::TweetData>>(serialized, "tweets", model.TweetList);
            base.SerializeMember<System.Collections.Generic.List<global::SuperfanData>>(serialized, "superfans", model.SuperfanList);
            base.SerializeMember<System.Collections.Generic.List<global::StaffTaskData>>(serialized, "tasks", model.TaskEventList);
            base.SerializeMember<System.Collections.Generic.List<global::com.garrarel.conman.doober.DooberSaveData>>(serialized, "doobers", model.DooberList);
            base.SerializeMember<System.Collections.Generic.List<global::AbstractNotificationData>>(serialized, "notification", model.NotificationDataList);
            base.SerializeMember<System.Collections.Generic.List<global::EventNPCData>>(serialized, "npc", model.NpcList);
            base.SerializeMember<System.Collections.Generic.List<global::CollectibleTaskData>>(serialized, "collectibletask", model.CollectibleTaskList);
            // The ParaCon pair follows the same pattern as "lvl" and "lvlp": a byte level with a
            // float progress value.
            base.SerializeMember<byte>(serialized, "plvl", model.ParaConLevel);
            base.SerializeMember<float>(serialized, "plvlp", model.ParaConLevelProgression);
            return result;
        }

        /// <summary>
        /// Fills the fields of the instance passed by ref, which CreateInstance normally provides.
        /// Each call looks up its key in data and writes the value through out directly into the
        /// field, so every target must be a field, not a property.
        /// </summary>
        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref global::GenericSaveState model) {
            fsResult result = fsResult.Success;


            // Each line must match its counterpart in DoSerialize in both key and type. For
            // example, "nextuid" is read as int into NextUniqueId, just as it was written.
            base.DeserializeMember<int>(data, "nextuid", out model.NextUniqueId);
            base.DeserializeMember<int>(data, "saves", out model.TotalSavesCount);
            base.DeserializeMember<float>(data, "playtime", out model.TotalPlayTime);
            base.DeserializeMember<double>(data, "savetime", out model.LastSaveTimestamp);
            base.DeserializeMember<double>(data, "starttime", out model.StartTimestamp);
            // Read as byte to match how "lvl" is written.
            base.DeserializeMember<byte>(data, "lvl", out model.UserLevel);
            base.DeserializeMember<float>(data, "lvlp", out model.LevelProgression);
            base.DeserializeMember<int>(data, "scur", out model.SoftCurrency);
            base.DeserializeMember<int>(data, "hcur", out model.HardCurrency);
            base.DeserializeMember<System.Collections.Generic.List<global::ConBagSaveData>>(data, "conbags", out model.UnopenedConBagList);
            base.DeserializeMember<System.Collections.Generic.List<global::InventoryItemData>>(data, "inventory", out model.InventoryItemList);
            base.DeserializeMember<System.Collections.Generic.List<global::RewardData>>(data, "cbagrewards", out model.ConBagRewards);
            base.DeserializeMember<double>(data, "dailyts", out model.LastDailyRewardTimestamp);
            base.DeserializeMember<byte>(data, "dailyviews", out model.ContinuousDaysPlayed);
            base.DeserializeMember<double>(data, "offerendts", out model.SpecialOfferEndTimestamp);
            base.DeserializeMember<byte>(data, "offertype", out model.SpecialOfferType);
            base.DeserializeMember<int>(data, "lsloffer", out model.LoginsSinceLastOffer);
            base.DeserializeMember<double>(data, "lootStoreEndTs", out model.LootStoreEndTimestamp);
            // LootStoreItemInfo is a type nested inside GenericSaveState, so it is named through
            // the outer class in both methods.
            base.DeserializeMember<System.Collections.Generic.List<global::GenericSaveState.LootStoreItemInfo>>(data, "lootStoreItems", out model.LootStoreItems);
            base.DeserializeMember<long>(data, "visitors", out model.TotalVisitors);
            base.DeserializeMember<float>(data, "hype", out model.HypeNormalized);
            base.DeserializeMember<int>(data, "convseed", out model.ConventionSeed);
            base.DeserializeMember<int>(data, "floorexp", out model.FloorExpansions);
            base.DeserializeMember<int>(data, "attendees", out model.ActiveAttendees);
            base.DeserializeMember<System.Collections.Generic.List<global::MissionData>>(data, "missions", out model.MissionList);
            base.DeserializeMember<double>(data, "missionskipts", out model.LastMissionSkipTimestamp);
            base.DeserializeMember<System.Collections.Generic.List<global::GameEventData>>(data, "gevents", out model.GameEventList);
            base.DeserializeMember<System.Collections.Generic.List<global::TutorialData>>(data, "tutorials", out model.TutorialList);
            base.DeserializeMember<global::FeverModeData>(data, "fevermode", out model.FeverModeData);
            base.DeserializeMember<System.Collections.Generic.List<global::BoothData>>(data, "booths", out model.BoothList);
            base.DeserializeMember<System.Collections.Generic.List<global::VipSaveData>>(data, "vips", out model.ActiveVipList);
            base.DeserializeMember<System.Collections.Generic.List<global::StaffMemberData>>(data, "maintenancestaff", out model.MaintenanceStaffMemberList);
            base.DeserializeMember<System.Collections.Generic.List<global::StaffMemberData>>(data, "promostaff", out model.PromoStaffMemberList);
            base.DeserializeMember<System.Collections.Generic.List<global::StaffMemberData>>(data, "securitystaff", out model.SecurityStaffMemberList);
            base.DeserializeMember<System.Collections.Generic.List<global::TweetData>>(data, "tweets", out model.TweetList);
            base.DeserializeMember<System.Collections.Generic.List<global::SuperfanData>>(data, "superfans", out model.SuperfanList);
            base.DeserializeMember<System.Collections.Generic.List<global::StaffTaskData>>(data, "tasks", out model.TaskEventList);
            base.DeserializeMember<System.Collections.Generic.List<global::com.garrarel.conman.doober.DooberSaveData>>(data, "doobers", out model.DooberList);
            base.DeserializeMember<System.Collections.Generic.List<global::AbstractNotificationData>>(data, "notification", out model.NotificationDataList);
            base.DeserializeMember<System.Collections.Generic.List<global::EventNPCData>>(data, "npc", out model.NpcList);
            base.DeserializeMember<System.Collections.Generic.List<global::CollectibleTaskData>>(data, "collectibletask", out model.CollectibleTaskList);
            // Adding a member means adding an entry both here and in DoSerialize, with the same
            // key and type.
            base.DeserializeMember<byte>(data, "plvl", out model.ParaConLevel);
            base.DeserializeMember<float>(data, "plvlp", out model.ParaConLevelProgression);
            return result;
        }

        /// <summary>
        /// Ignores both the incoming data and the storage type and returns a default instance. The
        /// field values come only from DoDeserialize, which runs afterwards.
        /// </summary>
        public override object CreateInstance(fsData data, System.Type storageType) {
            return new global::GenericSaveState();
        }
    }
}
