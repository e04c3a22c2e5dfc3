/*
 * Extends MissionSpecialization with a single dropRate value. ToString prints only that value.
 */
using System;

namespace com.garrarel.conman.mission.specialization
{
    [Serializable]
    public class DropRateMission : MissionSpecialization
    {
        public double dropRate;

        public DropRateMission()
        {
            
        }

        public override string ToString()
        {
            return "[DropRateMission dropRate=\"" + dropRate + "\"]";
        }
    }
}
