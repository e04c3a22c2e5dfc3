/*
 * Loads a localization file synchronously from Unity resources at the path BuildPath gives, passes
 * each deserialized section to the callback, and reports success or failure before returning.
 */
using System;
using allalor.common.log;
using allalor.localization.driver.messaging;
using Snowstorm.IglooUtils.Resources;

namespace allalor.localization.driver.loaders
{
    public class UnityResourcesLocalizationLoader : LocalizationLoader
    {
        public UnityResourcesLocalizationLoader()
        {
            // Intentionally left empty.
        }

        protected override void Load(LocalizationDriver driver, string sectionOrFileName, Action<LocalizationSection> onSectionLoaded, Action<bool> onLoadComplete)
        {
            var pathForLanguageAndSection = BuildPath(driver, sectionOrFileName);

            var loadSucceeded = false;
            // Exceptions from loading, deserializing or the section callback are logged, not
            // rethrown; sections delivered before the exception stay added, yet the load still
            // reports false.
            try
            {
                var strings = IglooResourceLoadingWrapper.Load<UnityEngine.TextAsset>(pathForLanguageAndSection);
                if (strings == null)
                {
                    Log.Error("File not found at path '{0}'.", pathForLanguageAndSection);
                }
                else
                {
                    foreach (var section in DeserializeLocalizationFile(strings.bytes))
                        onSectionLoaded(section);

                    loadSucceeded = true;
                }
            }
            catch (Exception e)
            {
                Log.Error("Caught exception when loading localization section '{0}' with path '{1}' : \n\t{2}",
                        sectionOrFileName,
                        pathForLanguageAndSection,
                        e);
            }
            finally
            {
                // Runs on every path, so the caller's completion callback fires exactly once, with
                // true only after all sections were delivered.
                onLoadComplete(loadSucceeded);
            }
        }
    }
}
