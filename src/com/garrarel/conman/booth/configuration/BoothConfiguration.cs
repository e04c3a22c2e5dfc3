/*
 * Serializable template holding a list of decoration booth probability entries, each with an
 * enabled flag, a booth reference id and a weight; ToString prints them for logging.
 */
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.booth.configuration
{
    [System.Serializable]
    public class BoothConfiguration : Template
    {
        public List<DecorationBoothProbability> decorationBoothProbabilities;

        public override string ToString()
        {
            return
                "[BoothConfiguration" +
                " decorationBoothProbabilities=\"" + this.decorationBoothProbabilities + "\"" +
                "]";
        }
    }

    [System.Serializable]
    public class DecorationBoothProbability
    {
        /// <summary>
        /// A newly constructed entry is enabled and has weight 1.
        /// </summary>
        public bool enabled = true;
        public int referenceIdentifier;
        public double weight = 1;

        public override string ToString()
        {
            return
                "[DecorationBoothProbability" +
                " enabled=\"" + enabled + "\"" +
                ", referenceIdentifier=\"" + referenceIdentifier + "\"" +
                ", weight=\"" + weight + "\"" +
                "]";
        }
    }
}
