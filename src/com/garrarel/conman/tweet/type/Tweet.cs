/*
 * Describes one tweet as serializable Template data. It holds a reference id, an enabled flag and
 * a message localization id. It also holds integer codes for its type, click action and click
 * parameter, a float hype value, persistant and exclusive flags, and a sound effect name.
 */
using System;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.tweet.type
{
    [Serializable]
    public class Tweet : Template
    {
        public int referenceId;
        
        public bool enabled = true;

        public LocalizationId messageLocalizationId;

        public int tweetType;
        
        /// <summary>
        /// Together with clickParameter, a plain int code; no mapping of these codes exists in this
        /// class.
        /// </summary>
        public int clickAction;

        public int clickParameter;

        /// <summary>
        /// The only float field. ToString prints it through string concatenation, which uses the
        /// current culture's number format.
        /// </summary>
        public float hypeValue;
        
        public bool persistant;
        
        public bool exclusive;
        
        public string sfx;

        public Tweet()
        {
        
        }

        public override string ToString()
        {
            return "[Tweet " 
                    + "referenceId=\"" + referenceId + "\", "
                    + "enabled=\"" + enabled + "\", "
                    + "messageLocalizationId=\"" + messageLocalizationId + "\", "
                    + "tweetType=\"" + tweetType + "\", "
                    + "clickAction=\"" + clickAction + "\", "
                    + "clickParameter=\"" + clickParameter + "\", "
                    + "hypeValue=\"" + hypeValue + "\", "
                    + "persistant=\"" + persistant + "\", "
                    + "exclusive=\"" + exclusive + "\", "
                    + "sfx=\"" + sfx + "\"]";
        }
    }
}
