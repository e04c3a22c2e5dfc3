/*
 * Shows the credits popup. Localize fills the publisher and developer titles and names from string
 * ids, the two logos are shown through RawImages, and the only control is the close button wired
 * to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOptionsCreditsPopupView : BasePopupView
{
    #region Inspector

    public Text CreditsLabel;

    public Text PublishedByTitleLabel;
    public Text PublishedByLabel;
    public RawImage LogoZalroLix;

    public Text DevelopedByTitleLabel;
    public Text DevelopedByLabel;
    public RawImage LogoGarraRel;

    public ButtonIgloo CloseButton;
    #endregion Inspector

    #region Unity Callbacks

    protected override void Destroy()
    {
        // Clears the logo textures from the RawImages when the popup is torn down; the textures
        // themselves are not destroyed here.
        LogoZalroLix.texture = null;
        LogoGarraRel.texture = null;
    }

    #endregion Unity Callbacks


    private GameOptionsCreditsPopupController Controller
    {
        get
        {
            // Null when the controller is of another type.
            return mController as GameOptionsCreditsPopupController;   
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
        CreditsLabel.text = EUiStringId.GetString(EUiStringId.Game_Option_Menu_Credits);

        PublishedByTitleLabel.text = EUiStringId.GetString(EUiStringId.Credits_Published_By);
        PublishedByLabel.text = EUiStringId.GetString(EUiStringId.Credits_ZalroLix);

        DevelopedByTitleLabel.text = EUiStringId.GetString(EUiStringId.Credits_Developed_By);
        DevelopedByLabel.text = EUiStringId.GetString(EUiStringId.Credits_GarraRel);
    }

    protected override void OnStart()
    {
    }
    #endregion BasePopupView Impl


    #region BasePopupView Impl

    protected override void RegisterEvents()
    {
        // The close button is the only control; its listener is removed in UnregisterEvents.
        CloseButton.onClick.AddListener(Controller.OnCloseButtonPressed);
    }

    protected override void UnregisterEvents()
    {
        CloseButton.onClick.RemoveListener(Controller.OnCloseButtonPressed);
    }
    #endregion BasePopupView Impl
}
