/*
 * Serializable template of fever-mode settings (duration, cooldown, a cooldown-when-finished flag,
 * drop interval, minimum and maximum drops, radius, end tweet id and loot tables), plus
 * buffFiveTweetIdList and buffSevenConBagId. ToString prints every field for logging; the list
 * fields show as the List type name.
 */
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.buff.configuration
{
    [System.Serializable]
    public class BuffConfiguration : Template
    {
        public int feverModeDuration;
        public int feverModeCooldown;
        public bool feverModeCooldownWhenFinished;
        public float feverModeDropInterval;
        /// <summary>
        /// The minimum and maximum drop counts are separate ints; nothing in this class requires
        /// the minimum to be at most the maximum.
        /// </summary>
        public int feverModeMinimumDrops;
        public int feverModeMaximumDrops;
        public float feverModeRadius;
        public int feverModeEndTweetId;
        public List<int> buffFiveTweetIdList;
        public int buffSevenConBagId;
        public List<int> feverModeLootTables;

        public override string ToString()
        {
            return
                "[BuffConfiguration" +
                " feverModeDuration=\"" + this.feverModeDuration + "\"" +
                ", feverModeCooldown=\"" + this.feverModeCooldown + "\"" +
                ", feverModeCooldownWhenFinished=\"" + this.feverModeCooldownWhenFinished + "\"" +
                ", feverModeDropInterval=\"" + this.feverModeDropInterval + "\"" +
                ", feverModeMinimumDrops=\"" + this.feverModeMinimumDrops + "\"" +
                ", feverModeMaximumDrops=\"" + this.feverModeMaximumDrops + "\"" +
                ", feverModeRadius=\"" + this.feverModeRadius + "\"" +
                ", feverModeEndTweetId=\"" + this.feverModeEndTweetId + "\"" +
                ", buffFiveTweetIdList=\"" + this.buffFiveTweetIdList + "\"" +
                ", buffSevenConBagId=\"" + this.buffSevenConBagId + "\"" +
                ", feverModeLootTables=\"" + this.feverModeLootTables + "\"" +
                "]";
        }
    }
}
