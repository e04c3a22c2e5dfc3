/*
 * Pauses camera control and the convention while the Everyplay popup is open, and Destroy restores
 * both. OnAwake stores the module's EveryplayController and whether it was recording at that
 * moment; that flag decides whether the record handler stops or starts a recording. The other
 * handlers pass feed, replay, share and face cam requests to the controller and log analytics
 * events.
 */
using UnityEngine;

/// <summary>
/// The controller for the Dialog
/// </summary>
[RequireComponent (typeof(EveryplayPopupView))]
public class EveryplayPopupController : BasePopupController
{
    // Reference
    private EveryplayController mEveryplayController;
    /// <summary>
    /// Captured once in OnAwake and cleared on stop; starting a recording closes the popup instead
    /// of setting this flag.
    /// </summary>
    private bool mIsRecording;
    
    protected override void Destroy()
    {
        CameraUtil.EnableCameraControl();
        BelmeZa.MonoSingleton<ConventionModule>.Instance.ResumeConvention();
        base.Destroy();
    }
    
    protected override void OnAwake()
    {
        base.OnAwake();
        CameraUtil.DisableCameraControl();
        BelmeZa.MonoSingleton<ConventionModule>.Instance.PauseConvention();
        
        mEveryplayController = BelmeZa.MonoSingleton<EveryplayModule>.Instance.Controller;
        mIsRecording = mEveryplayController.IsRecording;

        TrackEveryplayEvent("everyplayMenu");
    }
    
    private EveryplayPopupView View
    {
        get
        {
            return mView as EveryplayPopupView;
        }
    }

    public void OnCloseButtonPressed()
    {
        ClosePopup(EPopupResponse.Back);
    }

    public void OnRecordButtonPressed()
    {
        if (mIsRecording)
        {
            // Tags the recording with the user's level before it is stopped.
            Everyplay.SetMetadata( EEveryplayMetaData.Level, BelmeZa.MonoSingleton<InventoryModule>.Instance.UserLevel );
            mIsRecording = false;
            mEveryplayController.StopRecording();
            View.StopRecording();
            // Opens the sharing window through a delayed call, passing 2 as the delay.
            BelmeZa.MonoSingleton<ApplicationManager>.Instance.DelayCall(OnShareButtonPressed, 2);
        }
        else
        {
            var analyticData = BelmeZa.MonoSingleton<AnalyticsManager>.Instance.SavedData;
            // The pre-increment updates the saved counter first, so the event reports the new
            // total: 3 earlier recordings log 4.
            TrackEveryplayRecordingEvent(++analyticData.TotalEveryplayRecordings);
            ClosePopup();
            mEveryplayController.StartRecording();
        }
    }

    public void OnFeedButtonPressed()
    {
        TrackEveryplayEvent("everyplayFeed");
        mEveryplayController.ShowGameFeed();
    }

    public void OnReplayButtonPressed()
    {
        mEveryplayController.PlayLastRecording();
    }

    public void OnShareButtonPressed()
    {
        mEveryplayController.ShowSharingWindow();
    }

    public void OnFaceCamButtonPressed( bool aIsActive )
    {
        // The bool argument is ignored; the face cam is flipped from the controller's current
        // state, and then the view's toggle is synced to it.
        if ( mEveryplayController.IsFaceCamEnabled )
        {
            mEveryplayController.DisableFaceCam();
        }
        else
        {
            TrackEveryplayEvent("everyplayFaceCamera");
            mEveryplayController.EnableFaceCam();
        }
        View.UpdateFaceCamStatus();
    }

    private static void TrackEveryplayEvent(string aEventName)
    {
        var eventItem = new BaseAnalyticEvent { Name = aEventName };
        BelmeZa.MonoSingleton<AnalyticsManager>.Instance.LogEvent(eventItem);
    }

    private static void TrackEveryplayRecordingEvent(int aTotalRecordings)
    {
        var eventItem = new EveryplayRecordingAnalyticEvent { Name = "everyplayRecord", TotalRecordings = aTotalRecordings };
        BelmeZa.MonoSingleton<AnalyticsManager>.Instance.LogEvent(eventItem);
    }
}
