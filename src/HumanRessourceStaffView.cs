using System.Collections;
using System.Collections.Generic;
using com.garrarel.conman.inventory.staff.task;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail screen of one staff type: the job name, the hired members (one button each, the
/// selected one highlighted), hiring cost and open jobs, and the selected member's panel (its
/// task and time left while tasking, its name, remaining tasks and a button per task otherwise).
/// </summary>
public class HumanRessourceStaffView : BaseView
{
    /// <summary>
    /// Which panel the selected member shows.
    /// </summary>
    public enum EDisplays
    {
        NoStaffSelected,
        ClickedOwnedOnTaskStaff,
        ClickedOwnedNotTaskingStaff,
        JustClickedOwnedNotTaskingStaff
    }

    public Text m_NavigationMenuStaffJobNameText;
    public Text m_StaffNameText;
    public Text m_StaffDescriptionText;
    public Text m_RemainingTaskCountText;
    public Text m_TaskTimeLeftText;
    public Image m_TaskTimeLeftGauge;
    public Text m_HiringCostText;
    public Text m_AvailableJobsText;

    public GameObject m_OnTaskPanel;
    public GameObject m_NotTaskingPanel;
    public GameObject m_HireButton;

    /// <summary>
    /// One button per hired member is cloned from this template under the list container.
    /// </summary>
    public Transform m_StaffListContainer;
    public Button m_StaffButtonTemplate;

    /// <summary>
    /// One button per task of the selected member is cloned from this template under the
    /// not-tasking panel; a click assigns the task.
    /// </summary>
    public Button m_TaskButtonTemplate;

    private readonly List<Button> mStaffButtonList = new List<Button>();
    private readonly List<Button> mTaskButtonList = new List<Button>();
    private EDisplays mDisplay = EDisplays.NoStaffSelected;
    private Coroutine mPopulateCoroutine;

    private HumanRessourceStaffController Controller
    {
        get { return mController as HumanRessourceStaffController; }
    }

    public string GetStaffTypeString(EStaffs aType)
    {
        switch (aType)
        {
            case EStaffs.Maintenance: return EUiStringId.GetString(EUiStringId.Staff_Maintenance_Title);
            case EStaffs.Security: return EUiStringId.GetString(EUiStringId.Staff_Security_Title);
            case EStaffs.Promo: return EUiStringId.GetString(EUiStringId.Staff_Promo_Title);
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Rebuilds the member list and selects aSelectedId (-1: nobody).
    /// </summary>
    public void PopulateStaffScrollList(int aSelectedId)
    {
        if (mPopulateCoroutine != null)
        {
            StopCoroutine(mPopulateCoroutine);
        }
        mPopulateCoroutine = StartCoroutine(PopulateStaffScrollListCoroutine(aSelectedId));
    }

    private IEnumerator PopulateStaffScrollListCoroutine(int aSelectedId)
    {
        foreach (Button lButton in mStaffButtonList)
        {
            Destroy(lButton.gameObject);
        }
        mStaffButtonList.Clear();

        var lModel = (HumanRessourceStaffModel) Controller.Model;
        List<IStaffScrollItem> lStaffList = lModel.OwnedStaffList ?? new List<IStaffScrollItem>();

        foreach (IStaffScrollItem lItem in lStaffList)
        {
            var lStaff = lItem as AbstractStaffController;
            if (lStaff == null || m_StaffButtonTemplate == null)
            {
                continue;
            }

            Button lButton = Instantiate(m_StaffButtonTemplate, m_StaffListContainer, false);
            lButton.gameObject.SetActive(true);
            int lId = lStaff.Properties.Id;
            lButton.onClick.AddListener(() => Controller.UpdateSelectedStaff(lId));
            Text lLabel = lButton.GetComponentInChildren<Text>();
            if (lLabel != null)
            {
                lLabel.text = lStaff.Properties.Name;
            }
            mStaffButtonList.Add(lButton);

            // One member per frame, as the list may be long.
            yield return null;
        }

        if (aSelectedId >= 0)
        {
            Controller.UpdateSelectedStaff(aSelectedId);
        }
        else
        {
            UpdateDisplay(EDisplays.NoStaffSelected);
        }
    }

    /// <summary>
    /// The hire button: nothing with no open job; short of the hiring currency, the popup shows the
    /// missing amount (as the rush does); otherwise the controller hires.
    /// </summary>
    public void OnHireButtonClicked()
    {
        var lModel = (HumanRessourceStaffModel) Controller.Model;
        if (lModel.OwnedStaffCount >= lModel.AvailableStaffCount)
        {
            return;
        }
        Currency lCurrency = InventoryModule.Instance.GetCurrency(lModel.StaffHiringCostCurrency);
        if (!lCurrency.IsEnoughFund(lModel.StaffHiringCost))
        {
            PopupManager.Instance.ShowNotEnoughCurrencyPopup(lModel.StaffHiringCostCurrency, lModel.StaffHiringCost - lCurrency.Quantity);
            return;
        }
        Controller.HireStaff();
    }

    public void UpdateDisplay(EDisplays aDisplay)
    {
        mDisplay = aDisplay;
        RefreshSelectedStaff();
        PopulateTaskList();
    }

    /// <summary>
    /// Rebuilds the task buttons of the selected member while the not-tasking panel shows. Only
    /// promo staff get them: their tasks (the survey, the fan bus) need no floor target, while the
    /// others' tasks are given from their target on the floor.
    /// </summary>
    private void PopulateTaskList()
    {
        foreach (Button lButton in mTaskButtonList)
        {
            Destroy(lButton.gameObject);
        }
        mTaskButtonList.Clear();

        HumanRessourceStaffModel lModel = (HumanRessourceStaffModel) Controller.Model;
        if (!m_NotTaskingPanel.activeSelf || lModel.SelectedStaffType != EStaffs.Promo)
        {
            return;
        }

        foreach (StaffTask lTask in lModel.SelectedStaffTaskList)
        {
            Button lButton = Instantiate(m_TaskButtonTemplate, m_NotTaskingPanel.transform, false);
            lButton.gameObject.SetActive(true);
            ETasks lTaskType = (ETasks) lTask.referenceId;
            lButton.onClick.AddListener(() => Controller.AssignTask(lTaskType));
            lButton.GetComponentInChildren<Text>().text = mLocalizer.GetStringOrElse(lTask.nameLocalizationId);
            mTaskButtonList.Add(lButton);
        }
    }

    private void RefreshSelectedStaff()
    {
        var lModel = Controller != null ? (HumanRessourceStaffModel) Controller.Model : null;
        bool lHasSelection = lModel != null && lModel.mSelectedStaff != null && mDisplay != EDisplays.NoStaffSelected;
        bool lIsOnTask = lHasSelection && mDisplay == EDisplays.ClickedOwnedOnTaskStaff;

        SetActive(m_OnTaskPanel, lIsOnTask);
        SetActive(m_NotTaskingPanel, lHasSelection && !lIsOnTask);

        if (!lHasSelection)
        {
            return;
        }

        SetText(m_StaffNameText, lModel.SelectedStaffName);
        SetText(m_StaffDescriptionText, lModel.SelectedStaffDescription);
        SetText(m_RemainingTaskCountText, lModel.IsPermanent ? string.Empty : LocalizationUtil.Format(lModel.SelectedStaffRemainingTaskCount));

        if (lIsOnTask)
        {
            RefreshTaskTimeLeft(lModel);
        }
    }

    private void RefreshTaskTimeLeft(HumanRessourceStaffModel aModel)
    {
        SetText(m_TaskTimeLeftText, TimeFormatUtil.FormatTimeFromValue(aModel.SelectedStaffTaskTimeLeft));
        if (m_TaskTimeLeftGauge != null)
        {
            m_TaskTimeLeftGauge.fillAmount = aModel.SelectedStaffTaskTimeLeftNormalized;
        }
    }

    /// <summary>
    /// Switches the selected member's panel to its state: the on-task panel once it has a task, its
    /// tasks again once the task is over. True when it switched (the panel then refreshed).
    /// </summary>
    private bool FollowSelectedStaffTask(HumanRessourceStaffModel aModel)
    {
        if (mDisplay == EDisplays.NoStaffSelected || aModel.mSelectedStaff == null)
        {
            return false;
        }
        bool lIsOnTask = aModel.SelectedStaffIsAtTask;
        if (lIsOnTask == (mDisplay == EDisplays.ClickedOwnedOnTaskStaff))
        {
            return false;
        }
        UpdateDisplay(lIsOnTask ? EDisplays.ClickedOwnedOnTaskStaff : EDisplays.ClickedOwnedNotTaskingStaff);
        return true;
    }

    /// <summary>
    /// While the on-task panel shows, its time left and gauge follow the task's timer.
    /// </summary>
    private void Update()
    {
        if (mDisplay != EDisplays.ClickedOwnedOnTaskStaff)
        {
            return;
        }
        var lModel = (HumanRessourceStaffModel) Controller.Model;
        if (!FollowSelectedStaffTask(lModel) && lModel.mSelectedStaff != null)
        {
            RefreshTaskTimeLeft(lModel);
        }
    }

    private static void SetActive(GameObject aObject, bool aIsActive)
    {
        if (aObject != null)
        {
            aObject.SetActive(aIsActive);
        }
    }

    private static void SetText(Text aLabel, string aText)
    {
        if (aLabel != null)
        {
            aLabel.text = aText;
        }
    }

    #region BaseView
    protected override void Destroy()
    {
    }

    protected override void Localize()
    {
    }

    protected override void OnStart()
    {
    }

    public override void OnModelInitialized(BaseModel aModel)
    {
    }

    public override void OnModelReady(BaseModel aModel)
    {
        OnModelUpdated(aModel);
    }

    /// <summary>
    /// Job name, hiring cost and open jobs of the type shown, and the selected member's panel as its
    /// state calls for (after a task button, the on-task panel).
    /// </summary>
    public override void OnModelUpdated(BaseModel aModel)
    {
        var lModel = aModel as HumanRessourceStaffModel;
        if (lModel == null || lModel.Data == null)
        {
            return;
        }

        SetText(m_NavigationMenuStaffJobNameText, GetStaffTypeString(lModel.Data.Type));
        SetText(m_HiringCostText, LocalizationUtil.Format(lModel.StaffHiringCost));
        SetText(m_AvailableJobsText, LocalizationUtil.Format(lModel.AvailableStaffCount - lModel.OwnedStaffCount));
        SetActive(m_HireButton, lModel.AvailableStaffCount > lModel.OwnedStaffCount);
        if (!FollowSelectedStaffTask(lModel))
        {
            RefreshSelectedStaff();
        }
    }
    #endregion
}
