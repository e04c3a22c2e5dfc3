/*
 * Pairs a save state name with its JSON text as serializable data.
 */
namespace com.garrarel.conman.save.util
{
    [System.Serializable]
    public class SaveStateExport
    {
        public string saveStateName;
        
        /// <summary>
        /// Kept as a raw string; nothing in this class parses or validates the JSON.
        /// </summary>
        public string saveStateJson;
        
        public SaveStateExport()
        {
        
        }
    
        public override string ToString()
        {
            return "[SaveStateExport " 
                    + "saveStateName=\"" + saveStateName + "\", "
                    + "saveStateJson=\"" + saveStateJson + "\"]";
        }
    }
}
