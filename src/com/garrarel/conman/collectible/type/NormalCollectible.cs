/*
 * Serializable AbstractCollectible subtype that adds nothing. Its ToString prints just the type
 * tag and no inherited fields.
 */
using System;

namespace com.garrarel.conman.collectible.type
{
    [Serializable]
    public class NormalCollectible : AbstractCollectible
    {
        //-----------------------------------
        //	Public Methods

        public override String ToString()
        {
            return "[NormalCollectible ]";
        }
    }
}
