/*
 * Closes the credits popup with an Accept response when its close button is pressed.
 */
using UnityEngine;

[RequireComponent(typeof(GameOptionsCreditsPopupView))]
public class GameOptionsCreditsPopupController : BasePopupController
{

    #region Event Callbacks

    public void OnCloseButtonPressed()
    {
        ClosePopup(EPopupResponse.Accept);
    }

    #endregion Event Callbacks
}
