/*
 * Holds the driver's settings; Default is one shared instance with public writable fields, so
 * changing it changes what every holder of Default sees.
 */
namespace allalor.localization.driver.configuration
{
    public class LocalizationDriverConfiguration
    {
        protected LocalizationDriverConfiguration()
        {
            // Intentionally left empty
        }

        public readonly static LocalizationDriverConfiguration Default = new LocalizationDriverConfiguration();

        public bool SingleFileMode = false;

        public string BaseResourcePath = "Localization";
    }
}
