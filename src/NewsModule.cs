using System.Collections.Generic;
using BelmeZa;
using com.garrarel.conman.news.configuration;
using com.garrarel.conman.news.whatsnew;

/// <summary>
/// Selects unseen, enabled, in-range "What's New?" entries and tracks the highest shown version.
/// </summary>
public class NewsModule : AbstractModule<NewsModule>
{
    #region Properties

    /// <summary>
    /// The configuration for all things related to news in the game.
    /// </summary>
    public NewsConfiguration Configuration { get; private set; }

    /// <summary>
    /// True when the "What's New?" popup has been enabled for display, and false if its disabled. Also has a value of false if there are no "What's New?" entries mentioned within the news file..
    /// </summary>
    public bool IsWhatsNewPopupDisplayedToUser { get; private set; }

    /// <summary>
    /// The collection of "What's New?" entries that should be displayed to the user to view.
    /// </summary>
    public List<WhatsNewEntry> WhatsNewEntries { get; private set; }

    /// <summary>
    /// The highest reference identifier value among all of the "What's New?" entries listed within the news file.
    /// </summary>
    /// <remarks>
    /// Whenever the news data gets updated, this reference identifier is compared against what was last remembered by the game; if there is a gap between these two numbers, then the popup will be automatically displayed.
    /// </remarks>
    public int LatestWhatsNewEntryVersion { get; private set; }

    #endregion

    #region Public methods

    #endregion

    #region Private methods

    protected override void Destroy()
    {
    }

    protected override void OnModuleReady()
    {
    }

    protected override void OnTemplateFilesUpdated()
    {
        // Entries are recomputed whenever templates update, so a new news file takes effect
        // without restart.
        Configuration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<NewsConfiguration>();

        IsWhatsNewPopupDisplayedToUser = Configuration.whatsNewPopupEnabled;
        // When disabled, entries and the latest version keep their previous values.
        if (!IsWhatsNewPopupDisplayedToUser)
        {
            return;
        }

        RefreshWhatsNewEntries();
    }

    protected override void OnSaveStateUnloaded()
    {
    }

    /// <summary>
    /// Forces the game to refresh its "What's New?" popup, behaving as if the news file has been updated with new entries.
    /// </summary>
    public void ForceWhatsNewRefresh()
    {
        // Zero marks "nothing seen", so every enabled in-range entry becomes available again.
        MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.LatestWhatsNewEntryVersion = 0;

        IsWhatsNewPopupDisplayedToUser = Configuration.whatsNewPopupEnabled;

        RefreshWhatsNewEntries();
    }

    /// <summary>
    /// Saves the latest "What's New?" entry version as the last thing that the user has seen.
    /// </summary>
    public void SaveLastSeenWhatsNewVersion()
    {
        // Saving -1 (no entries available) leaves the stored value below any real identifier.
        MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.LatestWhatsNewEntryVersion = LatestWhatsNewEntryVersion;
        MonoSingleton<SaveModule>.Instance.UserSettings.Save();
    }

    /// <summary>
    /// Refreshes all of the "What's New?" entries in the news file and updates all of the member variables related to the "What's New?" popup.
    /// </summary>
    private void RefreshWhatsNewEntries()
    {
        // Filtering reads the saved version, so it must run before that version is seeded below.
        WhatsNewEntries = GetAvailableWhatsNewEntries(Configuration.whatsNewEntries);
        LatestWhatsNewEntryVersion = FindHighestVersionWithinEntries(WhatsNewEntries);

        // A first run saves the current highest version, so the current entries show now but the
        // next refresh hides them. With entries 3 and 5, 5 is saved.
        if (MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.LatestWhatsNewEntryVersion == 0)
        {
            MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.LatestWhatsNewEntryVersion = LatestWhatsNewEntryVersion;
            MonoSingleton<SaveModule>.Instance.UserSettings.Save();
        }

        // The popup stays hidden with nothing to show, even when enabled.
        if (WhatsNewEntries.Count == 0)
        {
            IsWhatsNewPopupDisplayedToUser = false;
        }
    }

    /// <summary>
    /// Finds the "What's New?" entries within the news file that are previously unseen.
    /// </summary>
    /// <remarks>
    /// This method determines if a "What's New?" entry is unseen or not based on the last saved "What's New?" version number.
    /// </remarks>
    /// <returns>The collection of "What's New?" that has not been seen before by the user.</returns>
    private static List<WhatsNewEntry> GetAvailableWhatsNewEntries(IList<WhatsNewEntry> aAllEntries)
    {
        List<WhatsNewEntry> lResults = new List<WhatsNewEntry>();

        int lLatestWhatsNewEntryVersion = MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.LatestWhatsNewEntryVersion;

        TimeModule lTimeModule = MonoSingleton<TimeModule>.Instance;

        for (int lIndex = 0, lCount = aAllEntries.Count; lIndex < lCount; ++lIndex)
        {
            WhatsNewEntry lEntry = aAllEntries[lIndex];

            if (!lEntry.enabled)
            {
                continue;
            }

            // Entries at or below the saved version count as seen; saved 5 hides 1 to 5.
            if (lEntry.referenceIdentifier <= lLatestWhatsNewEntryVersion)
            {
                continue;
            }

            // Check date.
            double lStartDateTimestamp = lTimeModule.ToTimestamp(lEntry.startDate);
            double lEndDateTimestamp = lTimeModule.ToTimestamp(lEntry.endDate);

            if (!lTimeModule.IsWithinTimeRange(lStartDateTimestamp, lEndDateTimestamp))
            {
                continue;
            }

            // Entries without images are skipped, as the popup needs at least one.
            if (lEntry.images.Count == 0)
            {
                continue;
            }

            lResults.Add(lEntry);
        }

        return lResults;
    }

    /// <summary>
    /// Returns -1 for an empty list.
    /// </summary>
    private static int FindHighestVersionWithinEntries(IList<WhatsNewEntry> aEntries)
    {
        int lHighestVersion = -1;

        for (int lIndex = 0, lCount = aEntries.Count; lIndex < lCount; ++lIndex)
        {
            WhatsNewEntry lEntry = aEntries[lIndex];

            if (lEntry.referenceIdentifier > lHighestVersion)
            {
                lHighestVersion = lEntry.referenceIdentifier;
            }
        }

        return lHighestVersion;
    }

    #endregion
}
