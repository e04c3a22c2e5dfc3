/*
 * Booth template adding litter capacity, an emptiable threshold, a critter-spawning flag that
 * defaults to true, a critter game event string, a task reference id and tweet ids. ToString
 * prints only these fields, and tweetIdList shows as the List type name.
 */
using System.Collections.Generic;

namespace com.garrarel.conman.booth.type
{
	[System.Serializable]
	public class GarbageBinBooth : AbstractBooth
	{
        public double litterCapacity;
        public float emptiableThreshold;
        public bool spawnCritters = true;
        public string crittersGameEvent;
        public int taskReferenceId;
        public List<int> tweetIdList;

        public override string ToString()
        {
            return
                "[GarbageBinBooth" +
                  " litterCapacity=\"" + this.litterCapacity + "\"" +
                  ", emptiableThreshold=\"" + this.emptiableThreshold + "\"" +
                  ", spawnCritters=\"" + this.spawnCritters + "\"" +
                  ", crittersGameEvent=\"" + this.crittersGameEvent + "\"" +
                  ", taskReferenceId=\"" + this.taskReferenceId + "\"" +
                  ", tweetIdList=\"" + this.tweetIdList + "\"" +
                "]";
        }
    }
}
