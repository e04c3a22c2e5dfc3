/*
 * Tests popups shown through the PopupManager singleton, using the generic message and question
 * screens that GameScreens sets up. Each test starts the screen harness, registers the popup
 * screen, shows a popup from a data object and waits for its view. It then taps buttons and steps
 * frames to check the response passed to PopupClosedCallback, the layer the screen was placed
 * under and the count of active popups.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using Xunit;

/// <summary>Popups through PopupManager: the generic message and question popups and their answers.</summary>
public class PopupTests
{
    [Fact]
    public void MessagePopupShowsItsTextsAndAnswersWithTheButtonTapped()
    {
        GameScreens.Start();
        GameScreens.AddMessagePopup(EScreen.PopupGenericMessage);
        PopupResponse response = null;
        UIScreen loaded = null;

        PopupManager.Instance.ShowPopup(new GenericMessagePopupData
        {
            TitleText = "Saved",
            MessageText = "Your game is saved.",
            ButtonText = "Okay",
            IsCloseButtonHidden = true,
            PopupClosedCallback = aResponse => response = aResponse,
            ScreenLoadedCallback = aScreen => loaded = aScreen,
        });
        // The popup counts as active at once, before its screen has been shown.
        Assert.Equal(1, PopupManager.Instance.ActivePopupsCount);
        GenericMessagePopupView view = GameScreens.WaitShown(EScreen.PopupGenericMessage).GetComponent<GenericMessagePopupView>();

        // ScreenLoadedCallback received the same screen that is shown, placed under the
        // ScreenPopup layer by default.
        Assert.Same(loaded, GameScreens.Shown(EScreen.PopupGenericMessage));
        Assert.Equal("1 - ScreenPopup", loaded.transform.parent.name);
        Assert.Equal("Saved", view.TitleLabel.text);
        Assert.Equal("Your game is saved.", view.MessageLabel.text);
        Assert.Equal("Okay", GameScreens.Label(view.AcceptButton));
        // IsCloseButtonHidden leaves the close button's object inactive.
        Assert.False(view.CloseButton.gameObject.activeSelf);

        GameScreens.Tap(view.AcceptButton);
        EngineLoop.Run(3);

        // The response compares equal to the EPopupResponse it carries, and it keeps the popup's
        // screen as its controller.
        Assert.True(response == EPopupResponse.Accept);
        Assert.Same(loaded, response.PopupController);
        // After the accept tap and three frames, the popup is closed and no longer counted.
        Assert.Null(GameScreens.Shown(EScreen.PopupGenericMessage));
        Assert.Equal(0, PopupManager.Instance.ActivePopupsCount);
    }

    [Fact]
    public void QuestionPopupDuringLoadingGoesToItsTargetLayerAndAnswersCancel()
    {
        GameScreens.Start();
        GameScreens.AddQuestionPopup(EScreen.PopupGenericQuestionLoading);
        PopupResponse response = null;

        PopupManager.Instance.ShowPopup(new GenericQuestionPopupData
        {
            TitleText = "Retry?",
            CancelButtonText = "No",
            AcceptButtonText = "Yes",
            IsDuringLoading = true,
            TargetLayer = GameScreens.Layer(ELayer.Foreground),
            PopupClosedCallback = aResponse => response = aResponse,
        });
        GenericQuestionPopupView view = GameScreens.WaitShown(EScreen.PopupGenericQuestionLoading).GetComponent<GenericQuestionPopupView>();

        // TargetLayer replaces the default layer, so the view sits under Foreground.
        Assert.Equal("4 - Foreground", view.transform.parent.name);
        Assert.Equal("No", GameScreens.Label(view.CancelButton));
        Assert.Equal("Yes", GameScreens.Label(view.AcceptButton));

        GameScreens.Tap(view.CancelButton);
        EngineLoop.Run(3);

        // A cancel tap answers Cancel, which compares unequal to Accept.
        Assert.True(response == EPopupResponse.Cancel);
        Assert.True(response != EPopupResponse.Accept);
        Assert.Null(GameScreens.Shown(EScreen.PopupGenericQuestionLoading));
    }

    [Fact]
    public void KeptOpenPopupAnswersEachTapAndStays()
    {
        GameScreens.Start();
        GameScreens.AddMessagePopup(EScreen.PopupGenericMessage);
        List<EPopupResponse> answers = new List<EPopupResponse>();

        // With IsKeptOpen, each tap answers through PopupClosedCallback while the popup stays
        // shown and counted as active.
        PopupManager.Instance.ShowPopup(new GenericMessagePopupData
        {
            IsKeptOpen = true,
            PopupClosedCallback = aResponse => answers.Add(aResponse.UserResponse),
        });
        GenericMessagePopupView view = GameScreens.WaitShown(EScreen.PopupGenericMessage).GetComponent<GenericMessagePopupView>();

        GameScreens.Tap(view.AcceptButton);
        EngineLoop.Run(10);
        GameScreens.Tap(view.AcceptButton);
        EngineLoop.Run(3);

        Assert.Equal(new[] { EPopupResponse.Accept, EPopupResponse.Accept }, answers);
        Assert.NotNull(GameScreens.Shown(EScreen.PopupGenericMessage));
        Assert.Equal(1, PopupManager.Instance.ActivePopupsCount);
    }

    [Fact]
    public void ClosingATypeClosesItsOpenPopupsAndTheOneStillLoading()
    {
        GameScreens.Start();
        GameScreens.AddMessagePopup(EScreen.PopupGenericMessage);
        List<string> answers = new List<string>();

        PopupManager.Instance.ShowPopup(new GenericMessagePopupData { PopupClosedCallback = aResponse => answers.Add("first " + aResponse) });
        GameScreens.WaitShown(EScreen.PopupGenericMessage);
        // The second popup is not waited for, so ClosePopupByType must also reach a popup whose
        // screen may not be shown yet.
        PopupManager.Instance.ShowPopup(new GenericMessagePopupData { PopupClosedCallback = aResponse => answers.Add("second " + aResponse) });
        Assert.Equal(2, PopupManager.Instance.ActivePopupsCount);

        PopupManager.Instance.ClosePopupByType(EScreen.PopupGenericMessage);
        EngineLoop.Run(10);

        // Both popups get Close, in the order they were opened, and none stays active.
        Assert.Equal(new[] { "first Close", "second Close" }, answers);
        Assert.Null(GameScreens.Shown(EScreen.PopupGenericMessage));
        Assert.Equal(0, PopupManager.Instance.ActivePopupsCount);
    }
}
