using System;
using System.Collections;
using BelmeZa;
using UnityEngine;

/// <summary>
/// The game's front end over BelmeZa.ResourcesLoader: loads the local bundle index at start, brings
/// the bundles up to the version the game status server asks for, and opens bundles by name.
/// </summary>
public class AssetBundleManager : MonoSingleton<AssetBundleManager>
{
    /// <summary>
    /// Set on the manager prefab: without bundles every asset comes from the build itself.
    /// </summary>
    public bool IsUsingAssetBundles;

    public event Action AssetBundleDownloadFailed;
    public event Action AssetBundleNotEnoughSpace;

    public bool IsDownloadError { get; private set; }
    public bool IsDownloadFinished { get; private set; }

    private bool mIsDownloading;

    /// <summary>
    /// The version of the bundles on this device (0 before the first download).
    /// </summary>
    public int AssetBundlesVersion
    {
        get { return MonoSingleton<ResourcesLoader>.Instance.AssetBundleVersion; }
    }

    protected override void Init()
    {
        ResourcesLoader.OnAssetBundleError += OnAssetBundleError;
        if (IsUsingAssetBundles)
        {
            // The loader refuses to check for updates before its local index is loaded.
            MonoSingleton<ResourcesLoader>.Instance.LoadConfig();
        }
    }

    protected override void OnDestroy()
    {
        ResourcesLoader.OnAssetBundleError -= OnAssetBundleError;
        base.OnDestroy();
    }

    /// <summary>
    /// Starts bringing the bundles to the server's version and returns true, or returns false when
    /// they already are at that version and there is nothing to download. The end shows in
    /// IsDownloadFinished, or in IsDownloadError with one of the two events.
    /// </summary>
    public bool StartAssetBundlesDownload()
    {
        var gameStatusData = MonoSingleton<ApplicationManager>.Instance.GameStatusData;
        if (gameStatusData != null && gameStatusData.AssetBundlesVersion == AssetBundlesVersion)
        {
            IsDownloadFinished = true;
            return false;
        }

        IsDownloadError = false;
        IsDownloadFinished = false;
        StartCoroutine(DownloadCoroutine());
        return true;
    }

    public WWW OpenBundle(string aBundleName)
    {
        return MonoSingleton<ResourcesLoader>.Instance.OpenBundle(aBundleName);
    }

    private IEnumerator DownloadCoroutine()
    {
        var loader = MonoSingleton<ResourcesLoader>.Instance;
        mIsDownloading = true;

        yield return loader.CheckForUpdates();
        if (!IsDownloadError && loader.UpdateSize > 0)
        {
            yield return loader.UpdateAllBundle();
        }

        mIsDownloading = false;
        IsDownloadFinished = !IsDownloadError;
    }

    private void OnAssetBundleError(ResourcesLoader.AssetBundleError aError, string aFile, string aMessage)
    {
        // Errors of bundles opened later in the game are not download failures.
        if (!mIsDownloading)
        {
            return;
        }

        IsDownloadError = true;
        if (aError == ResourcesLoader.AssetBundleError.NotEnoughDiskSpace)
        {
            AssetBundleNotEnoughSpace.Raise();
        }
        else
        {
            AssetBundleDownloadFailed.Raise();
        }
    }
}
