/*
 * Holds server status values read from JSON under the fsProperty names, plus a keyword set built
 * from one comma-separated string.
 */
using System.Collections.Generic;
using FullSerializer;

public class GameStatusData
{
    private const char KeywordsSeparator = ',';

    #region Data

    [fsProperty("censusVersion")] public int LatestCensusVersion;

    [fsProperty("bundlesVersion")] public int AssetBundlesVersion;

    [fsProperty("currentVersion")] public string CurrentVersion = string.Empty;

    [fsProperty("minimumVersion")] public string MinimumVersion = string.Empty;

    [fsProperty("host")] public string ContentHostUrl = string.Empty;

    [fsProperty("bundlesReset")] public string AssetBundlesResetVersion = string.Empty;

    [fsProperty("keywords")] public string Keywords = string.Empty;

    [fsProperty("serverTime")] public long ServerTimestamp;

    #endregion

    private readonly Dictionary<string, bool> mKeywordsMap = new Dictionary<string, bool>();

    /// <summary>
    /// Adds each comma-separated piece of Keywords; a repeated keyword, or a second call, makes
    /// Dictionary.Add throw ArgumentException.
    /// </summary>
    public void ParseKeywords()
    {
        foreach (var keyword in Keywords.Split(KeywordsSeparator))
            mKeywordsMap.Add(keyword, true);
    }

    /// <summary>
    /// The lookup is case-sensitive and returns false for every keyword until ParseKeywords has
    /// run.
    /// </summary>
    public bool IsKeyword(string aKeyword)
    {
        return mKeywordsMap.ContainsKey(aKeyword);
    }
}
