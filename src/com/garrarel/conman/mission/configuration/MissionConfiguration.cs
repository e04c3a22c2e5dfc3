/*
 * Holds mission settings as serializable Template data: how many missions may run at once, minutes
 * to the next skip, a level requirement and a group reference id.
 */
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.mission.configuration
{
    [System.Serializable]
    public class MissionConfiguration : Template
    {
        /// <summary>
        /// Starts at 3 when the constructor creates an instance; serialized data that carries the
        /// field replaces it.
        /// </summary>
        public int concurrentMissions = 3;
        
        public int minutesToNextSkip;
        
        public int levelRequirement;
        
        public int activeGroupReferenceId;             
        
        public MissionConfiguration()
        {
        
        }
    
        public override string ToString()
        {
            return "[MissionConfiguration " 
                    + "concurrentMissions=\"" + concurrentMissions + "\", "
                    + "minutesToNextSkip=\"" + minutesToNextSkip + "\", "
                    + "levelRequirement=\"" + levelRequirement + "\", "
                    + "activeGroupReferenceId=\"" + activeGroupReferenceId + "\"]";
        }
    }
}
