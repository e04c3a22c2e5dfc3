/*
 * Describes one weighted mission choice inside a group as serializable data: an on/off flag, level
 * bounds and a standalone switch.
 */
using System;

namespace com.garrarel.conman.mission.group
{
    [System.Serializable]
    public class MissionProbability
    {
        /// <summary>
        /// With these defaults a new entry is enabled, with weight 1.0 and level requirement 1,
        /// while maximumLevel stays 0.
        /// </summary>
        public bool enabled = true;
        
        public int missionReferenceId;

        public double weight = 1.0;
        
        public int levelRequirement = 1;

        public int maximumLevel;

        public bool disableForStandalone;

        public MissionProbability()
        {
        
        }

        public override string ToString()
        {
            return "[MissionProbability "
                    + "enabled=\"" + enabled + "\", "
                    + "missionReferenceId=\"" + missionReferenceId + "\", "
                    + "weight=\"" + weight + "\", "
                    + "levelRequirement=\"" + levelRequirement + "\", "
                    + "maximumLevel=\"" + maximumLevel + "\"]";
        }
    }
}
