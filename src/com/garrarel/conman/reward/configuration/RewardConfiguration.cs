/*
 * Holds reward settings as serializable Template data: minutes between rewards, the ordered daily
 * reward list, a first-session flag, a range of con bag taps, hype per bag and a superfan tip
 * dialog value.
 */
using System.Collections.Generic;
using com.garrarel.conman.reward.type;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.reward.configuration
{
    [System.Serializable]
    public class RewardConfiguration : Template
    {
        public int minutesToNextReward;

        public List<Reward> DailyRewards;

        /// <summary>
        /// True for instances made by the constructor.
        /// </summary>
        public bool giveRewardOnFirstSession = true;
        
        public int minimumConBagTaps;
        
        public int maximumConBagTaps;

        public int hypePerConBag;

        public int superfanTipDialog;

        public RewardConfiguration()
        {
        
        }

        /// <summary>
        /// Gives the index of the final daily reward. Seven rewards give 6, an empty list gives -1,
        /// and a null list throws NullReferenceException.
        /// </summary>
        public int LastRewardIndex => DailyRewards.Count - 1;
    
        public override string ToString()
        {
            return "[RewardConfiguration "
                    + "minutesToNextReward=\"" + minutesToNextReward + "\", "
                    + "DailyRewards=\"" + DailyRewards + "\", "
                    + "giveRewardOnFirstSession=\"" + giveRewardOnFirstSession + "\", "
                    + "minimumConBagTaps=\"" + minimumConBagTaps + "\", "
                    + "maximumConBagTaps=\"" + maximumConBagTaps + "\", "
                    + "hypePerConBag=\"" + hypePerConBag + "\"]";
        }
    }
}
