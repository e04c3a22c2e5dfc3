/*
 * Booth template adding concurrent and line capacities, seconds spent per visit, an overflow flag
 * that defaults to true, an overflow game event string and tweet ids. ToString prints only these
 * fields, not the inherited ones.
 */
using System.Collections.Generic;

namespace com.garrarel.conman.booth.type
{
    [System.Serializable]
    public class ToiletBooth : AbstractBooth
    {
        public int concurrentCapacity;
        public int attendeeLineCapacity;
        public double secondsSpentInToilet;
        public bool canOverflow = true;
        public string overflowGameEvent;
        public List<int> tweetIdList;

        public override string ToString()
        {
            return
                "[ToiletBooth" +
                " concurrentCapacity=\"" + this.concurrentCapacity + "\"" +
                ", attendeeLineCapacity=\"" + this.attendeeLineCapacity + "\"" +
                ", secondsSpentInToilet=\"" + this.secondsSpentInToilet + "\"" +
                ", canOverflow=\"" + this.canOverflow + "\"" +
                ", overflowGameEvent=\"" + this.overflowGameEvent + "\"" +
                ", tweetIdList=\"" + this.tweetIdList + "\"" +
                "]";
        }
	}
}
