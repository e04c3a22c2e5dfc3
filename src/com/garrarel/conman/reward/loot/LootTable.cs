/*
 * Binds a reference id to a list of RewardProbability entries as serializable Template data.
 */
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.reward.loot
{
    [System.Serializable]
    public class LootTable : Template
    {
        public int referenceId;
        
        public List<RewardProbability> rewardList;

        public LootTable()
        {
        
        }
    
        public override string ToString()
        {
            // rewardList prints as the list's type name, not as its entries.
            return "[LootTable " 
                    + "referenceId=\"" + referenceId + "\", "
                    + "rewardList=\"" + rewardList + "\"]";
        }
    }
}
