/*
 * While the feed popup exists, camera control and the convention are suspended. OnAwake disables
 * camera control, pauses the convention and stops its cameras rendering, and Destroy reverses each
 * of these. Closing the popup clears the tweet notification first.
 */
using BelmeZa;
using UnityEngine;

[RequireComponent(typeof(TweeterFeedPopupView))]
public class TweeterFeedPopupController : BasePopupController
{
  protected override void Destroy()
  {
    CameraUtil.EnableCameraControl();

    MonoSingleton<ConventionModule>.Instance.ResumeConvention();
    MonoSingleton<ConventionModule>.Instance.RestoreConventionCamerasRendering();

    base.Destroy();
  }

  protected override void OnAwake()
  {
    base.OnAwake();

    CameraUtil.DisableCameraControl();

    MonoSingleton<ConventionModule>.Instance.PauseConvention();
    MonoSingleton<ConventionModule>.Instance.StopConventionCamerasRendering();
  }

  #region Events reactions

  public void OnCloseButtonClicked()
  {
    ClosePopup(EPopupResponse.Close);
  }

  public void OnLookUpButtonClicked(Tweet aTweet)
  {
    // The popup closes only when the look-up reports success.
    if (TweetLookUpUtil.LookUpTweetSubject(aTweet))
    {
      ClosePopup(EPopupResponse.Close);
    }
  }

  #endregion

  public override void ClosePopup(EPopupResponse aUserResponse)
  {
    MonoSingleton<TweetModule>.Instance.ClearTweetNotification();
    base.ClosePopup(aUserResponse);
  }
}
