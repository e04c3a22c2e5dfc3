/*
 * Serializable template of ad settings: an enable flag, the required level, a character reference,
 * a daily reward cap, cooldown and alert durations, a banner localization id and reward loot table
 * ids. ToString formats the fields as name="value" pairs for logging.
 */
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.ad.configuration
{
    [System.Serializable]
    public class AdConfiguration : Template
    {
        public bool enabled;
        public int requiredLevel;
        public int characterReferenceId;
        public int dailyAdRewardsCap;
        public int adCooldown;
        public int alertDuration;
        public allalor.localization.driver.messaging.LocalizationId adAvailabilityBanner;
        /// <summary>
        /// ToString appends this list through List's own ToString, which prints the type name, not
        /// the ids.
        /// </summary>
        public System.Collections.Generic.List<int> rewardsLootTables;

        public int PlatformID;

        public override string ToString()
        {
            return
                "[AdConfiguration" +
                " enabled=\"" + enabled + "\"" +
                ", requiredLevel=\"" + requiredLevel + "\"" +
                ", characterReferenceId=\"" + characterReferenceId + "\"" +
                ", dailyAdRewardsCap=\"" + dailyAdRewardsCap + "\"" +
                ", adCooldown=\"" + adCooldown + "\"" +
                ", alertDuration=\"" + alertDuration + "\"" +
                ", adAvailabilityBanner=\"" + adAvailabilityBanner + "\"" +
                ", rewardsLootTables=\"" + rewardsLootTables + "\"" +
                "]";
        }
    }
}
