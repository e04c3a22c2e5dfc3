using System;
using allalor.common.typeregistry;

namespace allalor.localization.driver.messaging
{
    /// <summary>
    /// Names one string by section and string GUID; the driver's GetString splits it into these two
    /// fields for the lookup.
    /// </summary>
    [Serializable, RemoteClass(alias = "com.garrarel.snowstorm.localization.messaging.LocalizationId")]
    public class LocalizationId
    {
        public string sectionName;
        public string stringGuid;

        public LocalizationId()
        {
            // Required for deserialization.
        }
    }
}
