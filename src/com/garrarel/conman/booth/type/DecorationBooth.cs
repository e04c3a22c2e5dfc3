/*
 * Booth template adding a list of buff ids and a float buff radius; its ToString prints only these
 * two fields.
 */
using System.Collections.Generic;

namespace com.garrarel.conman.booth.type
{
	[System.Serializable]
	public class DecorationBooth : AbstractBooth
	{
        public List<int> buffs;
        public float buffRadius;

        public override string ToString()
        {
            return
                "[DecorationBooth" +
                " buffs=\"" + this.buffs + "\"" +
                ", buffRadius=\"" + this.buffRadius + "\"" +
                "]";
        }
    }
}
