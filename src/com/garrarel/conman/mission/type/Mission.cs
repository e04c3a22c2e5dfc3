/*
 * Holds one mission's settings as public fields on a serializable Template subtype, and renders
 * most of them as a bracketed name="value" string.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.mission.type
{
    [Serializable]
    public class Mission : Template
    {
        public int referenceId;

        /// <summary>
        /// Starts true, so a mission built with the parameterless constructor is enabled unless set
        /// otherwise; every other field starts at its type's default.
        /// </summary>
        public bool enabled = true;

        public bool jerryQuest;
        
        public LocalizationId titleLocalizationId;

        public string objectiveFormula;
        
        public int lootTableId;
        
        /// <summary>
        /// Null until assigned, since the constructor creates neither list.
        /// </summary>
        public List<int> startupDialogIdList;
        
        public List<int> claimRewardDialogIdList;
        
        /// <summary>
        /// Kept as a string, unlike the integer ids on the other fields.
        /// </summary>
        public string specializationId;

        public int unlockLevel;

        public bool disableForStandalone;

        public Mission()
        {
        
        }
        
        /// <summary>
        /// Concatenation turns a null field into an empty string, and each List&lt;int&gt; appears
        /// as its type name rather than its elements.
        /// </summary>
        public override string ToString()
        {
            // unlockLevel and disableForStandalone are left out of this output.
            return "[Mission "
                    + "referenceId=\"" + referenceId + "\", "
                    + "enabled=\"" + enabled + "\", "
                    + "jerryQuest=\"" + jerryQuest + "\", "
                    + "titleLocalizationId=\"" + titleLocalizationId + "\", "
                    + "objectiveFormula=\"" + objectiveFormula + "\", "
                    + "lootTableId=\"" + lootTableId + "\", "
                    + "startupDialogIdList=\"" + startupDialogIdList + "\", "
                    + "claimRewardDialogIdList=\"" + claimRewardDialogIdList + "\", "
                    + "specializationId=\"" + specializationId + "\"]";
        }
    }
}
