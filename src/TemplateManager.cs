/*
 * Drives loading of versioned template data. A census fetch, either online from the content host
 * or offline from a local path, sets the base path and census version, snapshots the cached census
 * items, and loads the census file, then raises OnTemplateCensusUpdated. A following templates
 * fetch loads only TEMPLATE items that are new or have a higher version than in that snapshot. It
 * raises OnTemplateSingleFileUpdated per file and OnTemplateFilesUpdated at the end.
 * CheckForUpdates chains both steps with one-shot handlers and reports through
 * OnCheckForUpdateComplete, restoring the previous version on failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using allalor.common;
using allalor.common.caching;
using allalor.common.patterns;
using BelmeZa;
using com.garrarel.snowstorm.template;
using com.garrarel.snowstorm.template.loaders;
using com.garrarel.snowstorm.versioning;
using com.garrarel.snowstorm.versioning.census;
using com.garrarel.snowstorm.versioning.loaders;
using com.garrarel.snowstorm.versioning.unity.loaders;
using com.garrarel.snowstorm.versioning.unity.loaders.scripts;
using UnityEngine;

public class TemplateManager : MonoSingleton<TemplateManager> {

    #region Serialized Fields

    /// <summary>
    /// When false, census fetches report Success and template fetches report
    /// TemplateFilesLoadedFaked without loading anything.
    /// </summary>
    public bool IsEnabled = true;

    [ReadOnly]
    public bool IsOfflineMode = false;

    [ReadOnly]
    public int CensusVersion = 0;

    public int OfflineCensusVersion = 0;

    /// <summary>
    /// A value of -1 means the server's latest version is used; any value of 0 or more replaces it.
    /// </summary>
    public int ForcedVersion = -1;

    /// <summary>
    /// Init picks one of the three parallelism values by platform.
    /// </summary>
    public ushort ParallelismStandalone = 20;

    public ushort ParallelismApple = 5;

    public ushort ParallelismAndroid = 5;

    public string OfflineModePath;
    #endregion

    #region Private Fields
    /// <summary>
    /// The {0} placeholder receives either OfflineModePath or the content host URL, and a trailing
    /// slash is appended when missing.
    /// </summary>
    private const string VersionablesFolderPath = "{0}/versionables";
    /// <summary>
    /// Relative to the base path; for example, version 42 gives versioning/V42/census.json.
    /// </summary>
    private const string TemplatesCensusFilePath = "versioning/V{0}/census.json";

    private TemplateLoader mTemplateLoader;
    private CensusItemLoader<Template>.ILoadingState mLoadingState;

    private UnityJSONLoader<JSONLoadingScript> mJsonLoader;
    private CensusCache mCensusCache;

    private string mTemplateFilesPath;

    /// <summary>
    /// Census items cached before the latest census load; the template fetch diffs the new census
    /// against this list.
    /// </summary>
    private List<CensusItem> mOldCensusItems;

    /// <summary>
    /// The census version before CheckForUpdates, restored if the update fails.
    /// </summary>
    private int mPreviousCensusVersion;
    private ConsoleLog mLog;
    #endregion

    #region Events
    public event Action<ETemplateErrorCode> OnTemplateCensusUpdated;
    public event Action OnTemplateSingleFileUpdated;
    public event Action<ETemplateErrorCode> OnTemplateFilesUpdated;
    public event Action<ETemplateErrorCode> OnCheckForUpdateComplete;
    #endregion

    #region Initializations
    /// <summary>
    /// Drops subscribers to the census and files events, disposes the JSON loader and empties the
    /// shared census cache.
    /// </summary>
    protected void OnDestroy() {
        OnTemplateCensusUpdated = null;
        OnTemplateFilesUpdated = null;

        if (mJsonLoader != null) {
            mJsonLoader.Dispose();
        }
        if (mCensusCache != null) {
            mCensusCache.Clear();
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Android and iPhone use their own parallelism; every other platform keeps the standalone
    /// value.
    /// </summary>
    protected override void Init() {
        ushort parallelism = ParallelismStandalone;
        switch (Application.platform) {
            case RuntimePlatform.Android:
                parallelism = ParallelismAndroid;
                break;

            case RuntimePlatform.IPhonePlayer:
                parallelism = ParallelismApple;
                break;

            default:
                // Default is initial standalone parallelism value set in inspector
                break;
        }

        // The JSON loader is created later in LoadCensus, because the base path is only known once
        // a fetch chooses online or offline mode.
        mTemplateLoader = new TemplateLoader(parallelism, false);
        mCensusCache = Singleton<CensusCache>.Instance;

        mLog = Logger.GetConsoleLog(ELogCategory.Template);

        IsFirstTemplatesLoading = true;
    }

    #endregion

    public int CensusItemsCount { get; private set; }
    public bool IsTemplatesLoaded { get; private set; }
    public bool IsFirstTemplatesLoading { get; private set; }

    public Cache<Template, string>.SecondaryKey<Type> TypesToTemplatesCache { get; private set; }

    protected void Start() {
        // Keys each template by the type directly deriving from Template, found by walking up base
        // types. For example, with C deriving from B and B from Template, a C instance is keyed
        // under B.
        TypesToTemplatesCache = Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.TemplateCache.Cache.AddSecondaryKey(delegate(Template template) {
            System.Type baseType = typeof(Template);
            System.Type type = template.GetType();
            while (type != null && type.BaseType != baseType) {
                type = type.BaseType;
            }
            return type;
        });
    }

    public void FetchOfflineTemplateCensus() {
        if (!IsEnabled) {
            mLog.Log("Template system disabled.", ELogLevel.Debug);
            RaiseTemplateCensusUpdated(ETemplateErrorCode.Success);
            return;
        }

        mTemplateFilesPath = string.Format(VersionablesFolderPath, OfflineModePath);
        if (!mTemplateFilesPath.EndsWith("/")) {
            mTemplateFilesPath += "/";
        }
        // Offline mode always uses the inspector-set version, with no forced override.
        CensusVersion = OfflineCensusVersion;
        LoadCensus();
    }

    public void FetchLatestTemplateCensus() {
        if (!IsEnabled) {
            mLog.Log("Template system disabled.", ELogLevel.Debug);
            RaiseTemplateCensusUpdated(ETemplateErrorCode.Success);
            return;
        }

        mTemplateFilesPath = string.Format(VersionablesFolderPath, ApplicationManager.Instance.GameStatusData.ContentHostUrl);
        if (!mTemplateFilesPath.EndsWith("/")) {
            mTemplateFilesPath += "/";
        }
        // CensusVersion is overwritten before the load, which is why a failed update check has to
        // restore it.
        CensusVersion = ForcedVersion > -1 ? ForcedVersion : ApplicationManager.Instance.GameStatusData.LatestCensusVersion;
        LoadCensus();
    }

    private void LoadCensus() {
        if (mJsonLoader == null) {
            // The loader is built once on the first census load; later loads only retarget its
            // base path.
            mJsonLoader = new UnityJSONLoader<JSONLoadingScript>(mTemplateFilesPath, gameObject, 15, 5, true);
        }
        else {
            mJsonLoader.SetBasepath(mTemplateFilesPath);
        }

        // The snapshot must be taken before the census load changes the cache, or the later diff
        // would see no new items.
        mOldCensusItems = new List<CensusItem>(mCensusCache.Cache.Values);

        var censusFilePath = BuildCensusPath(CensusVersion);
        CensusLoadingUtils.Load(censusFilePath, CensusVersion, mJsonLoader, OnCensusFileLoaded);
    }

    private void OnCensusFileLoaded(bool aIsCensusLoaded) {
        if (!aIsCensusLoaded) {
            mLog.Log("Template Census could not be loaded.", ELogLevel.Critical);
            RaiseTemplateCensusUpdated(ETemplateErrorCode.CensusFileNotLoaded);
            return;
        }

        // Counted only after a successful load; a failed load leaves the previous count.
        CensusItemsCount = mCensusCache.Cache.Values.Count;
        RaiseTemplateCensusUpdated(ETemplateErrorCode.Success);
    }

    private void RaiseTemplateCensusUpdated(ETemplateErrorCode aErrorCode) {
        if (OnTemplateCensusUpdated != null) {
            OnTemplateCensusUpdated(aErrorCode);
        }
    }

    /// <summary>
    /// Expects a census fetch to have run first, since it reads mOldCensusItems and mJsonLoader
    /// set by LoadCensus.
    /// </summary>
    public void FetchOfflineTemplates() {
        // Reports TemplateFilesLoadedFaked rather than Success, so AbstractModule subclasses skip
        // their template refresh.
        if (!IsEnabled) {
            RaiseTemplateFilesUpdated(ETemplateErrorCode.TemplateFilesLoadedFaked);
            return;
        }

        var updateableCensusIndex = mCensusCache.Cache.Values;

        // ToList fixes the diff result at this moment, so later census cache changes do not alter
        // which items are loaded.
        var updateableCensusItems =
            FilterNewAndAddedCensusItems(mOldCensusItems, updateableCensusIndex).ToList();
        var updateableTemplateCensusItems = updateableCensusItems.Where(ci => ci.CensusItemType == "TEMPLATE");

        // Kept so OnTemplateFileLoaded can cancel the remaining loads on failure.
        mLoadingState = mTemplateLoader.Load(updateableTemplateCensusItems, mJsonLoader, OnTemplateOfflineFilesLoadingComplete, OnTemplateFileLoaded);
    }

    public void FetchLatestTemplates() {
        if (!IsEnabled) {
            RaiseTemplateFilesUpdated(ETemplateErrorCode.TemplateFilesLoadedFaked);
            return;
        }

        var updateableCensusIndex = mCensusCache.Cache.Values;

        var updateableCensusItems =
            FilterNewAndAddedCensusItems(mOldCensusItems, updateableCensusIndex).ToList();
        var updateableTemplateCensusItems = updateableCensusItems.Where(ci => ci.CensusItemType == "TEMPLATE");

        mLoadingState = mTemplateLoader.Load(updateableTemplateCensusItems, mJsonLoader, OnTemplateFilesLoadingComplete, OnTemplateFileLoaded);
    }

    /// <summary>
    /// Offline completion sets the loaded flags only when IsOfflineMode is set, but it always
    /// raises Success.
    /// </summary>
    private void OnTemplateOfflineFilesLoadingComplete(CensusItemLoader<Template>.ILoadingState aLoadingState) {
        if (IsOfflineMode) {
            IsTemplatesLoaded = true;
        }
        RaiseTemplateFilesUpdated(ETemplateErrorCode.Success);
        if (IsOfflineMode) {
            IsFirstTemplatesLoading = false;
        }
    }

    private void OnTemplateFilesLoadingComplete(CensusItemLoader<Template>.ILoadingState aLoadingState) {
        IsTemplatesLoaded = true;
        RaiseTemplateFilesUpdated(ETemplateErrorCode.Success);
        // Cleared after raising, so listeners still see IsFirstTemplatesLoading true while
        // handling the first completion.
        IsFirstTemplatesLoading = false;
    }

    private void OnTemplateFileLoaded(CensusItem aCensusItem, Template aTemplate) {
        if (aTemplate == null) {
            mLog.Log("Template file could not be loaded (" + aCensusItem + ")", ELogLevel.Error);

            // Only a census item whose name resolves to a known type stops the load. Unknown names
            // are just logged, and loading continues.
            System.Type templateType = System.Type.GetType(aCensusItem.CName);
            // a known template type failed to load -> cancel loading as not safe
            if (templateType != null) {
                mLoadingState.Cancel();
                // With the cache emptied, the next LoadCensus snapshot is empty, so every item of
                // the following census counts as new and is reloaded.
                mCensusCache.Cache.Clear();
                RaiseTemplateFilesUpdated(ETemplateErrorCode.TemplateFilesLoadingFailed);
            }
        }
        else {
            mLog.Log("Template file loaded (" + aCensusItem + ")", ELogLevel.Debug);
            RaiseTemplateSingleFileUpdated();
        }
    }

    private void RaiseTemplateSingleFileUpdated() {
        if (OnTemplateSingleFileUpdated != null) {
            OnTemplateSingleFileUpdated();
        }
    }

    private void RaiseTemplateFilesUpdated(ETemplateErrorCode aErrorCode) {
        if (OnTemplateFilesUpdated != null) {
            OnTemplateFilesUpdated(aErrorCode);
        }
    }

    /// <summary>
    /// Saves the current version and attaches a one-shot handler before fetching, so the handler
    /// sees the result of this fetch.
    /// </summary>
    public void CheckForUpdates() {
        mPreviousCensusVersion = CensusVersion;
        OnTemplateCensusUpdated += OnCheckForUpdates;
        FetchLatestTemplateCensus();
    }

    private void OnCheckForUpdates(ETemplateErrorCode aErrorCode) {
        OnTemplateCensusUpdated -= OnCheckForUpdates;
        if (aErrorCode == ETemplateErrorCode.Success) {
            // For example, previous 41 and new 42 reports UpdateStarted and fetches templates,
            // while 42 and 42 reports NoUpdateRequire.
            if (CensusVersion != mPreviousCensusVersion) {
                RaiseCheckForUpdateComplete(ETemplateErrorCode.UpdateStarted);
                OnTemplateFilesUpdated += OnTemplatesFilesUpdateComplete;
                FetchLatestTemplates();
            }
            else {
                RaiseCheckForUpdateComplete(ETemplateErrorCode.NoUpdateRequire);
            }
        }
        else {
            CensusVersion = mPreviousCensusVersion;
            RaiseCheckForUpdateComplete(ETemplateErrorCode.CensusInformationNotFetched);
        }
    }

    /// <summary>
    /// Also runs on TemplateFilesLoadingFailed; any code other than Success becomes UpdateFailed
    /// and rolls the version back.
    /// </summary>
    private void OnTemplatesFilesUpdateComplete(ETemplateErrorCode aErrorCode) {
        OnTemplateFilesUpdated -= OnTemplatesFilesUpdateComplete;
        if (aErrorCode != ETemplateErrorCode.Success) {
            CensusVersion = mPreviousCensusVersion;
        }
        else {
            mPreviousCensusVersion = CensusVersion;
        }
        RaiseCheckForUpdateComplete(aErrorCode != ETemplateErrorCode.Success ? ETemplateErrorCode.UpdateFailed : ETemplateErrorCode.UpdateComplete);
    }

    private void RaiseCheckForUpdateComplete(ETemplateErrorCode aErrorCode) {
        if (OnCheckForUpdateComplete != null) {
            OnCheckForUpdateComplete(aErrorCode);
        }
    }

    #region Templates files delete

    /// <summary>
    /// Wipes local caches only when the server sets the WipeTemplates keyword and the saved last
    /// known version differs from the running app version.
    /// </summary>
    public void CheckForLocalTemplatesWipe() {
        if (!ApplicationManager.Instance.GameStatusData.IsKeyword(EServerKeyword.WipeTemplates)) {
            return;
        }

        if (SaveModule.Instance.UserSettings.SavedData.LastKnownVersion != ApplicationManager.Instance.AppVersion) {
            ClearLocalTemplates();
        }
    }

    public void ClearLocalTemplates() {
        // Deletes the persistent caching folder recursively. Any exception from the delete is
        // ignored, and the method returns normally.
        try {
            string templateFilesFolder = Application.persistentDataPath + "/caching";
            if (Directory.Exists(templateFilesFolder)) {
                Directory.Delete(templateFilesFolder, true);
            }
        }
        catch (Exception) {}
    }
    #endregion

    #region Private Methods
    private static string BuildCensusPath(int aCensusVersion) {
        return string.Format(TemplatesCensusFilePath, aCensusVersion);
    }

    /// <summary>
    /// Keeps an item if its id is absent from the old list or its version is higher. For example,
    /// old {A:3, B:5} and new {A:4, B:5, C:1} yield A and C. Duplicate ids in the old list make
    /// ToDictionary throw ArgumentException.
    /// </summary>
    private static IEnumerable<CensusItem> FilterNewAndAddedCensusItems(IEnumerable<CensusItem> aOldCensusItems,
                                                                        IEnumerable<CensusItem> aNewCensusItems) {
        var oldVersionsById = aOldCensusItems.ToDictionary(ci => ci.Id, ci => ci.Version);
        // The filter is lazy and is evaluated when the caller enumerates it.
        var filteredCensusItems = aNewCensusItems.Where(item => {
            int itemVersion;
            return !oldVersionsById.TryGetValue(item.Id, out itemVersion) || item.Version > itemVersion;
        });
        return filteredCensusItems;
    }
    #endregion
}
