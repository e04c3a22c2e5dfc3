/*
 * Runs the bag-opening popup. It builds the model from ConBagPopupData, saves the current state,
 * and after a DelayCall of 2 pauses saving and starts opening bags one at a time. OnConBagEmptied
 * discards the open bag and moves on. When no bag is pending, the view collects all rewards, and
 * OnAllRewardsCollected logs the golden bags and closes the popup.
 */
using DG.Tweening;
using BelmeZa;
using UnityEngine;

[RequireComponent(typeof(ConBagPopupView))]
public class ConBagPopupController : BasePopupController
{
    #region Inspector

    public ConBagPopupView View
    {
        get { return (ConBagPopupView) mView; }
    }

    public ConBagPopupModel Model
    {
        get { return (ConBagPopupModel) mModel; }
    }

    #endregion

    protected override void CreateModel()
    {
        ConBagPopupModel model = AddModel<ConBagPopupModel>();
        model.PopupData = (ConBagPopupData) PopupData;
    }

    protected override void OnModelReady()
    {
        base.OnModelReady();

        // The state is saved before any bag opens; saving is then paused in OpenFirstConBag while
        // the bags are processed.
        MonoSingleton<SaveModule>.Instance.SaveCurrentState(true);
        MonoSingleton<ApplicationManager>.Instance.DelayCall(OpenFirstConBag, 2);
    }

    private void OpenFirstConBag()
    {
        MonoSingleton<SaveModule>.Instance.PauseSaveProcess();
        ProceedWithNextConBag();
    }

    public override bool ExecuteBackButton()
    {
        // Back asks whether to quit the game instead of closing the popup.
        ConManScreenManager.Instance.AskToQuitGame(false);
        return true;
    }

    public void OnConBagEmptied()
    {
        Model.DiscardOpenedConBag();
        ProceedWithNextConBag();
    }

    public void OnAllRewardsCollected()
    {
        int goldenBagCount = Model.ReceivedGoldenConBags;
        
        // Logs one LogEvent(true) per golden bag received; a count of zero logs nothing.
        for (int i= 0; i< goldenBagCount; i++)
        {
            UniRate.Instance.LogEvent(true);
        }
        
        Resources.UnloadUnusedAssets();
        ClosePopup(EPopupResponse.Confirm);
    }

    /// <summary>
    /// Both the first open and each emptied bag come through here. Each pass either grabs and opens
    /// the next bag or ends with the collection step.
    /// </summary>
    private void ProceedWithNextConBag()
    {
        if (Model.IsPendingConBag)
        {
            Model.GrabNextConBag();
            View.OpenActiveConBag();
        }
        else
        {
            View.CollectAllRewards();
        }
    }
}
