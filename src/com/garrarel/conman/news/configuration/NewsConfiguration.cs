/*
 * Configures the what's-new popup as serializable Template data: an enable flag, a title
 * localization id, an image path, a default image and the list of WhatsNewEntry items. Nothing in
 * this class loads images or checks dates.
 */
using System.Collections.Generic;
using allalor.localization.driver;
using allalor.localization.driver.messaging;
using com.garrarel.conman.news.whatsnew;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.news.configuration
{
    [System.Serializable]
    public class NewsConfiguration : Template
    {
        public bool whatsNewPopupEnabled;

        public LocalizationId whatsNewTitleLocalizationId;

        public string whatsNewImagesPath;

        public string whatsNewDefaultImage;
        
        public List<WhatsNewEntry> whatsNewEntries;
    
        public NewsConfiguration()
        {
        
        }
    
        public override string ToString()
        {
            // Null strings print as empty quotes. whatsNewEntries prints the list's type name
            // instead of its entries.
            return "[NewsConfiguration "
                    + "whatsNewPopupEnabled=\"" + whatsNewPopupEnabled + "\", "
                    + "whatsNewTitleLocalizationId=\"" + whatsNewTitleLocalizationId + "\", "
                    + "whatsNewImagesPath=\"" + whatsNewImagesPath + "\", "
                    + "whatsNewDefaultImage=\"" + whatsNewDefaultImage + "\", "
                    + "whatsNewEntries=\"" + whatsNewEntries + "\"]";
        }
    }
}
