/*
 * Draws the task interaction HUD. It shows the rush price and the remaining time, and keeps a
 * spawned pointer on the staff member's position. Two coroutines started in OnModelInitialized run
 * until Destroy stops them: one moves the pointer every frame, the other refreshes the time and
 * price every second. Button clicks are forwarded to the controller.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TaskTargetInteractionHUDView : BaseView
{
    public GameObject MainMenu;

    public ButtonIgloo RushTaskButton;
    public GameObject RushTaskConfirmationMenu;
    public ButtonIgloo ConfirmationRushTaskButton;
    public ButtonIgloo CancelRushTaskButton;

    public GameObject StaffPointerGO;

    public Text ConfirmLabel;
    public Text SpeedUpPrice;
    public Text SpeedUpPriceConfirmation;
    public Text TimeLeft;

    public GameObject mStaffPointer;

    private TaskTargetInteractionHUDController Controller
    {
        get
        {
            return mController as TaskTargetInteractionHUDController;
        }
    }

    /// <summary>
    /// Rushing takes two steps: this click only swaps the main menu for the confirmation menu.
    /// </summary>
    private void OnRushTaskButtonClicked()
    {
        MainMenu.SetActive(false);
        RushTaskConfirmationMenu.SetActive(true);
    }

    private void OnConfirmationRushTaskButtonClicked()
    {
        Controller.RushTaskConfirmed();
    }

    /// <summary>
    /// Cancel closes the whole HUD through the controller rather than returning to the main menu.
    /// </summary>
    private void OnCancelRushTaskButtonClicked()
    {
        Controller.Close();
    }

    /// <summary>
    /// The pointer is created once and then follows the target transform every frame. The loop ends
    /// only when Destroy calls StopAllCoroutines.
    /// </summary>
    private IEnumerator PointStaffCoroutine()
    {
        mStaffPointer = Instantiate(StaffPointerGO);

        while (true)
        {
            if (mStaffPointer != null)
            {
                mStaffPointer.transform.position = Controller.Model.Data.StaffLocaliserTransform.position;
            }

            yield return null;
        }
    }

    private IEnumerator UpdateTimeLeft()
    {
        while (true)
        {
            // When time runs out the HUD is closed, but the loop keeps refreshing the labels until
            // the coroutines are stopped.
            if (Controller.Model.RemainingTime <= 0)
            {
                Controller.Close();
            }

	        // The rush price follows the time left, rounded to whole units: 12.6 becomes 13.
	        int price = EconomyModule.Instance.GetRushCostForRemainingTime( Mathf.RoundToInt(Controller.Model.RemainingTime ));            
	        TimeLeft.text = TimeFormatUtil.FormatTimeFromValue(Controller.Model.RemainingTime);;
	        SpeedUpPrice.text = SpeedUpPriceConfirmation.text = price <= 0 
		        ? EconomyModule.Instance.FreeText 
		        : LocalizationUtil.Format(price);
	        
	        yield return new WaitForSeconds(1f);
        }
    }

    protected override void Destroy()
    {
        Destroy(mStaffPointer);

        // These removals match the listeners added in RegisterEvents.
        RushTaskButton.onClick.RemoveListener(OnRushTaskButtonClicked);
        ConfirmationRushTaskButton.onClick.RemoveListener(OnConfirmationRushTaskButtonClicked);
        CancelRushTaskButton.onClick.RemoveListener(OnCancelRushTaskButtonClicked);

        StopAllCoroutines();

        Destroy(mStaffPointer);
    }

    public override void OnModelInitialized(BaseModel aModel)
    {
        // With no data, nothing is populated and neither coroutine starts.
        if (Controller.Model.Data != null)
        {
            int cost = Controller.Model.SpeedUpCost;
	        
            SpeedUpPrice.text = SpeedUpPriceConfirmation.text = cost <= 0
                ? EconomyModule.Instance.FreeText
                : LocalizationUtil.Format(cost);


            RushTaskButton.gameObject.SetActive(Controller.Model.IsRushTaskButtonDisplayed);

            // Affordability is checked once, when the HUD opens, and is not refreshed as the price
            // changes.
            RushTaskButton.interactable = Controller.Model.CanRushTask;

            StartCoroutine(PointStaffCoroutine());
            StartCoroutine(UpdateTimeLeft());
        }
    }

    public override void OnModelReady(BaseModel aModel)
    {
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
    }

    protected override void Localize()
    {
        ConfirmLabel.text = EUiStringId.GetString(EUiStringId.Ui_Generic_Task_Speedup_For);
    }

    protected override void OnStart()
    {
    }

    protected override void RegisterEvents()
    {
        RushTaskButton.onClick.AddListener(OnRushTaskButtonClicked);
        ConfirmationRushTaskButton.onClick.AddListener(OnConfirmationRushTaskButtonClicked);
        CancelRushTaskButton.onClick.AddListener(OnCancelRushTaskButtonClicked);
    }
}
