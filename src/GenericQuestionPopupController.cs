/*
 * Maps the question popup's cancel button to a Cancel response and its accept button to Accept.
 */
using UnityEngine;

[RequireComponent(typeof(GenericQuestionPopupView))]
public class GenericQuestionPopupController : BasePopupController
{
    public void OnCancelButtonPressed()
    {
        ClosePopup(EPopupResponse.Cancel);
    }

    public void OnAcceptButtonPressed()
    {
        ClosePopup(EPopupResponse.Accept);
    }
}
