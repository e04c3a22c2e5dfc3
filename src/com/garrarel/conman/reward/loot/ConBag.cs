/*
 * Describes a con bag as serializable Template data: a reference id, a type code defaulting to 0
 * and a list of integer loot table ids.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.reward.loot
{
    [Serializable]
    public class ConBag : Template
    {
        public int referenceId;

        public int type = 0;
        
        public List<int> lootTableIdList;

        public ConBag()
        {
        
        }
    
        public override string ToString()
        {
            // The id list prints as its type name, not as its values.
            return "[ConBag " 
                    + "referenceId=\"" + referenceId + "\", "
                    + "type=\"" +type + "\", "
                    + "lootTableIdList=\"" + lootTableIdList + "\"]";
        }
    }
}
