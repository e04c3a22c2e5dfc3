/*
 * Holds two tutorial settings as serializable Template data: an enabled flag and an integer
 * alienDamageToBooths. ToString prints both.
 */
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.tutorial.configuration
{
    [System.Serializable]
    public class TutorialConfiguration : Template
    {
        public bool enabled;
        
        public int alienDamageToBooths;
        
        public TutorialConfiguration()
        {
        
        }
    
        public override string ToString()
        {
            return "[TutorialConfiguration " 
                    + "enabled=\"" + enabled + "\", "
                    + "alienDamageToBooths=\"" + alienDamageToBooths + "\"]";
        }
    }
}
