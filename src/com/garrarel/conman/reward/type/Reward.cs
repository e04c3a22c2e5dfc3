/*
 * Describes a reward by type code, quantity formula text and specific id, with defaults 0, "1" and
 * 0. ToString prints all three.
 */
namespace com.garrarel.conman.reward.type
{
    [System.Serializable]
    public class Reward
    {
        public int type = 0;
        
        public string quantityFormula = "1";

        public int specificId = 0;
        
        public Reward()
        {
        
        }
    
        public override string ToString()
        {
            return "[Reward " 
                    + "type=\"" + type + "\", "
                    + "quantityFormula=\"" + quantityFormula + "\", "
                    + "specificId=\"" + specificId + "\"]";
        }
    }
}
