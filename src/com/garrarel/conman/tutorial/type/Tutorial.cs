/*
 * Describes one tutorial as serializable Template data: a reference number, an enabled flag, a
 * level, and flags named automaticLaunch and retroactive.
 */
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.tutorial.type
{
    [System.Serializable]
    public class Tutorial : Template
    {
        public int reference;
        
        /// <summary>
        /// Has no initializer, unlike the enabled fields of several other records here, so it
        /// starts false.
        /// </summary>
        public bool enabled;
        
        public int level;
        
        public bool automaticLaunch;
        
        public bool retroactive;
        
        public Tutorial()
        {
        
        }
    
        public override string ToString()
        {
            return "[Tutorial " 
                    + "reference=\"" + reference + "\", "
                    + "enabled=\"" + enabled + "\", "
                    + "level=\"" + level + "\", "
                    + "automaticLaunch=\"" + automaticLaunch + "\", "
                    + "retroactive=\"" + retroactive + "\"]";
        }
    }
}
