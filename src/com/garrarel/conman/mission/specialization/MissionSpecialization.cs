/*
 * Serves as the serializable Template base that DropRateMission extends. It adds no fields, and
 * ToString returns fixed text.
 */
using BelmeZa;
using System;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.mission.specialization
{
    [Serializable]
    public class MissionSpecialization : Template
    {
        public MissionSpecialization()
        {
        
        }

        public override string ToString()
        {
            return "[MissionSpecialization ]";
        }
    }
}
