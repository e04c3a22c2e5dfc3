/*
 * Handles the actions of the save-selection screen: loading a chosen slot and launching the
 * convention once it has loaded, confirming and deleting a slot, and writing a configured exported
 * save into a slot. Injection spans two calls: the inject button stores the target slot, and the
 * later choice of export writes into it. After a delete or an injection it asks the view to
 * redraw.
 */
using BelmeZa;
using UnityEngine;

[RequireComponent(typeof(SaveSelectionView))]
public class SaveSelectionController : BaseController<SaveSelectionView>
{
    private int mInjectionIndex;

    protected override void Destroy()
    {
    }

    public override bool ExecuteBackAction()
    {
        return true;
    }

    protected override void OnStart()
    {
    }

    public void OnSaveStateSelected(int aSaveStateIndex)
    {
        // Subscribing before the load request means a load that raises SaveStateLoaded immediately
        // is still caught.
        MonoSingleton<SaveModule>.Instance.SaveStateLoaded += OnSaveStateReady;
        MonoSingleton<SaveModule>.Instance.LoadSaveState(aSaveStateIndex);
    }

    private static void OnSaveStateReady(GenericSaveState aSaveState)
    {
        // The handler removes itself, so each selection reacts only to the next load event.
        MonoSingleton<SaveModule>.Instance.SaveStateLoaded -= OnSaveStateReady;

        // Launch convention.
        if (aSaveState != null)
        {
                MonoSingleton<ConventionModule>.Instance.LaunchConvention();
        }
    }

    public void OnDeleteSaveStateButtonClicked(int aSaveStateIndex)
    {
        var popupData = new GenericQuestionPopupData
        {
            TitleText = EUiStringId.GetString("Please confirm"),
            MessageText = EUiStringId.GetString("Do you really want to delete this Save State?"),
            CancelButtonText = EUiStringId.GetString(EUiStringId.General_Button_Cancel),
            AcceptButtonText = EUiStringId.GetString(EUiStringId.General_Button_Okay),
            PopupClosedCallback =
                aPopupResponse => OnDeleteConfirmationClosed(aPopupResponse, aSaveStateIndex)
        };
        MonoSingleton<PopupManager>.Instance.ShowPopup(popupData);
    }

    private void OnDeleteConfirmationClosed(PopupResponse aPopupResponse, int aSaveStateIndex)
    {
        // Any response other than Accept leaves the slot untouched.
        if (aPopupResponse != EPopupResponse.Accept)
        {
            return;
        }
        MonoSingleton<SaveModule>.Instance.DeleteSaveState(aSaveStateIndex);
        // OnModelUpdated re-renders every slot from SaveModule, so the deleted slot is redrawn
        // with its new state.
        View.OnModelUpdated(mModel);
    }

    public void OnInjectSaveStateButtonClicked(int aSaveStateIndex)
    {
        // Kept until OnInjectionSelected names which export to write into this slot.
        mInjectionIndex = aSaveStateIndex;
        View.DisplayInjectionWindow();
    }

    public void OnInjectionSelected(int aInjectionIndex)
    {
        var saveStateExport = MonoSingleton<SaveModule>.Instance.Configuration.saveStateExportList[aInjectionIndex];
        MonoSingleton<SaveModule>.Instance.InjectSaveState(mInjectionIndex, saveStateExport.saveStateJson);
        View.RefreshSaveState(mInjectionIndex);
        View.HideInjectionWindow();
    }
}
