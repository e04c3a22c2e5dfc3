/*
 * Holds save settings as serializable Template data: a save count, a save interval, concurrent
 * backups, saves between backups and a list of named save-state exports.
 */
using System.Collections.Generic;
using com.garrarel.conman.save.util;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.save.configuration
{
    [System.Serializable]
    public class SaveConfiguration : Template
    {
        /// <summary>
        /// Instances made by the constructor start at 3, 5, 3 and 100 for the four counters. No
        /// unit for the interval is set here.
        /// </summary>
        public int savesCount = 3;
        
        public int saveInterval = 5;
        
        public int concurrentBackups = 3;
        
        public int savesBeforeBackup = 100;
        
        public List<SaveStateExport> saveStateExportList;
        
        public SaveConfiguration()
        {
        
        }
    
        public override string ToString()
        {
            return "[SaveConfiguration " 
                    + "savesCount=\"" + savesCount + "\", "
                    + "saveInterval=\"" + saveInterval + "\", "
                    + "concurrentBackups=\"" + concurrentBackups + "\", "
                    + "savesBeforeBackup=\"" + savesBeforeBackup + "\", "
                    + "saveStateExportList=\"" + saveStateExportList + "\"]";
        }
    }
}
