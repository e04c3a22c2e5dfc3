/*
 * Describes one weighted reward choice: an enabled flag, a weight, a type code, a quantity formula
 * and a specific id, each with a default.
 */
namespace com.garrarel.conman.reward.loot
{
    [System.Serializable]
    public class RewardProbability
    {
        public bool enabled = true;
        
        public double weight = 1.0;
        
        public int type = 0;
        
        /// <summary>
        /// The formula is stored as text and is not evaluated in this class. The default "1" is a
        /// literal string.
        /// </summary>
        public string quantityFormula = "1";

        public int specificId = 0;
        
        public RewardProbability()
        {
        
        }
    
        public override string ToString()
        {
            return "[RewardProbability " 
                    + "enabled=\"" + enabled + "\", "
                    + "weight=\"" + weight + "\", "
                    + "type=\"" + type + "\", "
                    + "quantityFormula=\"" + quantityFormula + "\", "
                    + "specificId=\"" + specificId + "\"]";
        }
    }
}
