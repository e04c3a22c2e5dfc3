using System;
using BelmeZa;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The options popup of the running convention and the popups it opens.</summary>
public class OptionsTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    /// <summary>The shown popup of that view, ten frames on (past the buttons' shared cooldown).</summary>
    private static T Shown<T>() where T : Component
    {
        T found = null;
        Assert.True(GameRun.Until(() => (found = Object.FindObjectOfType<T>()) != null, 60));
        GameRun.Until(() => false, 10);
        return found;
    }

    private static void Closed<T>() where T : Component
    {
        Assert.True(GameRun.Until(() => Object.FindObjectOfType<T>() == null, 30));
        GameRun.Until(() => false, 10);
    }

    /// <summary>
    /// The HUD's options button opens the options (the convention paused): about, credits and help open over
    /// them and close, a gift code is refused by the server, and the music and effect volumes chosen are saved
    /// on close and set on the audio at the next start.
    /// </summary>
    [Fact]
    public void OptionsOpenTheirPopupsRefuseAGiftCodeAndKeepTheVolumesAfterARestart()
    {
        GameRun.StartConvention();
        ShowdownHUDView hud = HUDManager.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDView>();
        GameScreens.Tap(hud.transform.Find("OptionButton").GetComponent<ButtonIgloo>());
        GameOptionsPopupView options = Shown<GameOptionsPopupView>();
        Assert.True(ConventionModule.Instance.IsConventionPaused);
        Assert.Equal(1f, options.MusicSlider.value);

        GameScreens.Tap(options.AboutButton);
        GameOptionsAboutPopupView about = Shown<GameOptionsAboutPopupView>();
        Assert.Equal(EUiStringId.Ui_Game_Settings_About_Mit_License, about.MitLicenseLabel.text);
        GameScreens.Tap(about.CloseButton);
        Closed<GameOptionsAboutPopupView>();

        GameScreens.Tap(options.CreditsButton);
        GameOptionsCreditsPopupView credits = Shown<GameOptionsCreditsPopupView>();
        Assert.Equal(EUiStringId.Credits_Developed_By, credits.DevelopedByTitleLabel.text);
        GameScreens.Tap(credits.CloseButton);
        Closed<GameOptionsCreditsPopupView>();

        // The help's pages in their order, the next of the last being the first.
        GameScreens.Tap(options.HelpButton);
        GameOptionsHelpPopupView help = Shown<GameOptionsHelpPopupView>();
        Assert.Equal("1/2", help.PaginationLabel.text);
        Assert.Equal("help_page_01_title", help.PageTitleLabel.text);
        GameScreens.Tap(help.NextButton);
        GameRun.Until(() => false, 10);
        Assert.Equal("help_page_02_description", help.PageDescriptionLabel.text);
        GameScreens.Tap(help.NextButton);
        GameRun.Until(() => false, 10);
        Assert.Equal("1/2", help.PaginationLabel.text);
        GameScreens.Tap(help.CloseButton);
        Closed<GameOptionsHelpPopupView>();

        GameScreens.Tap(options.GiftButton);
        Assert.True(options.GiftCodePopup.activeSelf);
        options.GiftCodeInput.text = "FREEGEMS";
        GameScreens.Tap(options.GiftRedeemButton);
        Assert.True(GameRun.Until(() => options.GiftCodeErrorLabel.text != "", 300));
        Assert.Equal("Unknown Error, Please Try Again.", options.GiftCodeErrorLabel.text);

        options.MusicSlider.value = 0.25f;
        options.SfxSlider.value = 0.5f;
        GameScreens.Tap(options.CloseButton);
        Closed<GameOptionsPopupView>();
        Assert.False(ConventionModule.Instance.IsConventionPaused);

        GameRun.Restart();
        Assert.Equal(0.25f, ConManAudioManager.Instance.GetCategoryVolume(ESoundCategory.Music.ToString()));
        Assert.Equal(0.5f, ConManAudioManager.Instance.GetCategoryVolume(ESoundCategory.Sfx.ToString()));
    }
}
