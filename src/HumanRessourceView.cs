/*
 * Shows the top human resources menu with staff, superfan and VIP categories. Its buttons forward
 * to HumanRessourceController, and the controller calls this view to show or hide each category's
 * notification badge with a count. OnStart pauses the convention and Destroy resumes it. The model
 * callbacks and RegisterEvents are left empty.
 */
using BelmeZa;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HumanRessourceView : BaseView
{
	private HumanRessourceController Controller
	{
		get
		{
			// Cast with as, so it is null if the attached controller is of another type.
			return mController as HumanRessourceController;
		}
	}

	public Text m_StaffTitleLabel;
	public Text m_StaffSubtitleLabel;
	public Text m_SuperfanTitleLabel;
	public Text m_SuperfanSubtitleLabel;
	public Text m_VipTitleLabel;
	public Text m_VipSubtitleLabel;
	public List<Text> m_AvailableJobsLabels = new List<Text>();

	public GameObject m_StaffNotifContainer;
	public Text m_StaffAvailableText;
	public GameObject m_SuperfanNotifContainer;
	public Text m_SuperfanAvailableText;
	public GameObject m_VipNotifContainer;
	public Text m_VipAvailableText;

	/// <summary>
	/// Hides all three badges at once; the Display methods below turn each one back on.
	/// </summary>
	public void RemoveNotification()
	{
		m_StaffNotifContainer.SetActive(false);
		m_SuperfanNotifContainer.SetActive(false);
		m_VipNotifContainer.SetActive(false);
	}

	public void DisplayStaffNotification(int aTotalAvailable)
	{
		// Sets the count before showing the badge, so it never appears with an old number.
		m_StaffAvailableText.text = aTotalAvailable.ToString();
		m_StaffNotifContainer.SetActive(true);
	}

	public void DisplaySuperfanNotification(int aTotalAvailable)
	{
		m_SuperfanAvailableText.text = aTotalAvailable.ToString();
		m_SuperfanNotifContainer.SetActive(true);
	}

	public void DisplayVipNotification(int aTotalAvailable)
	{
		m_VipAvailableText.text = aTotalAvailable.ToString();
		m_VipNotifContainer.SetActive(true);
	}

	public void OnStaffTabButtonClicked()
	{
		Controller.OpenStaffTab();
	}

	public void OnVIPsStaffTabButtonClicked()
	{
		Controller.OpenVIPTab();
	}

	public void OnSuperfansTabButtonClicked()
	{
		Controller.OpenSuperfanTab();
	}

	public void OnBackButtonClicked()
	{
		Controller.Back();
	}

	/// <summary>
	/// The device back button runs the same Back path as the on-screen button, and returning true
	/// marks it as handled.
	/// </summary>
	public override bool ExecuteBackButton()
	{
		OnBackButtonClicked();
		return true;
	}

	protected override void OnStart()
	{
		ConventionModule.Instance.PauseConvention();
	}

	public override void OnModelReady(BaseModel aModel) { }

	public override void OnModelUpdated(BaseModel aModel) { }

	protected override void Destroy()
	{
		// Resumes the convention paused in OnStart.
		ConventionModule.Instance.ResumeConvention();
	}

	public override void OnModelInitialized(BaseModel aModel) { }

	protected override void Localize()
	{
		var count = m_AvailableJobsLabels.Count;
		// One localized string is shared by every job label.
		var jobsAvailableString = EUiStringId.GetString(EUiStringId.Human_Resources_Job_Available_Label);
		for(int i=0; i<count; i++)
			m_AvailableJobsLabels[i].text = jobsAvailableString;

		m_StaffTitleLabel.text = EUiStringId.GetString(EUiStringId.Human_Resources_Staff_Title);
		m_SuperfanTitleLabel.text = EUiStringId.GetString(EUiStringId.Human_Resources_Superfans_Title);
		m_VipTitleLabel.text = EUiStringId.GetString(EUiStringId.Human_Resources_Vip_Title);
		m_StaffSubtitleLabel.text = EUiStringId.GetString(EUiStringId.Human_Resources_Staff_Subtitle);
		m_SuperfanSubtitleLabel.text = EUiStringId.GetString(EUiStringId.Human_Resources_Superfans_Subtitle);
		m_VipSubtitleLabel.text = EUiStringId.GetString(EUiStringId.Human_Resources_Vip_Subtitle);
	}

	protected override void RegisterEvents() { }
}
