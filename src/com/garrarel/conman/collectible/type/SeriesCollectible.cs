/*
 * Serializable AbstractCollectible subtype that adds a series reference id, the only field its
 * ToString prints.
 */
using System;

namespace com.garrarel.conman.collectible.type 
{
    [Serializable]
    public class SeriesCollectible : AbstractCollectible
    {
        public int seriesReferenceId;

        //-----------------------------------
        //	Public Methods

        public override String ToString()
        {
            return "[SeriesCollectible seriesReferenceId=\"" + seriesReferenceId + "\"]";
        }
    }
}
