using UnityEngine;
using UnityEngine.UI;
using BelmeZa;
using BelmeZa.CommonInterface;

[RequireComponent(typeof(GameOptionsPopupView))]
public partial class GameOptionsPopupController : BasePopupController
{
    // The button handlers below stand also in GameOptionsPopupController.cs, whose copy is built.
#if GAME_OPTIONS_POPUP_HANDLERS_2
    /// <summary>
    /// Closing with Close keeps this distinct from an Accept response.
    /// </summary>
    public void OnCloseButtonPressed()
    {
        ClosePopup(EPopupResponse.Close);
    }

    public void OnSyncCloudButtonPressed()
    {
        CloudManager.SyncDataCallback syncDataCallback = delegate(bool success)
        {
            MonoSingleton<SaveModule>.Instance.PostSave();
        };
        MonoSingleton<SaveModule>.Instance.ForceSave();
        // The save is forced before the upload starts, so the upload carries the latest local
        // state. PostSave runs whether or not the upload succeeded.
        MonoSingleton<CloudManager>.Instance.ForceUpload(syncDataCallback);
    }

    public void OnAboutButtonPressed()
    {
        ConManScreenManager.Instance.DisplayPopup(EScreen.PopupGameOptionsAbout);
    }

    /// <summary>
    /// The credits button only closes this popup and opens nothing else.
    /// </summary>
    public void OnCreditsButtonPressed()
    {
        ClosePopup();
    }

    public void OnHelpButtonPressed()
    {
        ConManScreenManager.Instance.DisplayPopup(EScreen.PopupGameOptionsHelp);
    }

#endif

    #region INITIALIZATION

    protected override void CreateModel()
    {
        AddModel<GameOptionsPopupModel>();
    }

    #endregion // INITIALIZATION
}
