/*
 * Describes one help page: an enabled flag defaulting to true, an order value, title and
 * description localization ids, and an image name.
 */
using System;
using allalor.localization.driver.messaging;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.tutorial.help
{
    [Serializable]
    public class HelpPage : Template
    {
        public bool enabled = true;
        
        /// <summary>
        /// Defaults to 0 for pages made by the constructor. This class does no sorting by it.
        /// </summary>
        public int order;
        
        public LocalizationId titleLocalizationId;
        
        public LocalizationId descriptionLocalizationId;
        
        public string image;
        
        public HelpPage()
        {
        
        }
    
        public override string ToString()
        {
            return "[HelpPage " 
                    + "order=\"" + order + "\", "
                    + "enabled=\"" + enabled + "\", "
                    + "titleLocalizationId=\"" + titleLocalizationId + "\", "
                    + "descriptionLocalizationId=\"" + descriptionLocalizationId + "\", "
                    + "image=\"" + image + "\"]";
        }
    }
}
