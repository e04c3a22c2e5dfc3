/*
 * Describes one superfan rank as plain serializable data: the character and skin it uses, the
 * tokens needed to reach it, its picture-card production figures and its combat statistics. No
 * method computes anything from these values. ToString prints every field in declaration order for
 * logging.
 */
namespace com.garrarel.conman.inventory.superfan.type.rank
{
    [System.Serializable]
    public class SuperfanRank
    {
        public int rankIndex;
        public int characterId;
        public string skin;
        
        public int requiredTokens;
        
        // Picture-card production
        public int picturesMaximum;
        public int rewardTweetsValue;

        /// <summary>
        /// The only production value stored as a double; the other production fields are ints.
        /// </summary>
        public double offlinePictureInterval;
        public int experiencePerPictureFormula;

        // Combat
        public int maximumHealth;
        public int strength;
        public double speed;
        public int blockDamageMitigation;
        
        public SuperfanRank()
        {
        
        }
    
        /// <summary>
        /// Each value is wrapped in quotes. A null skin prints as an empty pair of quotes, because
        /// string concatenation treats null as empty.
        /// </summary>
        public override string ToString()
        {
            return "[SuperfanRank " 
                    + "rankIndex=\"" + rankIndex + "\", "
                    + "characterId=\"" + characterId + "\", "
                    + "skin=\"" + skin + "\", "
                    + "requiredTokens=\"" + requiredTokens + "\", "
                    + "picturesMaximum=\"" + picturesMaximum + "\", "
                    + "rewardTweetsValue=\"" + rewardTweetsValue + "\", "
                    + "offlinePictureInterval=\"" + offlinePictureInterval + "\", "
                    + "experiencePerPictureFormula=\"" + experiencePerPictureFormula + "\", "
                    + "maximumHealth=\"" + maximumHealth + "\", "
                    + "strength=\"" + strength + "\", "
                    + "speed=\"" + speed + "\", "
                    + "blockDamageMitigation=\"" + blockDamageMitigation + "\"]";
        }
    }
}
