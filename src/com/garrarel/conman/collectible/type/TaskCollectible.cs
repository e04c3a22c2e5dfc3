/*
 * Serializable AbstractCollectible subtype with no fields of its own. Its ToString prints only the
 * type tag.
 */
using System;

namespace com.garrarel.conman.collectible.type 
{
    [Serializable]
    public class TaskCollectible : AbstractCollectible
    {
        //-----------------------------------
        //	Public Methods

        public override String ToString()
        {
            return "[TaskCollectible ]";
        }
    }
}
