/*
 * Hides the showdown HUD's navigation menu and background and pauses the convention while the
 * popup is open, and ClosePopup restores them. The play-ad button shows loading and requests an ad
 * whose result closes the popup with Okay or Close. The close button cancels any pending ad
 * request first.
 */
using BelmeZa;
using UnityEngine;

[RequireComponent(typeof(FairyGuyPopupView))]
public class FairyGuyPopupController : BasePopupController {
    ShowdownHUDView mHud;

    protected override void OnModelReady()
    {
        base.OnModelReady();
        mHud = MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDView>();
        mHud.ToggleNavigationMenu(false);
        mHud.HideBackground();
    }

    protected override void OnStart()
    {
        base.OnStart();
        MonoSingleton<ConventionModule>.Instance.PauseConvention();
    }

    public override void ClosePopup(EPopupResponse aUserResponse)
    {
        mHud.ToggleNavigationMenu(true);
        mHud.ShowBackground();

        // The convention is resumed only if its singleton still exists.
        if (MonoSingleton<ConventionModule>.IsInstantiated)
        {
            MonoSingleton<ConventionModule>.Instance.ResumeConvention();
        }

        base.ClosePopup(aUserResponse);
    }
    
    public void OnPlayAdButtonClicked()
    {
        ((FairyGuyPopupView)mView).DisplayLoading();
        MonoSingleton<AdManager>.Instance.RequestAd(OnAdClosed);
    }

    private void OnAdClosed(bool aResult)
    {
        ClosePopup(aResult ? EPopupResponse.Okay : EPopupResponse.Close);
    }

    public void OnCloseButtonClicked()
    {
        MonoSingleton<AdManager>.Instance.CancelAdRequest();
        ClosePopup(EPopupResponse.Cancel);
    }
}
