/*
 * Shows the staff type selection menu and sends its buttons to
 * HumanRessourceStaffSelectionController. When the model is ready, it fills in each type's open
 * places, hired count and lock state. OnStart pauses the convention and Destroy resumes it, so the
 * convention stays paused while this view exists. Localize sets the fixed labels.
 */
using UnityEngine;
using BelmeZa;
using UnityEngine.UI;
using System.Collections.Generic;

public class HumanRessourceStaffSelectionView : BaseView 
{
	public Text m_MaintenanceTitleLabel;
	public Text m_MaintenanceSubtitleLabel;
	public Text m_SecurityTitleLabel;
	public Text m_SecuritySubtitleLabel;
	public Text m_PromoTitleLabel;
	public Text m_PromoSubtitleLabel;
	public Text m_BackButtonLabel;
	public List<Text> m_AvailableJobsLabels = new List<Text>();

	public GameObject m_MaintenanceNotificationContainer;
	public Text NumberOfAvailableMaintenance;
	public Text NumberOfHiredMaintenance;
	public GameObject m_MaintenanceLockContainer;
	public Text m_MaintenanceAvailableText;
	
	public GameObject m_SecurityNotificationContainer;
	public Text NumberOfAvailableSecurity;
	public Text NumberOfHiredSecurity;
	public GameObject m_SecurityLockContainer;
	public Text m_SecurityAvailableText;
	
	public GameObject m_PromoNotificationContainer;
	public Text NumberOfAvailablePromo;
	public Text NumberOfHiredPromo;
	public GameObject m_PromoLockContainer;
	public Text m_PromoAvailableText;

	public HumanRessourceStaffSelectionController Controller
	{
		// Cast with as, so it is null if this view is attached to another controller type.
		get {return this.mController as HumanRessourceStaffSelectionController;}
	}

	public void OnMaintenanceTabClicked()
	{
		Controller.OpenMaintenanceTab();
	}

	/// <summary>
	/// Sends the security button to OpenSecurityTab.
	/// </summary>
	public void OnSecrityTabClicked()
	{
		Controller.OpenSecurityTab();
	}

	public void OnPromoTabClicked()
	{
		Controller.OpenPromoTab();
	}

	public void OnCloseButtonClicked()
	{
		Controller.Close();
	}

	public void OnBackButtonClicked()
	{
		Controller.Back();
	}

	/// <summary>
	/// The device back button acts like the menu's back button, and returning true marks it as
	/// handled.
	/// </summary>
	public override bool ExecuteBackButton()
	{
		OnBackButtonClicked();
		return true;
	}
	
	protected override void Destroy()
	{
		// Resumes the convention paused in OnStart.
		MonoSingleton<ConventionModule>.Instance.ResumeConvention();
	}

	public override void OnModelInitialized (BaseModel aModel) {}

	public override void OnModelReady (BaseModel aModel) 
	{
		// Open places are available minus hired; for example 5 available and 3 hired shows 2 and
		// turns the badge on, while 0 or less leaves the badge off.
		int maintenanceAvailableCount = Controller.Model.MaintenanceStaffAvailableCount - Controller.Model.MaintenanceStaffHiredCount;
		int securityAvailableCount = Controller.Model.SecurityStaffAvailableCount - Controller.Model.SecurityStaffHiredCount;
		int promoAvailableCount = Controller.Model.PromoStaffAvailableCount - Controller.Model.PromoStaffHiredCount;
		
		NumberOfAvailableMaintenance.text = maintenanceAvailableCount.ToString();
		NumberOfAvailableSecurity.text = securityAvailableCount.ToString();
		NumberOfAvailablePromo.text = promoAvailableCount.ToString();

		m_MaintenanceNotificationContainer.SetActive(maintenanceAvailableCount > 0);
		m_SecurityNotificationContainer.SetActive(securityAvailableCount > 0);
		m_PromoNotificationContainer.SetActive(promoAvailableCount > 0);

		// With places above 0 the label shows hired over available, for example "3/5"; this branch
		// sets only the text and does not change the label's or the lock's visibility.
		if(Controller.Model.MaintenanceStaffAvailableCount > 0)
		{
			NumberOfHiredMaintenance.text = Controller.Model.MaintenanceStaffHiredCount + "/" + Controller.Model.MaintenanceStaffAvailableCount;
		}
		else
		{
			// With no places for the type, the count is hidden and the lock is shown with the
			// level at which the next staff member unlocks.
			NumberOfHiredMaintenance.gameObject.SetActive(false);
			// The requirement label gets the formatted unlock level substituted in through
			// ReplaceStringInString.
			m_MaintenanceAvailableText.text = LocalizationUtil.ReplaceStringInString(EUiStringId.GetString(EUiStringId.General_Unlock_Requirement_Level_Label), LocalizationUtil.Format(MonoSingleton<InventoryModule>.Instance.NextLevelStaffUnlock(EStaffs.Maintenance)));
			m_MaintenanceLockContainer.SetActive(true);
		}

		// Same rule as maintenance, applied to security staff.
		if(Controller.Model.SecurityStaffAvailableCount > 0)
		{
			NumberOfHiredSecurity.text = Controller.Model.SecurityStaffHiredCount + "/" + Controller.Model.SecurityStaffAvailableCount;
		}
		else
		{
			NumberOfHiredSecurity.gameObject.SetActive(false);
			m_SecurityAvailableText.text = LocalizationUtil.ReplaceStringInString(EUiStringId.GetString(EUiStringId.General_Unlock_Requirement_Level_Label), LocalizationUtil.Format(MonoSingleton<InventoryModule>.Instance.NextLevelStaffUnlock(EStaffs.Security)));
			m_SecurityLockContainer.SetActive(true);
		}

		// Same rule as maintenance, applied to promo staff.
		if(Controller.Model.PromoStaffAvailableCount > 0)
		{
			NumberOfHiredPromo.text = Controller.Model.PromoStaffHiredCount + "/" + Controller.Model.PromoStaffAvailableCount;
		}
		else
		{
			NumberOfHiredPromo.gameObject.SetActive(false);
			m_PromoAvailableText.text = LocalizationUtil.ReplaceStringInString(EUiStringId.GetString(EUiStringId.General_Unlock_Requirement_Level_Label), LocalizationUtil.Format(MonoSingleton<InventoryModule>.Instance.NextLevelStaffUnlock(EStaffs.Promo)));
			m_PromoLockContainer.SetActive(true);
		}
	}

	public override void OnModelUpdated (BaseModel aModel) {}

	protected override void Localize()
	{
		// Every job label gets the same localized string.
		var count = m_AvailableJobsLabels.Count;
		var jobsAvailableString = EUiStringId.GetString(EUiStringId.Human_Resources_Job_Available_Label);
		for(int i=0; i<count; i++)
			m_AvailableJobsLabels[i].text = jobsAvailableString;

		m_MaintenanceTitleLabel.text = EUiStringId.GetString(EUiStringId.Staff_Maintenance_Title);
		m_SecurityTitleLabel.text = EUiStringId.GetString(EUiStringId.Staff_Security_Title);
		m_PromoTitleLabel.text = EUiStringId.GetString(EUiStringId.Staff_Promo_Title);
		m_MaintenanceSubtitleLabel.text = EUiStringId.GetString(EUiStringId.Staff_Maintenance_Subtitle);
		m_SecuritySubtitleLabel.text = EUiStringId.GetString(EUiStringId.Staff_Security_Subtitle);
		m_PromoSubtitleLabel.text = EUiStringId.GetString(EUiStringId.Staff_Promo_Subtitle);
		m_BackButtonLabel.text = EUiStringId.GetString(EUiStringId.General_Button_Back);
	}

	protected override void OnStart()
	{
		// Paused here and resumed in Destroy.
		MonoSingleton<ConventionModule>.Instance.PauseConvention();
	}
}
