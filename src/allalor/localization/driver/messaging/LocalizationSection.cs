using System;
using System.Collections.Generic;
using allalor.common.typeregistry;

namespace allalor.localization.driver.messaging
{
    /// <summary>
    /// Carries one section's data as deserialized from a localization file; the driver wraps it in
    /// a StringSection and keys it by sectionName, so a later section with that name replaces it.
    /// </summary>
    [RemoteClass(alias = "com.garrarel.snowstorm.core.resource.amf.LocalizationSection")]
    public class LocalizationSection
    {
        public string sectionName;
        public string cultureCode;
        public List<int> sortedByUTF;
        public List<long> resourceIdSortedByUTF;
        public List<List<int>> sortedByGuid;
        public List<List<long>> sortedByResourceId;
        public Byte[] guids;
        public Byte[] strings;
        public LocalizationSection()
        {
            // Required for deserialization.
        }
    }
}
