/*
 * Runs a dialog on its view one step at a time. Show stores the dialog, shows the first enabled
 * step, blocks taps while step images preload, and turns on the camera and raycaster.
 * OnNextStepRequested moves forward and raises DialogEndReached once it passes the last step. Hide
 * clears the view, unloads the preloaded images and turns the camera and raycaster off again.
 */
using BelmeZa;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.conman.dialog.type;
using UnityEngine.UI;

[ RequireComponent( typeof( DialogView ) )]
public class DialogController : BaseController<DialogView>
{
    /// <summary>
    /// MainCamera and MainRaycaster are on only while a dialog is shown.
    /// </summary>
    public Camera MainCamera;
    public GraphicRaycaster MainRaycaster;

    private Dialog mActiveDialog;
    private int mActiveStepIndex;

    /// <summary>
    /// Holds one RData for each step with a non-empty image. PreloadDialogRDatas fills it and
    /// ClearDialogRDatas releases it.
    /// </summary>
    private readonly List< RData > mLoadedRDatas = new List< RData >();

    public event DialogModule.DialogStepChangedDelegate DialogStepChanged;
    public event System.Action DialogEndReached;

    protected override void Destroy()
    {
        DialogStepChanged = null;
        DialogEndReached = null;
    }

    protected override void OnStart()
    {
        base.OnStart();
        StartCoroutine( WaitToHideCamera() );
    }

    /// <summary>
    /// Waits frame by frame until the camera is enabled, then disables it and the raycaster, so
    /// nothing shows before Show.
    /// </summary>
    IEnumerator WaitToHideCamera()
    {
        while ( !MainCamera.enabled )
            yield return null;
        MainCamera.enabled = false;
        MainRaycaster.enabled = false;
    }
    
    public void Show( Dialog aActiveDialog )
    {
        mActiveDialog = aActiveDialog;
        mActiveStepIndex = 0;
        ShowCurrentDialogStep();
        // Taps stay blocked until every image load finishes. PreloadDialogRDatas lifts the block
        // at once when no step has an image.
        View.IsTapBlocked = true;
        PreloadDialogRDatas();

        MainCamera.enabled = true;
        MainRaycaster.enabled = true;
    }

    public void Hide()
    {
        View.Clear();
        mActiveDialog = null;
        ClearDialogRDatas();

        MainCamera.enabled = false;
        MainRaycaster.enabled = false;
    }

    private void PreloadDialogRDatas()
    {
        mLoadedRDatas.Clear();

        var lCoroutines = new List< Coroutine >();
        var lStepsCount = mActiveDialog.stepList.Count;
        for ( var i = 0; i < lStepsCount; i++ )
        {
            var lStep = mActiveDialog.stepList[ i ];
            if ( string.IsNullOrEmpty( lStep.image ))
                continue;

            var lRData =MonoSingleton< ResourceModule >.Instance.Ui.GetDialogImageRData( lStep.image );
            mLoadedRDatas.Add( lRData );
            // Every load starts right away, and its coroutine is kept so all of them can be
            // awaited together.
            lCoroutines.Add( lRData.Load());
        }

        if (mLoadedRDatas.Count > 0 )
        {
            StartCoroutine( WaitForRDatasLoadings( lCoroutines ));
        }
        else
        {
            View.IsTapBlocked = false;
        }
    }

    private void ClearDialogRDatas()
    {
        var lCount = mLoadedRDatas.Count;
        for ( var i = 0; i < lCount; i++ )
        {

            var lRData = mLoadedRDatas[ i ];
            // The loaded asset is unloaded before its RData wrapper is disposed.
            Resources.UnloadAsset( lRData.target );
            lRData.Dispose();
        }
    }

    private IEnumerator WaitForRDatasLoadings( List< Coroutine > aCoroutines)
    {
        // Resumes only after every collected load coroutine has completed.
        yield return MultiRoutine.StartCoroutines( this , aCoroutines.GetEnumerator() );
        View.IsTapBlocked = false;
    }

    private void ShowCurrentDialogStep()
    {
        // A disabled step is handed to OnNextStepRequested, which advances the index and may end
        // the dialog.
        var lDialogStep = mActiveDialog.stepList[ mActiveStepIndex ];
        if ( lDialogStep.enabled )
        {
            View.ChangeDialogStep( lDialogStep );
        }
        else
        {
            OnNextStepRequested();
        }
    }
    
    /// <summary>
    /// Disabled steps are skipped by recursing through ShowCurrentDialogStep, so DialogStepChanged
    /// fires once per call level, each time with the final index, and not at all once the end is
    /// reached.
    /// </summary>
    public void OnNextStepRequested()
    {
        mActiveStepIndex++;
        if ( mActiveStepIndex >= mActiveDialog.stepList.Count  )
        {
            DialogEndReached.Raise();
        }
        else
        {
            ShowCurrentDialogStep();
            // A nested skip may have reached the end and raised DialogEndReached; if a handler
            // then called Hide, mActiveDialog is null, hence the recheck.
            if ( DialogStepChanged != null && mActiveDialog != null && mActiveStepIndex < mActiveDialog.stepList.Count )
                DialogStepChanged( mActiveStepIndex );
        }
    }
}
