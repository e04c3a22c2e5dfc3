/*
 * Booth template with no fields of its own; its ToString prints only the bracketed type name.
 */
using com.garrarel.conman.reward.type;

namespace com.garrarel.conman.booth.type
{
	[System.Serializable]
	public class RegularBooth : AbstractBooth
	{
        public override string ToString()
        {
            return
                "[RegularBooth " +
                "]";
        }
    }
}
