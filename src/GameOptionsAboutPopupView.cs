/*
 * Shows the About popup with its license texts and a hyperlink button. Both the link text and the
 * address the controller opens come from the inspector-set NCalcUrl.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOptionsAboutPopupView : BasePopupView
{
    #region Inspector

    public Text AboutLabel;
    public ButtonIgloo CloseButton;

    public Text TitleLabel;
    public Text MitLicenseLabel;

    public Text NCalcHyperlinkLabel;
    public Button NCalcHyperlinkButton;
    
    /// <summary>
    /// Set in the inspector; read by Localize for the label and by the controller when the link is
    /// pressed.
    /// </summary>
    public string NCalcUrl;
    #endregion Inspector

    #region Member Variables
    #endregion Member Variables

    #region Unity Callbacks

    protected override void Destroy()
    {

    }

    #endregion Unity Callbacks


    private GameOptionsAboutPopupController Controller
    {
        get
        {
            // Null when the controller is of another type, so the listeners below need this
            // popup's own controller.
            return mController as GameOptionsAboutPopupController;   
        }
    }

    #region BasePopupView Impl

    public override void OnModelInitialized(BaseModel aModel)
    {
    }

    public override void OnModelReady(BaseModel aModel)
    {

    }

    public override void OnModelUpdated(BaseModel aModel)
    {

    }

    protected override void Localize()
    {

        AboutLabel.text = EUiStringId.GetString(EUiStringId.Game_Option_Menu_About);
        TitleLabel.text = EUiStringId.GetString(EUiStringId.Ui_Game_Settings_About_Mit_Text);
        MitLicenseLabel.text = EUiStringId.GetString(EUiStringId.Ui_Game_Settings_About_Mit_License);
        // The label shows the raw address and is not localized.
        NCalcHyperlinkLabel.text = NCalcUrl;
    }

    protected override void OnStart()
    {
    }
    #endregion BasePopupView Impl


    #region BasePopupView Impl

    protected override void RegisterEvents()
    {
        // Both listeners are removed again in UnregisterEvents.
        CloseButton.onClick.AddListener(Controller.OnCloseButtonPressed);
        NCalcHyperlinkButton.onClick.AddListener(Controller.OnNCalcHyperlinkPressed);
    }

    protected override void UnregisterEvents()
    {
        CloseButton.onClick.RemoveListener(Controller.OnCloseButtonPressed);
        NCalcHyperlinkButton.onClick.RemoveListener(Controller.OnNCalcHyperlinkPressed);
    }
    #endregion BasePopupView Impl
}
