/*
 * Maps the close button to a Close response and the accept button to Accept.
 */
using UnityEngine;

[RequireComponent(typeof(GenericMessagePopupView))]
public class GenericMessagePopupController : BasePopupController
{
    public void OnCloseButtonPressed()
    {
        ClosePopup(EPopupResponse.Close);
    }

    public void OnAcceptButtonPressed()
    {
        ClosePopup(EPopupResponse.Accept);
    }
}
