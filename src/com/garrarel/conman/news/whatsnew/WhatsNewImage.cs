/*
 * Describes one image for a what's-new entry: its image name, a flag marking it as localized and a
 * message localization id. ToString prints all three for logging.
 */
using allalor.localization.driver.messaging;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.news.whatsnew
{
    [System.Serializable]
    public class WhatsNewImage : Template
    {
        public bool localized;
        
        public string image;

        public LocalizationId messageLocalizationId;

        public WhatsNewImage()
        {
        
        }
        
        public override string ToString()
        {
            return "[WhatsNewImage "
                    + "localized=\"" + localized + "\", "
                    + "image=\"" + image + "\", "
                    + "messageLocalizationId=\"" + messageLocalizationId + "\"]";
        }
    }
}
