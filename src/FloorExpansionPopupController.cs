/*
 * Asks the player to confirm a floor expansion: each button raises its event for listeners, then
 * closes the popup with Accept or Cancel, and the back button counts as No.
 */
using BelmeZa;
using UnityEngine;

[RequireComponent(typeof (FloorExpansionPopupView))]
public class FloorExpansionPopupController : BasePopupController {

    #region Callback Declaration
    public delegate void ButtonPressed();
    /// <summary>
    /// Events start with an empty delegate, so raising them needs no null check.
    /// </summary>
    public event ButtonPressed OnYesButtonClicked = delegate { };
    public event ButtonPressed OnNoButtonClicked = delegate { };
    #endregion Callback Declaration

    #region Event Callbacks

    public void OnYesButtonClick()
    {
        OnYesButtonClicked();
        ClosePopup(EPopupResponse.Accept);
    }

    public void OnNoButtonClick()
    {
        OnNoButtonClicked();
        ClosePopup(EPopupResponse.Cancel);
    }

    public override bool ExecuteBackButton()
    {
        OnNoButtonClick();
        return true;
    }

    #endregion Event Callbacks
}
