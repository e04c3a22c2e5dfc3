/*
 * Handles the About popup's buttons: closing accepts the popup, and the hyperlink opens the view's
 * NCalcUrl through Application.OpenURL.
 */
using UnityEngine;

[RequireComponent(typeof(GameOptionsAboutPopupView))]
public class GameOptionsAboutPopupController : BasePopupController
{

    #region Event Callbacks

    public void OnCloseButtonPressed()
    {
        ClosePopup(EPopupResponse.Accept);
    }

    public void OnNCalcHyperlinkPressed()
    {
        string licenseUrl = ((GameOptionsAboutPopupView)mView).NCalcUrl;
        Application.OpenURL(licenseUrl);
    }

    #endregion Event Callbacks
}
