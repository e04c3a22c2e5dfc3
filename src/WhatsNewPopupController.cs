/*
 * Pauses the convention on start and forwards arrow presses to the view. On close it records the
 * last seen news version, unloads unused assets, resumes the convention and closes the popup.
 */
using BelmeZa;
using UnityEngine;

[RequireComponent(typeof(WhatsNewPopupView))]
public class WhatsNewPopupController : BasePopupController
{
  protected override void OnStart()
  {
    base.OnStart();
    MonoSingleton<ConventionModule>.Instance.PauseConvention();
  }

  WhatsNewPopupView View
  {
    get
    {
      return (WhatsNewPopupView) mView;
    }
  }

  public void OnPreviousArrowPressed()
  {
    View.NavigateToPreviousImage();
  }

  public void OnNextArrowPressed()
  {
    View.NavigateToNextImage();
  }

  public void OnCloseButtonPressed()
  {
    MonoSingleton<NewsModule>.Instance.SaveLastSeenWhatsNewVersion();

    Resources.UnloadUnusedAssets();
    MonoSingleton<ConventionModule>.Instance.ResumeConvention();

    ClosePopup(EPopupResponse.Close);
  }
}
