using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using allalor.common.log;
using allalor.common.patterns;
using allalor.localization.driver.configuration;
using allalor.localization.driver.handlers;
using allalor.localization.driver.loaders;
using allalor.localization.driver.messaging;
using allalor.localization.driver.replacement;

namespace allalor.localization.driver
{
    /// <summary>
    /// Holds the loaded sections keyed by name and answers lookups in the current language.
    /// Replacement tags are applied to every string found, but not to handler fallbacks.
    /// </summary>
    public sealed class LocalizationDriver
        : Singleton<LocalizationDriver>
    {
        public const string DefaultLanguage = "en";

        public delegate void OnLanguageChangeDelegate(string previousLanguage, string newLanguage);
        public delegate void OnLanguageChangeFailedDelegate(string previousLanguage, string newLanguage, string failedSectionOrFileName);
        public delegate void OnSectionLoadedDelegate(LocalizationSection loadedSection);
        public delegate void OnSectionRemovedDelegate(string removedSectionName);

        // Events used to keep track of loaded sections and loading progress.
        public event Action OnLanguageChangeInProgress = () => { };
        public event OnLanguageChangeDelegate OnLanguageChanged = (p, c) => { };
        public event OnLanguageChangeFailedDelegate OnLanguageChangeFailure = (p, n, s) => { };
        public event OnSectionLoadedDelegate OnSectionLoaded = delegate { };
        public event OnSectionRemovedDelegate OnSectionRemoved = delegate { };

        public bool LanguageChangeInProgress { get; private set; }

        public IEnumerable<AbstractReplacementTag> ReplacementTags
        {
            get { return _replacementTags; }
        }

        public LocalizationLoader Loader { get; set; }

        /// <summary>
        /// NOTE: Changing the language may fail if a another language change is already in progress.
        /// </summary>
        public string Language
        {
            get { return _currentLanguage; }

            set
            {
                if (_currentLanguage == value)
                {
                    // Setting the same language only raises OnLanguageChanged without reloading,
                    // so listeners can use it to refresh.
                    OnLanguageChanged(_currentLanguage, _currentLanguage);
                }
                else
                {
                    // This check runs after the equality test, so when the current language is
                    // also null or empty, assigning that same value does not throw.
                    if (string.IsNullOrEmpty(value))
                        throw new ArgumentNullException("value");

                    if (LanguageChangeInProgress)
                        throw new InvalidOperationException("Cannot change the language when another language change is in progress.");

                    OnLanguageChangeInProgress();
                    // The flag stays set until every reload callback has run. If a loader never
                    // calls back, later language changes and removals keep throwing.
                    LanguageChangeInProgress = true;

                    var previousLanguage = _currentLanguage;
                    // The language is switched before reloading because BuildPath reads
                    // driver.Language to pick the folder.
                    _currentLanguage = value;

                    ReloadSectionsForLanguageChange(previousLanguage);
                }
            }
        }

        public IEnumerable<StringSection> LoadedSections
        {
            get { return _loadedSectionsByName.Values; }
        }

        public IEnumerable<string> LoadedSectionNames
        {
            get { return LoadedSections.Select(section => section.SectionData.sectionName); }
        }

        public LocalizationDriverConfiguration Config { get; set; }

        /// <summary>
        /// Custom handler to execute when LocalizationDriver cannot find the localized string when queried.
        /// </summary>
        public FailedResourceSearchHandler FailedResourceHandler
        {
            get { return _failedResourceSearchHandler; }

            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                _failedResourceSearchHandler = value;
            }
        }

        protected LocalizationDriver()
        {
            Config = LocalizationDriverConfiguration.Default;
            Loader = new UnityResourcesLocalizationLoader();

            FailedResourceHandler = new DefaultFailedResourceSearchHandler();
        }

        private void ReloadSectionsForLanguageChange(string previousLanguage)
        {
            // The names are captured before the table is cleared, since LoadedSectionNames reads
            // from the live dictionary.
            var loadedSectionNames = LoadedSectionNames.ToArray();

            // dispose of the loaded sections
            foreach (var kvp in _loadedSectionsByName)
                kvp.Value.Dispose();

            _loadedSectionsByName.Clear();

            // With no sections there are no callbacks to finish the change, so it has to be
            // completed here.
            if (loadedSectionNames.Length == 0)
            {
                OnLanguageChanged(previousLanguage, _currentLanguage);
                LanguageChangeInProgress = false;
                return;
            }

            int loadedCount = 0;
            foreach (var sectionName in loadedSectionNames)
            {
                // A per-iteration copy is needed because, under the C# 3.5 compiler, a foreach
                // variable is shared across closures.
                var name = sectionName; // for closure.
                Load(sectionName, s =>
                {
                    if (!s)
                        OnLanguageChangeFailure(previousLanguage, _currentLanguage, name);

                    // The change completes after the last callback, successful or not. Failures
                    // are reported separately through OnLanguageChangeFailure. For example, with 3
                    // sections and 1 failure, there is one failure event, then OnLanguageChanged.
                    if (++loadedCount == loadedSectionNames.Length)
                    {
                        OnLanguageChanged(previousLanguage, _currentLanguage);
                        LanguageChangeInProgress = false;
                    }
                });
            }
        }

        /// <summary>
        /// Empties the driver, resetting the configuration and removing replacement tags and loaded sections.
        /// </summary>
        public void Reset()
        {
            // Reset does not touch the language, the loader or the failed-resource handler.
            Config = LocalizationDriverConfiguration.Default;
            _replacementTags.Clear();

            // dispose of the loaded sections
            foreach (var kvp in _loadedSectionsByName)
                kvp.Value.Dispose();

            _loadedSectionsByName.Clear();
        }

        public void AddSection(LocalizationSection localizationSection)
        {
            if (localizationSection == null)
                throw new ArgumentNullException("localizationSection");

            // Section names are unique. A duplicate replaces the earlier section with a warning,
            // and the old StringSection is not disposed.
            if (_loadedSectionsByName.ContainsKey(localizationSection.sectionName))
            {
                Log.Warning("Replacing existing LocalizationSection with name '{0}'.", localizationSection.sectionName);
                _loadedSectionsByName.Remove(localizationSection.sectionName);
            }

            _loadedSectionsByName.Add(localizationSection.sectionName, new StringSection(localizationSection));
            Log.Info("Loaded '{0}' section.", localizationSection.sectionName);

            OnSectionLoaded(localizationSection);
        }

        /// <summary>
        /// Removes a LocalizationSection that was previously loaded and added into the driver 
        /// with the LocalizationDriver.LoadSection method.
        /// </summary>
        /// <param name="section">A section, this method only uses the section name of this parameter.</param>
        /// <returns>True if a section with the specified name was found and removed, false otherwise.</returns>
        public bool RemoveSection(LocalizationSection section)
        {
            if (section == null)
                throw new ArgumentNullException("section");

            return RemoveSection(section.sectionName);
        }

        /// <summary>
        /// Removes a LocalizationSection that was previously loaded and added into the driver 
        /// with the LocalizationDriver.LoadSection method.
        /// </summary>
        /// <param name="sectionName">The name of the section to remove from the loaded sections</param>
        /// <returns>True if a section with the specified name was found and removed, false otherwise.</returns>
        public bool RemoveSection(string sectionName)
        {
            if (string.IsNullOrEmpty(sectionName))
                throw new ArgumentNullException("sectionName");

            if (LanguageChangeInProgress)
                throw new InvalidOperationException("Cannot remove a section while a language change is in progress.");

            // A removed StringSection is not disposed here, unlike in Reset and the language
            // reload.
            var removed = _loadedSectionsByName.Remove(sectionName);
            if (removed)
                OnSectionRemoved(sectionName);
            
            // This is logged even when no section had that name.
            Log.Info("Removed '{0}' section.", sectionName);

            return removed;
        }

        private bool TryGetSection(string sectionName, out StringSection section)
        {
            // A null or empty section name throws instead of reaching the failed-resource handler.
            if (string.IsNullOrEmpty(sectionName))
                throw new ArgumentNullException("sectionName");

            return _loadedSectionsByName.TryGetValue(sectionName, out section);
        }

        /// <summary>
        /// Get a string by its string guid.
        /// </summary>
        /// <param name="localizationId">All the info necessary for retrieving one single string</param>
        /// <returns>The corresponding string from the database</returns>
        public string GetString(LocalizationId localizationId)
        {
            if (localizationId == null)
                throw new ArgumentNullException("localizationId");

            return GetString(localizationId.sectionName, localizationId.stringGuid);
        }

        /// <summary>
        /// Get a string by its string guid and section.
        /// </summary>
        /// <param name="sectionName">The name of the section to get the string from; this cannot be null or empty.</param>
        /// <param name="stringGuid">The unique string guid of the string to get; this cannot be null or empty</param>
        /// <returns>The corresponding string from the database</returns>
        public string GetString(string sectionName, string stringGuid)
        {
            StringSection section;
            if (!TryGetSection(sectionName, out section))
            {
                Log.Error("Section '{0}' is not loaded.", sectionName);
                return FailedResourceHandler.Handle(sectionName, stringGuid);
            }

            string localizedString;
            if (section.TryGetString(stringGuid, out localizedString))
            {
                return ExecuteReplacement(localizedString);
            }

            // Failed. Let's invoke our failed handler.
            return FailedResourceHandler.Handle(sectionName, stringGuid);
        }

        /// <summary>
        /// Get a string by its resource id and section
        /// </summary>
        /// <param name="resourceId">The unique resource id of the string to get.</param>
        /// <param name="sectionName">The name of the section to get the string from; this cannot be null or empty.</param>
        /// <returns>The corresponding string from the database</returns>
        public string GetString(string sectionName, long resourceId)
        {
            StringSection section;
            if (!TryGetSection(sectionName, out section))
            {
                Log.Error("Section '{0}' is not loaded.", sectionName);
                return FailedResourceHandler.Handle(sectionName, resourceId);
            }

            string localizedString;
            if (section.TryGetString(resourceId, out localizedString))
            {
                return ExecuteReplacement(localizedString);
            }

            // Failed. Let's invoke our failed handler.
            return FailedResourceHandler.Handle(sectionName, resourceId);
        }

        /// <summary>
        /// Get a range of strings from a LocalizerIndexRange.
        /// </summary>
        /// <param name="indexRange">Indexes within the string localization table.  The table is assumed to be sorted by UTF-8 encoding.</param>
        /// <returns>An enumerable collection of strings from a LocalizerIndexRange.</returns>
        public IEnumerable<string> GetString(LocalizerIndexRange indexRange)
        {
            StringSection section;
            // An index range from GetStringIndexRange carries its section name, so it needs no
            // separate section argument.
            if (!TryGetSection(indexRange.SectionName, out section))
            {
                Log.Error("Section '{0}' is not loaded.", indexRange.SectionName);
                return Enumerable.Empty<string>();
            }

            var localizedStrings = section.GetString(indexRange);
            return localizedStrings.Select(ExecuteReplacement);
        }

        public LocalizerIndexRange GetStringIndexRange(string sectionName, string prefix)
        {
            StringSection section;
            if (!TryGetSection(sectionName, out section))
            {
                Log.Error("Section '{0}' is not loaded.", sectionName);
                // -1 bounds with IsFound false mean that Length reads 0 and IsValid returns false.
                var indexRange = new LocalizerIndexRange()
                {
                    Start = -1,
                    End = -1,
                    IsFound = false,
                    SectionName = sectionName
                };
                return indexRange;
            }

            return section.GetStringIndexRange(prefix);
        }

        public string GetStringGuid(string sectionName, string localizedString)
        {
            StringSection section;
            if (!TryGetSection(sectionName, out section))
            {
                Log.Error("Section '{0}' is not loaded.", sectionName);
                return string.Empty;
            }

            return section.GetStringGuid(localizedString);
        }

        public long GetResourceId(string sectionName, LocalizerIndexRange indexRange, int stringIndex)
        {
            StringSection section;
            if (!TryGetSection(sectionName, out section))
            {
                Log.Error("Section '{0}' is not loaded.", sectionName);
                // long.MinValue is the sentinel for a section that is not loaded.
                return  long.MinValue;

            }

            return section.GetResourceId(indexRange, stringIndex);
        }

        public IEnumerable<long> GetResourceIds(string sectionName, LocalizerIndexRange indexRange)
        {
            StringSection section;
            if (!TryGetSection(sectionName, out section))
            {
                Log.Error("Section '{0}' is not loaded.", sectionName);
                return Enumerable.Empty<long>();
            }

            return section.GetResourceIds(indexRange);
        }

        string ExecuteReplacement(string stringToReplace)
        {
            // Tags run in HashSet enumeration order, which is not guaranteed. A tag whose output
            // contains another tag's pattern may therefore produce order-dependent results.
            return _replacementTags.Aggregate(stringToReplace, (curr, tag) => tag.Execute(curr));
        }

        public bool AddReplacementTag(AbstractReplacementTag tag)
        {
            // Returns false when this same tag instance, by its equality, is already registered.
            return _replacementTags.Add(tag);
        }

        public bool RemoveReplacementTag(AbstractReplacementTag tag)
        {
            return _replacementTags.Remove(tag);
        }

        private FailedResourceSearchHandler _failedResourceSearchHandler;
        private readonly HashSet<AbstractReplacementTag> _replacementTags = new HashSet<AbstractReplacementTag>();
        private readonly Dictionary<string, StringSection> _loadedSectionsByName = new Dictionary<string, StringSection>();
        private string _currentLanguage = DefaultLanguage;

        /// <summary>
        /// Called to load content into the driver.
        /// </summary>
        /// <param name="sectionName">The name of the section to load in one of the possible configured languages, this cannot be null or empty</param>
        /// <param name="onLoadComplete">
        /// An optional Action to execute when the loading is complete. 
        /// This function takes one boolean param tells whether all sections have been succefully loaded.
        /// </param>
        public void LoadSection(string sectionName, Action<bool> onLoadComplete = null)
        {
            if (Config.SingleFileMode)
                throw new InvalidOperationException("Cannot load specific sections when running in 'SingleFileMode', check your configs.");

            Load(sectionName, onLoadComplete);
        }

        /// <summary>
        /// Called to load content into the driver.
        /// </summary>
        /// <param name="fileName">The name of the file to load in one of the possible configured languages, this cannot be null or empty</param>
        /// <param name="onLoadComplete">
        /// An optional Action to execute when the loading is complete. 
        /// This function takes one boolean param tells whether all sections have been succefully loaded.
        /// </param>
        public void LoadFile(string fileName, Action<bool> onLoadComplete = null)
        {
            if (!Config.SingleFileMode)
                throw new InvalidOperationException("Cannot load single file when not running in 'SingleFileMode', check your configs.");

            Load(fileName, onLoadComplete);
        }

        /// <summary>
        /// A null onLoadComplete is swapped for a no-op so that loaders can always invoke it.
        /// </summary>
        void Load(string sectionOrFileName, Action<bool> onLoadComplete)
        {
            if (string.IsNullOrEmpty(sectionOrFileName))
                throw new ArgumentNullException("sectionOrFileName");

            // Loader is read once so that a concurrent change to the property cannot swap it
            // between the null check and the call.
            var loader = Loader;
            if (loader == null)
                throw new InvalidOperationException("'Loader' needs to be set in order to load files/sections.");

            loader.StartLoad(this, sectionOrFileName, onLoadComplete ?? (_ => { }));
        }
    }
}
