/*
 * Groups MissionProbability entries under a reference id as serializable Template data.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.mission.group
{
    [System.Serializable]
    public class MissionGroup : Template
    {
        public int referenceId;
        
        public List<MissionProbability> missionList;
        
        public MissionGroup()
        {
        
        }

        /// <summary>
        /// List&lt;T&gt; does not override ToString, so missionList prints its type name rather
        /// than its entries.
        /// </summary>
        public override string ToString()
        {
            return "[MissionGroup "
                    + "referenceId=\"" + referenceId + "\", "
                    + "missionList=\"" + missionList + "\"]";
        }
    }
}
