/*
 * Base for loaders that fetch a section or file for the driver's current language, inflate and
 * deserialize it, and return its sections. StartLoad passes the driver's AddSection as the
 * per-section callback, so a subclass implements Load and must call onLoadComplete once, which the
 * driver's language change counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using allalor.localization.driver.messaging;

namespace allalor.localization.driver.loaders
{
    public abstract class LocalizationLoader
    {
        protected LocalizationLoader()
        {
            // Intentionally left empty.
        }

        internal void StartLoad(LocalizationDriver driver, string sectionOrFileName, Action<bool> onLoadComplete)
        {
            Load(driver, sectionOrFileName, driver.AddSection, onLoadComplete);
        }

        protected abstract void Load(LocalizationDriver driver, string sectionOrFileName, Action<LocalizationSection> onSectionLoaded, Action<bool> onLoadComplete);

        protected virtual string BuildPath(LocalizationDriver loadingDriver, string sectionOrFileName)
        {
            // Example: base path "Localization", language "en" and name "menu" give
            // "Localization/en/menu", while an empty base path gives "en/menu".
            var renderLanguage = loadingDriver.Language;
            var baseResourcePath = loadingDriver.Config.BaseResourcePath;

            if (string.IsNullOrEmpty(baseResourcePath))
                return String.Format("{0}/{1}", renderLanguage, sectionOrFileName);
            else
                return String.Format("{0}/{1}/{2}", baseResourcePath, renderLanguage, sectionOrFileName);
        }

        protected virtual IEnumerable<LocalizationSection> DeserializeLocalizationFile(byte[] fileContent)
        {
            byte[] uncompressed;
            using (var zlib = new System.IO.Compression.ZLibStream(new System.IO.MemoryStream(fileContent), System.IO.Compression.CompressionMode.Decompress))
            using (var buffer = new System.IO.MemoryStream()) { zlib.CopyTo(buffer); uncompressed = buffer.ToArray(); }

            var deserialized = Snowstorm.Serialization.Amf.AmfUtils.Deserialize(uncompressed);

            // The AMF result is either a list of sections or one section; Cast is lazy, so a wrong
            // element type throws only when the caller enumerates.
            var listOfSections = deserialized as List<object>;
            if (listOfSections != null)
                return listOfSections.Cast<LocalizationSection>();
            else
                return new LocalizationSection[] { deserialized as LocalizationSection };
        }
    }
}
