/*
 * Drives the asset-bundle download as one loading step. When bundles are not in use, or the
 * manager's StartAssetBundlesDownload returns false, the step finishes at once with Success and
 * progress 1. Otherwise it subscribes to the manager's failure and low-space events and runs a
 * coroutine on the ApplicationManager that polls the download state each fixed update. The
 * coroutine ends the step with Success. Either event handler instead stops that coroutine, drops
 * both subscriptions and ends the step with its own failure code.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;

public class AssetBundlesLoadingStep : AbstractLoadingStep
{
    /// <summary>
    /// Handle to the running download coroutine, kept so the failure handlers can stop exactly that
    /// instance; it is null before Execute starts one and after a failure.
    /// </summary>
    IEnumerator mAssetBundlesCoroutine;

    public AssetBundlesLoadingStep(ILoadingStepHandler aLoadingStepHandler, int aStepWeight)
    : base(aLoadingStepHandler, aStepWeight)
    {
        TrackingName = "downloadAssetBundles";
    }

    //-------------------------------------------------------------------------
    public override void Execute()
    {
        if (MonoSingleton<AssetBundleManager>.Instance.IsUsingAssetBundles)
        {
            Progress = 0;

            // Subscribed before the download is started, so failure events are heard from its
            // first moment.
            MonoSingleton<AssetBundleManager>.Instance.AssetBundleDownloadFailed += OnAssetBundleDownloadFailed;
            MonoSingleton<AssetBundleManager>.Instance.AssetBundleNotEnoughSpace += OnAssetBundleNotEnoughSpace;

            if (MonoSingleton<AssetBundleManager>.Instance.StartAssetBundlesDownload())
            {
                mAssetBundlesCoroutine = DownloadAssetBundlesCoroutine();
                MonoSingleton<ApplicationManager>.Instance.StartCoroutine(mAssetBundlesCoroutine);
            }
            else
            {
                Progress = 1;
                NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.Success);
            }
        }
        else
        {
            Progress = 1;
            NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.Success);
        }
    }

    //-------------------------------------------------------------------------
    private IEnumerator DownloadAssetBundlesCoroutine()
    {
        bool isCompleted = false;

        while (!isCompleted)
        {
            if (MonoSingleton<AssetBundleManager>.Instance.IsDownloadError)
            {
            }
            else if (MonoSingleton<AssetBundleManager>.Instance.IsDownloadFinished)
            {
                Progress = 1;
                isCompleted = true;
            }
            else
            {
                float progress = MonoSingleton<ResourcesLoader>.Instance.DownloadProgress;
                // Values outside 0..1 are skipped and the last good progress stays shown; e.g. a
                // reading of -1 changes nothing, while 0.4 sets Progress to 0.4.
                if (progress >= 0 && progress <= 1)
                {
                    Progress = progress;
                    NotifyLoadingStepUpdated();
                }
            }

            // Polls once per physics step. The loop exits only after IsDownloadFinished; otherwise
            // the failure handlers stop it from outside.
            yield return new WaitForFixedUpdate();
        }

        NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.Success);
    }

    //-------------------------------------------------------------------------
    private void OnAssetBundleDownloadFailed()
    {
        MonoSingleton<AssetBundleManager>.Instance.AssetBundleDownloadFailed -= OnAssetBundleDownloadFailed;
        MonoSingleton<AssetBundleManager>.Instance.AssetBundleNotEnoughSpace -= OnAssetBundleNotEnoughSpace;
        MonoSingleton<ApplicationManager>.Instance.StopCoroutine(mAssetBundlesCoroutine);
        mAssetBundlesCoroutine = null;
        NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.AssetBundlesFailed);
    }

    //-------------------------------------------------------------------------
    private void OnAssetBundleNotEnoughSpace()
    {
        MonoSingleton<AssetBundleManager>.Instance.AssetBundleDownloadFailed -= OnAssetBundleDownloadFailed;
        MonoSingleton<AssetBundleManager>.Instance.AssetBundleNotEnoughSpace -= OnAssetBundleNotEnoughSpace;
        MonoSingleton<ApplicationManager>.Instance.StopCoroutine(mAssetBundlesCoroutine);
        mAssetBundlesCoroutine = null;
        NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.NotEnoughDiskSpace);
    }
}
