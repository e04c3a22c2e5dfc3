/*
 * Describes one what's-new item: an enabled flag, a reference identifier, start and end dates, and
 * its list of WhatsNewImage records.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.news.whatsnew
{
    [Serializable]
    public class WhatsNewEntry : Template
    {
        public bool enabled;
        
        public int referenceIdentifier;

        /// <summary>
        /// Both dates are kept as raw strings. No parsing or range check happens in this class.
        /// </summary>
        public string startDate;

        public string endDate;

        public List<WhatsNewImage> images;

        public WhatsNewEntry()
        {
        
        }
        
        public override string ToString()
        {
            return "[WhatsNewEntry "
                    + "enabled=\"" + enabled + "\", "
                    + "referenceIdentifier=\"" + referenceIdentifier + "\", "
                    + "startDate=\"" + startDate + "\", "
                    + "endDate=\"" + endDate + "\", "
                    + "images=\"" + images + "\"]";
        }
    }
}
